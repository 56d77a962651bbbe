// The start: does the host's part, as BepInEx and the game would, and prints what happens.
using RoR2;
using TendouArisTheRailgunner;
using UnityEngine;

// 1. BepInEx loads the plug-in: a GameObject gets its component, whose Start then runs
new GameObject("BepInEx_Manager").AddComponent<TendouArisTheRailgunnerPlugin>();

// 2. The game starts: its content is registered and the body catalog becomes available
Game.Start();
var body = BodyCatalog.FindBodyPrefab("RailgunnerBody");
var model = body.GetComponent<ModelLocator>().modelTransform.gameObject;
var skins = model.GetComponent<ModelSkinController>().skins;
Console.WriteLine($"RailgunnerBody skins: {string.Join(", ", skins.Select(skin => skin.name))}");
var bodyIndex = (int)BodyCatalog.FindBodyIndex(body);
Console.WriteLine($"BodyCatalog.skins[{bodyIndex}]: {string.Join(", ", BodyCatalog.skins[bodyIndex].Select(skin => skin.name))}");

// 3. The game loads its languages
foreach (var languageName in new[] { "en", "zh-CN" })
{
    var language = new Language(languageName);
    language.LoadStrings();
    Console.WriteLine($"{languageName}: {skins.Last().nameToken} = {language.GetLocalizedStringByToken(skins.Last().nameToken)}");
}

// 4. The game applies the new skin to the model, then the default one
foreach (var skin in new[] { skins.Last(), skins[0] })
{
    skin.Apply(model);
    Console.WriteLine($"After applying {skin.name}:");
    var bones = model.GetComponentsInChildren<Transform>(true);
    foreach (var boneName in new[] { "pelvis", "head" })
    {
        var bone = bones.First(t => t.name == boneName);
        var parts = Enumerable.Range(0, bone.childCount).Select(i => bone.GetChild(i).name);
        Console.WriteLine($"  parts under {boneName}: {string.Join(", ", parts.DefaultIfEmpty("none"))}");
    }
    foreach (var dynamicBone in model.GetComponentsInChildren<DynamicBone>(true))
    {
        Console.WriteLine($"  DynamicBone on {dynamicBone.name}: root {dynamicBone.m_Root.name}, {dynamicBone.m_Colliders.Count} colliders");
    }
    var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>(true);
    Console.WriteLine($"  body renderer bones: {renderers[2].bones.Length}");
    foreach (var i in new[] { 2, 4 })
    {
        var material = renderers[i].sharedMaterial;
        Console.WriteLine($"  renderer {i}: mesh {renderers[i].sharedMesh?.name ?? "none"}, material {material.name}, shader {material.shader?.name ?? "none"}");
    }
}
