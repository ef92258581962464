// Stand-in for Unity's UnityEngine (AssetBundle): not Unity's code; written from the callers.
// A bundle here is a JSON file of the stand-in's own:
//   {"assets":[{"name":"<asset name>","type":"<class name>","fields":{...}}, ...]}
// "type" is a class name (full or short) found across the loaded assemblies. A ScriptableObject class is created
// and its "fields" filled as Resources fills asset JSON (stubs/UnityEngine/Assets/Resources.cs): a string for a
// Sprite/Texture/AudioClip/VideoClip/TextAsset member is a URL when it contains "://" (read through
// StandInData.LocalFileOf, e.g. a Storage download URL), else a resource path; a string for a GameObject or component
// member names a "GameObject" asset of the same bundle. Type "GameObject" makes a prefab GameObject (an asset: never awoken) named
// "name" (kept across scene loads) whose "fields" are {"components":[{"type":"<component class>","fields":{...}}]}.
// Assets are made on first load and shared after. Bytes that are not such JSON give no bundle (null, error logged).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly List<JObject> _entries;
        private readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();

        private AssetBundle(List<JObject> entries) { _entries = entries; }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var assets = JObject.Parse(System.Text.Encoding.UTF8.GetString(binary))["assets"] as JArray;
                if (assets != null && assets.All(a => a is JObject o && o["name"] != null && o["type"] != null))
                    return new AssetBundle(assets.Cast<JObject>().ToList());
            }
            catch (Newtonsoft.Json.JsonException) { }
            return Fail("Failed to decompress data for the AssetBundle 'Memory'.");
        }

        private static AssetBundle Fail(string message)
        {
            Debug.LogError(message);
            return null;
        }

        public string[] GetAllAssetNames() => _entries.Select(e => (string)e["name"]).ToArray();

        private Object LoadAsset(string name, Type type)
        {
            var e = _entries.FirstOrDefault(x => string.Equals((string)x["name"], name, StringComparison.OrdinalIgnoreCase));
            return e != null && type.IsAssignableFrom(TypeOf(e)) ? Make(e) : null;
        }

        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        private Object[] LoadAllAssets(Type type) => _entries.Where(e => type.IsAssignableFrom(TypeOf(e))).Select(Make).Where(o => o != null).ToArray();

        private static Type TypeOf(JObject e)
        {
            string name = (string)e["type"];
            return name == "GameObject" ? typeof(GameObject) : FindType(name) ?? typeof(void);
        }

        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (name == null) return null;
            lock (_types)
            {
                if (_types.TryGetValue(name, out var t)) return t;
                var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } }).ToList();
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name);
                if (t != null) _types[name] = t;
                return t;
            }
        }

        private Object Make(JObject e)
        {
            string name = (string)e["name"];
            if (_made.TryGetValue(name, out var made)) return made;
            Type type = TypeOf(e);
            Object o = null;
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                StandIn.EngineHost.Prefab(go);
                _made[name] = o = go;
                foreach (var c in (e["fields"]?["components"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    Type ct = FindType((string)c["type"]);
                    if (ct == null || !typeof(Component).IsAssignableFrom(ct)) { Debug.LogError("Unknown component type " + c["type"] + " in asset " + name); continue; }
                    Component comp = go.GetComponent(ct) ?? go.AddComponent(ct);
                    AssetJson.Populate(comp, c["fields"], Resolve);
                }
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                _made[name] = o = so;
                AssetJson.Populate(so, e["fields"], Resolve);
            }
            return o;
        }

        /// <summary>A string reference: a GameObject asset of this bundle (or its component), else a URL or resource path.</summary>
        private Object Resolve(string value, Type type)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return AssetJson.Reference(value, type);
            var go = LoadAsset(value, typeof(GameObject)) as GameObject;
            return go == null || type == typeof(GameObject) ? go : go.GetComponent(type);
        }
    }
}
