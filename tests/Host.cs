/*
 * Loads the plug-in and the game once for the whole test run, then gives tests the Railgunner
 * model, its skins, captured console output and a way to rerun the plug-in's private catalog step
 * on made-up bodies. Log swaps Console.Out in place and RegisterOn swaps BodyCatalog's bodies and
 * skins in place, and both are static. That is why the assembly turns off parallel tests. Both
 * methods put the old values back in finally blocks.
 */
using System.Reflection;
using RoR2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TendouArisTheRailgunner.Tests
{
    // The plug-in's hooks are process-wide: it is loaded once, as BepInEx does, and the game started
    public static class Host
    {
        /// <summary>
        /// Set only after the game has started, so a non-null value also marks the host as loaded.
        /// </summary>
        public static GameObject Model { get; private set; }

        public static void Load()
        {
            // Every test class constructor calls Load, so only the first call creates the plug-in
            // and starts the game.
            if (Model != null)
            {
                return;
            }
            new GameObject("BepInEx_Manager").AddComponent<TendouArisTheRailgunnerPlugin>();
            Game.Start();
            Model = Game.RailgunnerBody.GetComponent<ModelLocator>().modelTransform.gameObject;
        }

        public static SkinDef[] Skins(GameObject body) =>
            body.GetComponent<ModelLocator>().modelTransform.gameObject.GetComponent<ModelSkinController>().skins;

        /// <summary>
        /// The plug-in's skin is the last entry of the controller's array, after the default at
        /// index 0.
        /// </summary>
        public static SkinDef Aris => Skins(Game.RailgunnerBody).Last();

        public static SkinDef Default => Skins(Game.RailgunnerBody)[0];

        public static string Log(Action action)
        {
            // Console.Out is restored in finally, so an exception from the action still leaves
            // later output going to the console.
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return log.ToString();
        }

        // Runs the plug-in's catalog step on a catalog of these bodies, then gives the game's back
        public static string RegisterOn(params GameObject[] bodies)
        {
            // Kept so that the skins the catalog step writes are put back along with the body
            // list.
            var skins = BodyCatalog.skins;
            BodyCatalog.SetBodyPrefabs(bodies);
            try
            {
                var bodyCatalogInit = typeof(TendouArisTheRailgunnerPlugin).GetMethod("BodyCatalogInit", BindingFlags.NonPublic | BindingFlags.Static);
                return Log(() => bodyCatalogInit.Invoke(null, null));
            }
            finally
            {
                BodyCatalog.SetBodyPrefabs(new[] { Game.RailgunnerBody });
                BodyCatalog.skins = skins;
            }
        }

        // A RailgunnerBody with no bones, its model as asked
        public static GameObject Body(bool skinController = true, int renderers = 22)
        {
            var body = new GameObject("RailgunnerBody");
            var model = new GameObject("mdlRailgunner");
            model.transform.SetParent(body.transform);
            body.AddComponent<ModelLocator>().modelTransform = model.transform;
            if (skinController)
            {
                model.AddComponent<ModelSkinController>().skins = new SkinDef[0];
            }
            for (int i = 0; i < renderers; i++)
            {
                var rendererObject = new GameObject($"renderer.{i}");
                rendererObject.transform.SetParent(model.transform);
                rendererObject.AddComponent<SkinnedMeshRenderer>().bones = new Transform[0];
            }
            return body;
        }
    }
}
