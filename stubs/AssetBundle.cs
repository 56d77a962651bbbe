// Stand-in for Unity's AssetBundle and the game's Addressables. The bundle is read from a plain text
// list, one asset a line: its type, the name it is loaded by and, for a prefab, its bones, root first,
// each the child of the one before. Each asset is made once, so a name gives the same object every time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> entries = new Dictionary<string, string[]>();
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            foreach (var line in new StreamReader(stream).ReadToEnd().Split('\n'))
            {
                var words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length >= 2 && !words[0].StartsWith("#"))
                {
                    bundle.entries[words[1]] = words;
                }
            }
            return bundle;
        }

        // Null for a name that the bundle lacks or an asset of another type
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out var asset) && entries.TryGetValue(name, out var words))
            {
                assets[name] = asset = Create(words);
            }
            return asset as T;
        }

        private static Object Create(string[] words)
        {
            // Unity names an asset after its file, without folder or extension
            var name = Path.GetFileNameWithoutExtension(words[1].Split('/', '\\').Last());
            switch (words[0])
            {
                case "Material":
                    return new Material { name = name };
                case "Sprite":
                    return new Sprite { name = name };
                case "Mesh":
                    return new Mesh { name = name };
                case "Prefab":
                    var prefab = new GameObject(words[2]);
                    var parent = prefab.transform;
                    foreach (var bone in words.Skip(3))
                    {
                        var child = new GameObject(bone).transform;
                        child.SetParent(parent);
                        parent = child;
                    }
                    return prefab;
                default:
                    throw new InvalidDataException($"Unknown asset type \"{words[0]}\" for \"{words[1]}\"");
            }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    using UnityEngine.ResourceManagement.AsyncOperations;

    public static class Addressables
    {
        // The game's addressable assets by key, each one instance for the whole session
        private static readonly Dictionary<object, Object> assets = new Dictionary<object, Object>
        {
            ["RoR2/Base/Shaders/HGStandard.shader"] = new Shader { name = "HGStandard" }
        };

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) =>
            new AsyncOperationHandle<TObject>(assets.TryGetValue(key, out var asset) && asset is TObject result ? result : default);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        public AsyncOperationHandle(TObject result)
        {
            Result = result;
        }

        public TObject Result { get; }

        public TObject WaitForCompletion() => Result;
    }
}
