/*
 * Checks the plug-in end to end inside the shared game that Host loads. JobTests read the finished
 * results: the skin's materials and shader, its registration on the Railgunner body, its localized
 * name, and what applying it and then the default skin does to the model. BranchTests use
 * Host.RegisterOn with hand-built bodies to reach the warning and unlockable paths, and they also
 * cover a repeated apply and an apply that fails partway. Tests that apply the plug-in's skin to
 * the shared Host.Model apply the default skin afterwards, so the model is back in its starting
 * state for the next test.
 */
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace TendouArisTheRailgunner.Tests
{
    // One test a job, through the plug-in as the host loads it
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; after the
        /// first time, Load returns at once.
        /// </summary>
        public JobTests() => Host.Load();

        [Fact]
        public void LoadGivesTheSkinMaterialsTheGameShader()
        {
            var shader = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGStandard.shader").WaitForCompletion();
            var materials = Host.Aris.rendererInfos.Select(info => info.defaultMaterial).ToArray();

            Assert.Equal(new[] { "BodyMat", "GunMat" }, materials.Select(material => material.name));
            // Assert.Same needs the very shader instance the game loaded, not merely one with the
            // same name.
            Assert.All(materials, material => Assert.Same(shader, material.shader));
        }

        [Fact]
        public void RegistrationAddsArisSkinDefToRailgunnerBody()
        {
            var skin = Host.Aris;
            var renderers = Host.Model.GetComponentsInChildren<Renderer>(true);

            Assert.Equal(2, Host.Skins(Game.RailgunnerBody).Length);
            Assert.Equal("ArisSkinDef", skin.name);
            Assert.Same(skin, BodyCatalog.skins[(int)BodyCatalog.FindBodyIndex(Game.RailgunnerBody)].Last());
            Assert.Equal("PELTERIX_SKIN_ARISSKINDEF_NAME", skin.nameToken);
            Assert.Equal("ArisSkinDefIcon", skin.icon.name);
            Assert.Same(Host.Model, skin.rootObject);
            Assert.Null(skin.unlockableDef);
            // Renderer infos cover only renderers 2 and 4, while mesh replacements list all 22
            // renderers in hierarchy order and carry a mesh only at those same two.
            Assert.Equal(new[] { renderers[2], renderers[4] }, skin.rendererInfos.Select(info => info.renderer));
            Assert.Equal(renderers, skin.meshReplacements.Select(replacement => replacement.renderer));
            Assert.Equal(new[] { 2, 4 }, Enumerable.Range(0, 22).Where(i => skin.meshReplacements[i].mesh != null));

            // Awake is a no-op only while the skin is built: a SkinDef made afterwards bakes its empty fields
            var later = ScriptableObject.CreateInstance<SkinDef>();
            later.meshReplacements = new[] { new SkinDef.MeshReplacement { renderer = renderers[0], mesh = new Mesh() } };
            later.Apply(Host.Model);
            // The renderer keeps its own mesh, so the replacement assigned after creation had no
            // effect.
            Assert.NotSame(later.meshReplacements[0].mesh, ((SkinnedMeshRenderer)renderers[0]).sharedMesh);
        }

        [Fact]
        public void EachLanguageLoadSetsTheSkinName()
        {
            // The upper-case ZH-CN entry checks that the language name is matched without regard
            // to case.
            foreach (var (languageName, text) in new[] { ("en", "TendouAris"), ("ja", "TendouAris"), ("zh-cn", "天童爱丽丝"), ("ZH-CN", "天童爱丽丝") })
            {
                var language = new Language(languageName);
                language.LoadStrings();
                Assert.Equal(text, language.GetLocalizedStringByToken("PELTERIX_SKIN_ARISSKINDEF_NAME"));
                // A second load must give the same text, and the game's own SKIN_DEFAULT token
                // must still resolve alongside it.
                language.LoadStrings();
                Assert.Equal(text, language.GetLocalizedStringByToken("PELTERIX_SKIN_ARISSKINDEF_NAME"));
                Assert.Equal("Default", language.GetLocalizedStringByToken("SKIN_DEFAULT"));
            }
        }

        [Fact]
        public void TheSkinPutsOnNineDynamicPartsAndTheDefaultTakesThemOff()
        {
            var model = Host.Model;
            var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            var bones = renderers[2].bones;
            // Bones and hierarchy are taken before the skin is applied, as the baseline that the
            // default skin must restore.
            var hierarchy = model.GetComponentsInChildren<Transform>(true);

            Host.Aris.Apply(model);
            Assert.Equal("aris_body.001", renderers[2].sharedMesh.name);
            var dynamicBones = model.GetComponentsInChildren<DynamicBone>(true);
            // GetComponentsInChildren returns hierarchy order: six dress parts parented to the
            // pelvis, then three hair parts on the head.
            Assert.Equal(new[] { "dressAA", "dressBA", "dressCA", "dressDA", "dressEA", "dressFA", "haira", "hairfaa", "hairfba" },
                dynamicBones.Select(dynamicBone => dynamicBone.m_Root.name));
            Assert.Equal(Enumerable.Repeat("pelvis", 6).Concat(Enumerable.Repeat("head", 3)),
                dynamicBones.Select(dynamicBone => dynamicBone.transform.parent.name));
            // Every part collides with 14 distinct colliders, and index 2 of the first part's list
            // is the chest capsule checked next.
            Assert.All(dynamicBones, dynamicBone => Assert.Equal(14, dynamicBone.m_Colliders.Distinct().Count()));
            var chest = dynamicBones[0].m_Colliders[2];
            Assert.Equal(("chest", DynamicBoneCollider.Direction.Y, DynamicBoneCollider.Bound.Outside, 0.23f, 0f),
                (chest.name, chest.m_Direction, chest.m_Bound, chest.m_Radius, chest.m_Height));
            var hair = dynamicBones[6];
            Assert.Equal((0.421f, 0.1f, 0.53f, 0f, 0.1f), (hair.m_Damping, hair.m_Elasticity, hair.m_Stiffness, hair.m_Inert, hair.m_Radius));

            // Each part's bones, root first, at its number in every renderer's bone list
            Assert.Equal(140, renderers[2].bones.Length);
            // Each pair is (start index in the bone list, index into dynamicBones). For (32, 6),
            // the haira part's transforms must sit at bones 32 onward. The dress parts start four
            // apart, from 116 to 136, so the last one ends within the 140 bones.
            foreach (var (number, part) in new[] { (32, 6), (40, 7), (44, 8), (116, 0), (120, 1), (124, 2), (128, 3), (132, 4), (136, 5) })
            {
                var partBones = dynamicBones[part].gameObject.GetComponentsInChildren<Transform>(true);
                Assert.Equal(partBones, renderers[2].bones.Skip(number).Take(partBones.Length));
            }
            // The original bones keep their relative order, with the new ones placed between them.
            Assert.Equal(bones, renderers[2].bones.Where(bones.Contains));
            // Every renderer receives the same extended bone list, not just the one whose mesh was
            // replaced.
            Assert.All(renderers, renderer => Assert.Equal(renderers[2].bones, renderer.bones));

            Host.Default.Apply(model);
            // The default skin removes every added bone, transform and collider, which also
            // restores the shared model for later tests.
            Assert.All(renderers, renderer => Assert.Equal(bones, renderer.bones));
            Assert.Equal(hierarchy, model.GetComponentsInChildren<Transform>(true));
            Assert.Empty(model.GetComponentsInChildren<DynamicBoneCollider>(true));
        }
    }

    // The branches that the jobs rest on
    public class BranchTests
    {
        public BranchTests() => Host.Load();

        [Fact]
        public void AMissingBodyPartLogsAWarningAndAddsNoSkin()
        {
            Assert.Contains("[Warning:TendouArisTheRailgunner] Failed to add \"ArisSkinDef\" skin because \"RailgunnerBody\" doesn't exist", Host.RegisterOn());
            Assert.Contains("doesn't have \"ModelLocator\" component", Host.RegisterOn(new GameObject("RailgunnerBody")));
            Assert.Contains("doesn't have \"ModelSkinController\" component", Host.RegisterOn(Host.Body(skinController: false)));

            // Four renderers are too few because the skin's renderer infos point at renderer 4.
            var fewRenderers = Host.Body(renderers: 4);
            Assert.Contains("[Warning:TendouArisTheRailgunner] Field causing issue: Renderer Infos", Host.RegisterOn(fewRenderers));
            Assert.Empty(Host.Skins(fewRenderers));
            // The bad body gets no skin, and RegisterOn's restore leaves the real body's two skins
            // as they were.
            Assert.Equal(2, Host.Skins(Game.RailgunnerBody).Length);
        }

        [Fact]
        public void AnUnlockableNamedTendouArisBecomesTheSkinsUnlockable()
        {
            var unlockable = ScriptableObject.CreateInstance<UnlockableDef>();
            unlockable.cachedName = "TendouAris";
            // The unnamed first entry makes the lookup pass over a non-matching unlockable before
            // it finds the named one.
            ContentManager.unlockableDefs = new[] { ScriptableObject.CreateInstance<UnlockableDef>(), unlockable };
            try
            {
                var body = Host.Body();
                Host.RegisterOn(body);
                Assert.Same(unlockable, Host.Skins(body).Single().unlockableDef);
            }
            finally
            {
                ContentManager.unlockableDefs = new UnlockableDef[0];
            }
        }

        [Fact]
        public void ApplyingTheSkinTwiceAddsNothingTheSecondTime()
        {
            var model = Host.Model;
            var renderer = model.GetComponentsInChildren<SkinnedMeshRenderer>(true)[2];
            try
            {
                Host.Aris.Apply(model);
                var bones = renderer.bones;
                var hierarchy = model.GetComponentsInChildren<Transform>(true);
                // Applying the skin again must not add bones, transforms or DynamicBones a second
                // time.
                Host.Aris.Apply(model);
                Assert.Equal(bones, renderer.bones);
                Assert.Equal(hierarchy, model.GetComponentsInChildren<Transform>(true));
                Assert.Equal(9, model.GetComponentsInChildren<DynamicBone>(true).Length);
            }
            finally
            {
                Host.Default.Apply(model);
            }
        }

        [Fact]
        public void AModelLackingABoneLogsTheFailureAndTheGameStillAppliesTheSkin()
        {
            // A Host body's renderers have empty bone arrays, so the lookup of "head" fails.
            var body = Host.Body();
            Host.RegisterOn(body);
            var model = body.GetComponent<ModelLocator>().modelTransform.gameObject;

            var log = Host.Log(() => Host.Skins(body).Single().Apply(model));
            Assert.Contains("[Warning:TendouArisTheRailgunner] Failed to update the dynamic parts of \"mdlRailgunner\" for skin \"ArisSkinDef\"", log);
            Assert.Contains("has no bone \"head\"", log);
            // The mesh still changed, so the game's part of Apply went ahead after the plug-in
            // logged its failure.
            Assert.Equal("aris_body.001", model.GetComponentsInChildren<SkinnedMeshRenderer>(true)[2].sharedMesh.name);
        }
    }
}
