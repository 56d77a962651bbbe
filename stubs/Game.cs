// Stand-in for the game itself: its content (the RailgunnerBody prefab and its model) and its start,
// which registers the body in BodyCatalog and then makes the catalog available.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    public static class Game
    {
        // The model's bones that the plug-in names; the rest are plain bones
        private static readonly string[] NamedBones =
        {
            "pelvis", "stomach", "chest", "head", "clavicle.l", "clavicle.r", "upper_arm.l", "upper_arm.r",
            "lower_arm.l", "lower_arm.r", "thigh.l", "thigh.r", "calf.l", "calf.r"
        };

        public static GameObject RailgunnerBody { get; private set; }

        public static void Start()
        {
            RailgunnerBody = CreateRailgunnerBody();
            BodyCatalog.SetBodyPrefabs(new[] { RailgunnerBody });
            BodyCatalog.availability.MakeAvailable();
        }

        // A body whose model holds a ModelSkinController with one default skin and 22 renderers
        // that share one list of 100 bones
        private static GameObject CreateRailgunnerBody()
        {
            var body = new GameObject("RailgunnerBody");
            var model = new GameObject("mdlRailgunner");
            model.transform.SetParent(body.transform);
            body.AddComponent<ModelLocator>().modelTransform = model.transform;

            var renderers = new List<SkinnedMeshRenderer>();
            for (int i = 0; i < 22; i++)
            {
                var rendererObject = new GameObject($"mdlRailgunner.{i:00}");
                rendererObject.transform.SetParent(model.transform);
                var renderer = rendererObject.AddComponent<SkinnedMeshRenderer>();
                renderer.sharedMesh = new Mesh { name = $"meshRailgunner.{i:00}" };
                renderer.sharedMaterial = new Material { name = $"matRailgunner.{i:00}" };
                renderers.Add(renderer);
            }

            var root = new GameObject("ROOT").transform;
            root.SetParent(model.transform);
            var bones = NamedBones.Concat(Enumerable.Range(NamedBones.Length, 100 - NamedBones.Length).Select(i => $"bone.{i:000}"))
                .Select(name => new GameObject(name).transform).ToArray();
            foreach (var bone in bones)
            {
                bone.SetParent(root);
            }
            renderers.ForEach(renderer => renderer.bones = bones);

            // The game's skins come from its data, not from CreateInstance
            var defaultSkin = new SkinDef
            {
                name = "skinRailgunnerDefault",
                nameToken = "SKIN_DEFAULT",
                rootObject = model,
                rendererInfos = renderers.Select(renderer => new CharacterModel.RendererInfo { renderer = renderer, defaultMaterial = renderer.sharedMaterial }).ToArray(),
                meshReplacements = renderers.Select(renderer => new SkinDef.MeshReplacement { renderer = renderer, mesh = renderer.sharedMesh }).ToArray()
            };
            model.AddComponent<ModelSkinController>().skins = new[] { defaultSkin };
            return body;
        }
    }
}
