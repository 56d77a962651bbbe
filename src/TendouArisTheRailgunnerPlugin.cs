/*
 * Adds a custom skin to the game's RailgunnerBody character, built from an asset bundle embedded
 * in this assembly, with a localized display name and a set of extra prefab attachments that are
 * handed to a DynamicSkinManager. Start sets the singleton and lets the nested
 * DynamicSkinExtension hook SkinDef.Apply. It then loads the bundle, defers skin creation until
 * the body catalog is available, hooks language loading, gives two bundle materials the game's
 * standard shader, and builds nine Modification objects. When the body catalog is ready, the
 * extension subscribes to a skin-added event, the skin is built and appended to the body's skin
 * list and the catalog, and the event passes the new SkinDef to the manager. The static
 * assetBundle, the manager and the extension are shared by all of these steps, so the bundle must
 * be loaded before any step that reads it.
 */
using BepInEx;
using UnityEngine;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Networking;
using RoR2.Stats;
using System.Collections.Generic;
using System.Reflection;
using DamageType = RoR2.DamageType;
using System.Linq;
using BepInEx.Bootstrap;
using RoR2.CharacterSpeech;
using System;
using System.IO;
using BepInEx.Logging;
using Path = System.IO.Path;
using System.Reflection.Emit;
using Random = UnityEngine.Random;
using EntityStates;
using RoR2.Achievements;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using RoR2.Orbs;
using RuneFoxMods.DynamicSkins;
using MonoMod.RuntimeDetour;
using MonoMod.RuntimeDetour.HookGen;


namespace TendouArisTheRailgunner
{
    //This is the main declaration of our plugin class. BepInEx searches for all classes inheriting from BaseUnityPlugin to initialize on startup.
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class TendouArisTheRailgunnerPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// BepInEx identifies the plugin by this GUID, both for dependency declarations in other
        /// plugins and for detecting duplicate loads, so changing it makes the plugin count as a
        /// different one.
        /// </summary>
        public const string PluginGUID = "com.Pelterix.TendouArisTheRailgunner";
        /// <summary>
        /// Display name BepInEx reports for this plugin in its log and plugin list.
        /// </summary>
        public const string PluginName = "TendouArisTheRailgunner";
        /// <summary>
        /// Version string passed to the BepInPlugin attribute; BepInEx compares it when other
        /// plugins declare a minimum version dependency.
        /// </summary>
        public const string PluginVersion = "1.0.0";
        
        /// <summary>
        /// Each of the four stage delegates holds the handlers for one point in startup; the
        /// matching method below adds the extension's handler and invokes the delegate at once, so
        /// the handler runs exactly at that point in the sequence.
        /// </summary>
        private static VoidDelegate BeforeStartDelegate;
        private static VoidDelegate AfterStartDelegate;
        
        /// <summary>
        /// Handlers for the moments just before and just after the skin is built inside
        /// BodyCatalogInit.
        /// </summary>
        private static VoidDelegate BeforeBodyCatalogDelegate;
        private static VoidDelegate AfterBodyCatalogDelegate;
        
        /// <summary>
        /// Shared by the shader swap, the skin builder and every Modification constructor; it stays
        /// null until Start loads it, so any code reading it must run after that load.
        /// </summary>
        private static AssetBundle assetBundle;
        /// <summary>
        /// Set once at the top of Start; the event sender and the manager's logger both come from
        /// here.
        /// </summary>
        internal static TendouArisTheRailgunnerPlugin Instance { get; private set; }
        /// <summary>
        /// Evaluates to null until Start assigns Instance; every use in this file comes from code
        /// that Start reaches or registers after that assignment.
        /// </summary>
        internal static ManualLogSource InstanceLogger => Instance?.Logger;

        /// <summary>
        /// Collects each bundle material whose shader was replaced, keeping references to them for
        /// the life of the plugin.
        /// </summary>
        private static readonly List<Material> materialsWithRoRShader = new List<Material>();

        /// <summary>
        /// Both objects are created during static initialisation, before Start runs; the
        /// extension's methods reach the manager through the static field, so the two share one
        /// manager for the whole session.
        /// </summary>
        private static DynamicSkinExtension _DynamicSkinExtension = new();
        private static DynamicSkinManager _DynamicSkinManager = new();
        

        //The Start() method is run when the plugin is initialized.
        private void Start()
        {
            //Init our logging class so that we can properly log for debugging
            Instance = this;
            
            // Instance is assigned before this call because the extension's BeforeStart reads
            // Instance.Logger; with Instance still null that read would throw and abort Start.
            BeforeStart();
            
            // load assetbundle
            using (var stream = Assembly
                .GetExecutingAssembly()
                .GetManifestResourceStream("TendouArisTheRailgunner.pelterixtendouaristherailgunner"))
            {
                // The resource name is the assembly's default namespace joined to the embedded
                // file name and must match the embedded resource exactly, since everything later
                // in startup reads assets from this bundle.
                assetBundle = AssetBundle.LoadFromStream(stream);
            }
            
            //このままだとawakeの時点でskinを登録しようとエラー吐くので解決する処置
            // Begin initializing after the game is done doing the catalog stuff
            BodyCatalog.availability.CallWhenAvailable(BodyCatalogInit);
            // Installs a hook on Language.LoadStrings: each time the game loads a language's
            // strings, LanguageLoadStrings receives the original method and the Language instance,
            // so the skin name token is filled in for every language the game loads.
            HookEndpointManager.Add(typeof(Language).GetMethod(nameof(Language.LoadStrings)), (Action<Action<Language>, Language>)LanguageLoadStrings);
            // Must follow the bundle load above, because the materials being changed come from
            // assetBundle.
            ReplaceShaders();
            
            // Runs last so the Modification objects built by the extension receive the loaded
            // assetBundle rather than null.
            AfterStart();
        }

        /// <summary>
        /// The four stage methods share one pattern: add the extension's handler to the stage
        /// delegate, then invoke it. The null-conditional invoke only matters if the delegate is
        /// empty, which cannot happen right after the add.
        /// </summary>
        private void BeforeStart()
        {
            BeforeStartDelegate += _DynamicSkinExtension.BeforeStart;
            BeforeStartDelegate?.Invoke();
        }
        
        private void AfterStart()
        {
            AfterStartDelegate += _DynamicSkinExtension.AfterStart;
            AfterStartDelegate?.Invoke();
        }

        /// <summary>
        /// Called from BodyCatalogInit before the skin is built; the extension uses it to subscribe
        /// to the skin-added event in time to receive it.
        /// </summary>
        private static void BeforeBodyCatalogInit()
        {
            BeforeBodyCatalogDelegate += _DynamicSkinExtension.BeforeBodyCatalogInit;
            BeforeBodyCatalogDelegate?.Invoke();
        }
        
        /// <summary>
        /// Called after the Awake hook is removed, as the last step of BodyCatalogInit.
        /// </summary>
        private static void AfterBodyCatalogInit()
        {
            AfterBodyCatalogDelegate += _DynamicSkinExtension.AfterBodyCatalogInit;
            AfterBodyCatalogDelegate?.Invoke();
        }

        /// <summary>
        /// Gives the skin's two bundle materials the game's own HGStandard shader, looked up
        /// through Addressables by its address, in place of the shader the materials carry in the
        /// bundle.
        /// </summary>
        private static void ReplaceShaders() 
        {
            // These two material paths are loaded again by the skin's renderer infos, which use
            // BodyMat for renderer 2 and GunMat for renderer 4.
            LoadMaterialsWithReplacedShader("RoR2/Base/Shaders/HGStandard.shader", "Assets/Resources/BodyMat.mat", "Assets/Resources/GunMat.mat");
        }
        
        /// <summary>
        /// Takes one shader address and any number of bundle material paths; the shader is loaded
        /// once and assigned to each material in the order given.
        /// </summary>
        private static void LoadMaterialsWithReplacedShader(string shaderPath, params string[] materialPaths) {
            // WaitForCompletion blocks Start until the Addressables load finishes, so the shader
            // is ready before the loop assigns it.
            Shader shader = Addressables.LoadAssetAsync<Shader>(shaderPath).WaitForCompletion();
            foreach (string materialPath in materialPaths) {
                // If a path is not in the bundle, LoadAsset returns null and the assignment below
                // throws a NullReferenceException, which propagates out of Start because nothing
                // here catches it.
                Material material = assetBundle.LoadAsset<Material>(materialPath);
                material.shader = shader;
                // Added only after its shader has been replaced.
                materialsWithRoRShader.Add(material);
            }
        }
        
        /// <summary>
        /// Runs the game's own string loading first, then writes the skin name token on top of it,
        /// so these values win over anything the original loaded for the same token.
        /// </summary>
        private static void LanguageLoadStrings(Action<Language> orig, Language self)
        {
            orig(self);

            // The English name is written for every language first, so any language without a case
            // below still shows a readable name instead of the raw token.
            self.SetStringByToken("PELTERIX_SKIN_ARISSKINDEF_NAME", "TendouAris");

            // The language name is lower-cased before matching, so a language named "zh-CN"
            // becomes "zh-cn", takes the first case and overwrites the fallback with its own name;
            // a language such as "en" takes the default case and keeps the fallback.
            switch (self.name.ToLower())
            {
                case "zh-cn":
                    // Simplified Chinese display name, written over the English fallback set
                    // above.
                    self.SetStringByToken("PELTERIX_SKIN_ARISSKINDEF_NAME", "天童爱丽丝");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Replacement body for SkinDef.Awake while the skin is being built; because it never calls
        /// orig, the game's Awake does not run for any SkinDef created while this hook is in place.
        /// </summary>
        private static void Nothing(Action<SkinDef> orig, SkinDef self)
        {
            
        }

        //Method that will be ran after the game has initialized all its assets and such
        private static void BodyCatalogInit()
        {
            // BeforeBodyCatalogInit must come first: it subscribes the extension's onSkinAdded
            // handler, and the skin-added event raised at the end of the skin builder would
            // otherwise find no subscriber and the manager would never receive the new SkinDef.
            BeforeBodyCatalogInit();
            // Awake is a non-public instance method on SkinDef, so it is found by reflection with
            // these binding flags.
            var awakeMethod = typeof(SkinDef).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance);
            // From here until the matching Remove, ScriptableObject.CreateInstance<SkinDef> skips
            // the original Awake, which would otherwise run on a SkinDef whose fields are all
            // still unset.
            HookEndpointManager.Add(awakeMethod, (Action<Action<SkinDef>, SkinDef>)Nothing);
            
            //ここでスキン追加、漏らさずニ
            {
                // Every skin this plugin adds must be created inside this block, while the no-op
                // Awake hook is active.
                AddRailgunnerBodyArisSkinDefSkin();
            }
            // Removing the hook restores the original Awake for every SkinDef created later. The
            // skin builder catches exceptions itself, so control still reaches this line when
            // building fails.
            HookEndpointManager.Remove(awakeMethod, (Action<Action<SkinDef>, SkinDef>)Nothing);
            // Runs after the hook is gone, so any handler here sees normal SkinDef behaviour.
            AfterBodyCatalogInit();
        }

        /// <summary>
        /// Event payload pairing the newly built SkinDef with the body prefab it was added to; both
        /// are set once in the constructor and exposed read-only.
        /// </summary>
        public class SkinAddedArgs : EventArgs
        {
            public SkinAddedArgs(SkinDef newSkinDef, GameObject newGameObject)
            {
                skinDef = newSkinDef;
                bodyPrefab = newGameObject;
            }

            public SkinDef skinDef { get; }
            
            public GameObject bodyPrefab { get; }
        }
        
        /// <summary>
        /// Raised once the skin has been added to the model's skin list and the catalog;
        /// DynamicSkinExtension subscribes onSkinAdded to it in BeforeBodyCatalogInit.
        /// </summary>
        private static event EventHandler<SkinAddedArgs> RailgunnerBodyArisSkinDefSkinAddedEvent;

        private static void RailgunnerBodyArisSkinDefSkinAdded(SkinDef skinDef, GameObject bodyPrefab)
        {
            // The plugin instance is the sender; with no subscriber the null-conditional call does
            // nothing.
            RailgunnerBodyArisSkinDefSkinAddedEvent?.Invoke(Instance, new SkinAddedArgs(skinDef, bodyPrefab));
        }

        /// <summary>
        /// Builds the skin and registers it in two places: appended to the RailgunnerBody model's
        /// ModelSkinController.skins array, and stored as that body's entry in BodyCatalog.skins.
        /// Missing body, ModelLocator or ModelSkinController each log a warning and return early
        /// without raising the event. Any exception later on is caught below, so a failed build
        /// only logs and never stops BodyCatalogInit.
        /// </summary>
        private static void AddRailgunnerBodyArisSkinDefSkin()
        {
            string bodyName = "RailgunnerBody";
            string skinName = "ArisSkinDef";
            
            try
            {
                // Looks the body up by its catalog name; this works only because the call is
                // deferred until the body catalog is available.
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(bodyName);
                // Uses Unity's overloaded boolean test, which is false for a null or destroyed
                // object.
                if (!bodyPrefab)
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin because \"{bodyName}\" doesn't exist");
                    return;
                }
                
                if (!bodyPrefab.TryGetComponent(out ModelLocator modelLocator))
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelLocator\" component");
                    return;
                }

                // If modelTransform were null, this line throws before the check below, and the
                // general catch at the end of the method logs the exception.
                GameObject modelObject = modelLocator.modelTransform.gameObject;
                if (!modelObject || !modelObject.TryGetComponent(out ModelSkinController modelSkinController))
                {
                    InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\" because it doesn't have \"ModelSkinController\" component");
                    return;
                }
    
                // Passing true includes inactive renderers, so the count and order match the
                // prefab's full hierarchy; the fixed indices 0 to 21 used below rely on that order
                // and on there being at least 22 renderers.
                var renderers = modelObject.GetComponentsInChildren<Renderer>(true);
                
                // Created while the no-op Awake hook is active, so the game's Awake does not run
                // on this still-empty SkinDef.
                SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
        
                // Each field that can fail is assigned inside TryCatchThrow with a label, so a
                // failure surfaces as a FieldException whose message names the field. A missing
                // icon is not one of those failures: LoadAsset would return null and the icon
                // would simply be null.
                TryCatchThrow("Icon", () => skin.icon = assetBundle.LoadAsset<Sprite>("Assets\\SkinMods\\TendouArisTheRailgunner\\Icons\\ArisSkinDefIcon.png"));
                skin.name = skinName;
                // This token ties the skin to LanguageLoadStrings and to the skin-name argument
                // used by every Modification and AddModification call below; all of these must use
                // the same string.
                skin.nameToken = "PELTERIX_SKIN_ARISSKINDEF_NAME";
                // The model object found through the ModelLocator becomes the root object for the
                // skin.
                skin.rootObject = modelObject;
                // Base skins, game object activations, minion skin replacements and projectile
                // ghost replacements are all given empty arrays rather than null, so each list
                // exists but has no entries.
                TryCatchThrow("Base Skins", () => skin.baseSkins = Array.Empty<SkinDef>());
                // Searches the loaded unlockable definitions by cached name; if none is named
                // "TendouAris", FirstOrDefault returns null and the skin's unlockableDef is null.
                TryCatchThrow("Unlockable Name", () => skin.unlockableDef = ContentManager.unlockableDefs.FirstOrDefault(def => def.cachedName == "TendouAris"));
                TryCatchThrow("Game Object Activations", () => skin.gameObjectActivations = Array.Empty<SkinDef.GameObjectActivation>());
                // Only renderers 2 and 4 get new materials, the two shader-replaced materials from
                // ReplaceShaders. Both cast shadows and do not ignore overlays. An index past the
                // end of renderers throws here, and TryCatchThrow reports it as "Renderer Infos".
                TryCatchThrow("Renderer Infos", () => skin.rendererInfos = new CharacterModel.RendererInfo[]
                {
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/BodyMat.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[2]
                    },
                    new CharacterModel.RendererInfo
                    {
                        defaultMaterial = assetBundle.LoadAsset<Material>("Assets/Resources/GunMat.mat"),
                        defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On,
                        ignoreOverlays = false,
                        renderer = renderers[4]
                    }
                });
                // One entry per renderer from index 0 to 21, 22 entries in all. Only indices 2 and
                // 4 get a mesh from the bundle (body and gun, matching the two renderer infos
                // above); the other twenty pair their renderer with a null mesh.
                TryCatchThrow("Mesh Replacements", () => skin.meshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        // A null mesh is given for every renderer except 2 and 4.
                        mesh = null,
                        renderer = renderers[0]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[1]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TendouArisTheRailgunner\\Meshes\\aris_body.001.mesh"),
                        renderer = renderers[2]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[3]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = assetBundle.LoadAsset<Mesh>("Assets\\SkinMods\\TendouArisTheRailgunner\\Meshes\\aris_gun.mesh"),
                        renderer = renderers[4]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[5]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[6]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[7]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[8]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[9]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[10]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[11]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[12]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[13]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[14]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[15]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[16]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[17]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[18]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[19]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[20]
                    },
                    new SkinDef.MeshReplacement
                    {
                        mesh = null,
                        renderer = renderers[21]
                    }
                });
                // No minion or projectile ghost replacements are supplied, so both lists are
                // present but empty.
                TryCatchThrow("Minion Skin Replacements", () => skin.minionSkinReplacements = Array.Empty<SkinDef.MinionSkinReplacement>());
                TryCatchThrow("Projectile Ghost Replacements", () => skin.projectileGhostReplacements = Array.Empty<SkinDef.ProjectileGhostReplacement>());
                
                //Adds skin to ModelSkinController list
                Array.Resize(ref modelSkinController.skins, modelSkinController.skins.Length + 1);
                // Array.Resize on the line above copies the existing skins into a new array one
                // slot longer, and the new skin fills the last slot, so existing skins keep their
                // indices; with two skins, the new one gets index 2. The next step stores this
                // same new array as the body's entry in BodyCatalog.skins, so the controller and
                // the catalog refer to one array.
                modelSkinController.skins[modelSkinController.skins.Length - 1] = skin;
        
                // Adds skin to SkinCatalog
                // Adds to SkinCatalog at index of the body
                BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(bodyPrefab)] = modelSkinController.skins;
                
                // Raised only after both registrations succeed; an exception anywhere above skips
                // it, so the manager receives only a fully added skin.
                RailgunnerBodyArisSkinDefSkinAdded(skin, bodyPrefab);
            }
            catch (FieldException exception)
            {
                // Logs a warning if a field has failed to be acquired
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                // For a FieldException the message is the field label passed to TryCatchThrow, and
                // the inner exception holds the original error with its stack trace.
                InstanceLogger.LogWarning($"Field causing issue: {exception.Message}");
                InstanceLogger.LogError(exception.InnerException);
            }
            catch (Exception exception)
            {
                // Logs a warning if something goes wrong
                InstanceLogger.LogWarning($"Failed to add \"{skinName}\" skin to \"{bodyName}\"");
                // Any other failure, such as a NullReferenceException from a missing model
                // transform, is logged whole. This catch follows the FieldException one because C#
                // requires the more specific catch clause to come first.
                InstanceLogger.LogError(exception);
            }
        }

        /// <summary>
        /// Runs the action and wraps any exception it throws in a FieldException carrying the
        /// label, keeping the original as the inner exception; a null action does nothing.
        /// </summary>
        private static void TryCatchThrow(string message, Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                // Rethrowing as a new type lets the skin builder's first catch tell a failed field
                // assignment apart from other errors.
                throw new FieldException(message, e);
            }
        }
        
        // Create custom exception named FieldException so that it is easier to tell
        // that a specific field is causing the issue
        class FieldException : Exception
        {
            /// <summary>
            /// Only adds a distinct type; the message holds the field label and the inner exception
            /// holds the real cause.
            /// </summary>
            public FieldException(string message, Exception innerException) : base(message, innerException)
            {
                
            }
        }
        
        /// <summary>
        /// Parameterless delegate type used for the four startup stage delegates.
        /// </summary>
        public delegate void VoidDelegate();

        /// <summary>
        /// Connects this skin to the DynamicSkinManager. Its BeforeStart hooks SkinDef.Apply
        /// through the manager, its AfterStart builds and registers nine Modification objects, and
        /// its BeforeBodyCatalogInit subscribes the handler that passes the finished SkinDef to the
        /// manager.
        /// </summary>
        public class DynamicSkinExtension
        {
            internal void BeforeStart()
            {
                // The manager's logger is taken from the plugin, so Instance must already be set.
                // The Hook built below sends every call to SkinDef.Apply through the manager's
                // SkinDefApply, which receives the original method, the SkinDef and the target
                // GameObject.
                _DynamicSkinManager.InstanceLogger = Instance.Logger;
                
                // 皮肤应用到角色身上之前的事件处理会走到这里, 用于先卸载mod后加载的皮肤文件避免炸游戏(因为客机除非登出服务器不然不会重新加载皮肤)
                new Hook(typeof(SkinDef).GetMethod("Apply"),
                    (Action<Action<SkinDef, GameObject>, SkinDef, GameObject>)_DynamicSkinManager.SkinDefApply).Apply();
            }
            
            /// <summary>
            /// Order matters: InitializeModifications creates the nine objects,
            /// InitializeDynamicBones writes into them and would throw on null fields if run first,
            /// and AddModificationsToList registers them with the manager only once they are
            /// complete.
            /// </summary>
            internal void AfterStart()
            {
                InitializeModifications();
                InitializeDynamicBones();
                AddModificationsToList();
            }
            
            /// <summary>
            /// Must run before the skin is built, because the event is raised only once, when the
            /// skin is added.
            /// </summary>
            internal void BeforeBodyCatalogInit()
            {
                RailgunnerBodyArisSkinDefSkinAddedEvent += onSkinAdded;
            }
            
            internal void AfterBodyCatalogInit()
            {
                
            }

            /// <summary>
            /// The nine Modification fields fall into two groups: six dress attachments placed on
            /// the "pelvis" bone and three hair attachments placed on the "head" bone. Each is
            /// built in InitializeModifications, given bone data in InitializeDynamicBones and
            /// registered in AddModificationsToList.
            /// </summary>
            private Modification ArisSkinDefdressARootModification;

            private Modification ArisSkinDefdressBRootModification;

            private Modification ArisSkinDefdressCRootModification;

            private Modification ArisSkinDefdressDRootModification;

            private Modification ArisSkinDefdressERootModification;

            private Modification ArisSkinDefdressFRootModification;

            private Modification ArisSkinDefhairfrontArootModification;

            private Modification ArisSkinDefhairfrontBrootModification;

            private Modification ArisSkinDefhairrootModification;

            /// <summary>
            /// Each Modification gets a bundle prefab name, the bone it is placed on, the body
            /// name, the skin name token, an integer, true, and the shared asset bundle. The
            /// integer is repeated beside the same object in AddModificationsToList, so the two
            /// places must be changed together.
            /// </summary>
            private void InitializeModifications()
            {
                // First of six pelvis attachments; the integers for the dress group are 116, 120,
                // 124, 128, 132 and 136.
                ArisSkinDefdressARootModification = new Modification(
                    "dressARoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    116,
                    true,
                    assetBundle
                );
                
                ArisSkinDefdressBRootModification = new Modification(
                    "dressBRoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    120,
                    true,
                    assetBundle
                );
                
                ArisSkinDefdressCRootModification = new Modification(
                    "dressCRoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    124,
                    true,
                    assetBundle
                );
                
                ArisSkinDefdressDRootModification = new Modification(
                    "dressDRoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    128,
                    true,
                    assetBundle
                );
                
                ArisSkinDefdressERootModification = new Modification(
                    "dressERoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    132,
                    true,
                    assetBundle
                );
                
                ArisSkinDefdressFRootModification = new Modification(
                    "dressFRoot.prefab",
                    "pelvis",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    136,
                    true,
                    assetBundle
                );
                
                // First of three head attachments; the integers for the hair group are 40, 44 and
                // 32.
                ArisSkinDefhairfrontArootModification = new Modification(
                    "hairfrontAroot.prefab",
                    "head",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    40,
                    true,
                    assetBundle
                );
                
                ArisSkinDefhairfrontBrootModification = new Modification(
                    "hairfrontBroot.prefab",
                    "head",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    44,
                    true,
                    assetBundle
                );
                
                ArisSkinDefhairrootModification = new Modification(
                    "hairroot.prefab",
                    "head",
                    "RailgunnerBody",
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    32,
                    true,
                    assetBundle
                );
            }
            
            /// <summary>
            /// Attaches physics bone settings to each Modification created above; running it before
            /// InitializeModifications would dereference null fields.
            /// </summary>
            private void InitializeDynamicBones()
            {
                // The first argument names the bone within the prefab that the settings apply to.
                // All six dress entries pass identical values and differ only in that name. The
                // collider list holds 14 colliders, each placed on a named child-locator bone,
                // aligned on Y, centred at zero and bounded Outside. Chest and pelvis have height
                // 0 and only a radius. Every entry passes an empty name list and FreezeAxis.None.
                ArisSkinDefdressARootModification.dynamicBoneData = new DynamicBoneData("dressAA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Same settings and colliders as the dressA entry, applied to the bone named
                // "dressBA".
                ArisSkinDefdressBRootModification.dynamicBoneData = new DynamicBoneData("dressBA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Same settings and colliders as the dressA entry, applied to the bone named
                // "dressCA".
                ArisSkinDefdressCRootModification.dynamicBoneData = new DynamicBoneData("dressCA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Same settings and colliders as the dressA entry, applied to the bone named
                // "dressDA".
                ArisSkinDefdressDRootModification.dynamicBoneData = new DynamicBoneData("dressDA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Same settings and colliders as the dressA entry, applied to the bone named
                // "dressEA".
                ArisSkinDefdressERootModification.dynamicBoneData = new DynamicBoneData("dressEA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Same settings and colliders as the dressA entry, applied to the bone named
                // "dressFA".
                ArisSkinDefdressFRootModification.dynamicBoneData = new DynamicBoneData("dressFA", 0.421f, null, 0.1f, null, 0.831f, null, 0f, null, 0.02f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // The two front-hair entries differ from the dress entries in two positional
                // values: the fifth argument is 0 instead of 0.831 and the ninth is 0.008 instead
                // of 0.02. The 14-collider list is the same.
                ArisSkinDefhairfrontArootModification.dynamicBoneData = new DynamicBoneData("hairfaa", 0.421f, null, 0.1f, null, 0f, null, 0f, null, 0.008f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // Identical to the hairfrontA entry apart from the bone name.
                ArisSkinDefhairfrontBrootModification.dynamicBoneData = new DynamicBoneData("hairfba", 0.421f, null, 0.1f, null, 0f, null, 0f, null, 0.008f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
                
                // The main hair entry uses 0.53 for the fifth argument and 0.1 for the ninth; all
                // other values and the collider list match the other entries.
                ArisSkinDefhairrootModification.dynamicBoneData = new DynamicBoneData("haira", 0.421f, null, 0.1f, null, 0.53f, null, 0f, null, 0.1f, null, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), new List<DynamicBoneColliderData> { new DynamicBoneColliderData(childLocatorName: "calf.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "calf.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "chest", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.23f, height: 0f), new DynamicBoneColliderData(childLocatorName: "clavicle.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "clavicle.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "head", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.5f), new DynamicBoneColliderData(childLocatorName: "lower_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "lower_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.08f, height: 0.3f), new DynamicBoneColliderData(childLocatorName: "pelvis", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0f), new DynamicBoneColliderData(childLocatorName: "stomach", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.2f, height: 0.6f), new DynamicBoneColliderData(childLocatorName: "thigh.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "thigh.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.l", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f), new DynamicBoneColliderData(childLocatorName: "upper_arm.r", direction: DynamicBoneCollider.Direction.Y, center: new Vector3(0f, 0f, 0f), bound: DynamicBoneCollider.Bound.Outside, radius: 0.1f, height: 0.4f) }, new List<String>(), DynamicBone.FreezeAxis.None);
            }

            /// <summary>
            /// Registers each completed Modification with the manager under the skin name token,
            /// together with the same integer its constructor received; the nine calls follow the
            /// field order used in InitializeModifications.
            /// </summary>
            private void AddModificationsToList()
            {
                // The token here must equal skin.nameToken set in the skin builder and the token
                // given to the Modification constructor.
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    116,
                    ArisSkinDefdressARootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    120,
                    ArisSkinDefdressBRootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    124,
                    ArisSkinDefdressCRootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    128,
                    ArisSkinDefdressDRootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    132,
                    ArisSkinDefdressERootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    136,
                    ArisSkinDefdressFRootModification
                    );
                
                // The three head attachments are registered with 40, 44 and 32, matching their
                // constructors.
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    40,
                    ArisSkinDefhairfrontArootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    44,
                    ArisSkinDefhairfrontBrootModification
                    );
                
                _DynamicSkinManager.AddModification(
                    "PELTERIX_SKIN_ARISSKINDEF_NAME",
                    32,
                    ArisSkinDefhairrootModification
                    );
            }
            
            /// <summary>
            /// Static handler for the skin-added event; it ignores the sender and passes only the
            /// new SkinDef to the shared manager.
            /// </summary>
            private static void onSkinAdded(object sender, SkinAddedArgs e)
            {
                _DynamicSkinManager.AddSkinDef(e.skinDef);
            }
        }
    }
}
