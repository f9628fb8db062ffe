// Stand-in for the Unity engine's asset bundles and materials (AssetBundle, Material). The real
// bundles can't be had: a bundle here is a plain-text placeholder, one asset a line:
//   <asset name> <component type> <component type> ...
// LoadAsset<GameObject> builds a GameObject of that name carrying those components (types of the
// game or the engine, found by name); a renderer is written Renderer:<material name>. Other asset
// types (a Sprite, say) are made with the line's name. A line "bundle <name>" gives the bundle's
// own name. Blank lines and lines starting with # are skipped. The engine reads an asset from the
// bundle's stream when the asset is loaded, so the bundle keeps its stream and LoadAsset fails once
// that stream is closed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> assets = new Dictionary<string, string[]>();
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private Stream stream;

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle { stream = stream };
            using var reader = new StreamReader(stream, leaveOpen: true);
            foreach (var line in reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words[0] == "bundle") bundle.name = words[1];
                else bundle.assets[words[0]] = words.Skip(1).ToArray();
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (loaded.TryGetValue(name, out var found)) return found as T;
            if (!stream.CanRead) throw new ObjectDisposedException(nameof(stream), "The asset bundle's stream was closed before " + name + " was loaded.");
            if (!assets.TryGetValue(name, out var components)) return null;
            Object asset;
            if (typeof(T) == typeof(GameObject))
            {
                var gameObject = new GameObject(name);
                foreach (var component in components.Select(c => c.Split(':')))
                {
                    var added = gameObject.AddComponent(FindType(component[0]));
                    if (added is Renderer renderer) renderer.sharedMaterial = new Material(component[1]);
                }
                asset = gameObject;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
            }
            return (T)(loaded[name] = asset);
        }

        /// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in loaded.Values)
                    Destroy(asset);
            Destroy(this);
        }

        private static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null)
            ?? throw new InvalidDataException("Unknown component type in asset bundle: " + name);
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) => this.name = name;

        public Material(Material source) : this(source.name)
        {
            foreach (var (key, value) in source.floats) floats[key] = value;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0f;

        public void SetFloat(string name, float value) => floats[name] = value;
    }
}
