// Stand-in for Unity's UnityEngine (Resources, TextAsset): not Unity's code; written from the callers.
// Resources.Load(path) reads files under Resources.Root (default: the Resources folder found by walking up
// from the program's folder and the current directory). A resource is `<Root>/<path>.<ext>`:
//   TextAsset            <path>.json | .txt | .bytes (text and bytes of the file)
//   Texture2D, Texture   <path>.png | .jpg | .jpeg (decoded, real pixels)
//   Sprite               the same image, one sprite over the whole texture, pivot at the centre, 100 pixels per unit
//   AudioClip            <path>.wav | .mp3 | .ogg (name; length from a WAV header, else 0)
//   VideoClip            <path>.mp4 | .webm | .mov (name only)
//   ScriptableObject     <path>.json: an object whose members fill a new instance of the requested class (AssetJson below)
// Load(path) without a type picks the kind by extension (.json is a TextAsset). A missing resource is null.
// Asset JSON (also used by AssetBundle): the members Unity would serialize: public fields and fields marked
// [SerializeField] or [OdinSerialize], private ones and base classes' included; enums by name. A value for a
// UnityEngine.Object member: a string is a reference, a URL (containing "://": read through StandInData.LocalFileOf)
// or else a resource path, loaded as the member's type; a JSON object for a ScriptableObject member is an inline
// instance; anything else is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static string _root;

        public static string Root
        {
            get => _root ??= FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
            set => _root = value;
        }

        private static string FindRoot(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
            {
                string r = Path.Combine(dir, "Resources");
                if (Directory.Exists(r)) return r;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (Root == null || string.IsNullOrEmpty(path)) return null;
            string baseName = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (string ext in ExtensionsOf(type))
                if (File.Exists(baseName + ext)) return AssetJson.FromFile(baseName + ext, type);
            return null;
        }

        private static string[] ExtensionsOf(Type type)
        {
            if (type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type)) return new[] { ".json", ".txt", ".bytes" };
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)) return new[] { ".png", ".jpg", ".jpeg" };
            if (type == typeof(AudioClip)) return new[] { ".wav", ".mp3", ".ogg" };
            if (type == typeof(Video.VideoClip)) return new[] { ".mp4", ".webm", ".mov" };
            return type == typeof(Object) ? new[] { ".json", ".txt", ".bytes", ".png", ".jpg", ".jpeg", ".wav", ".mp3", ".ogg", ".mp4" } : new string[0];
        }
    }

    /// <summary>Makes assets from files and fills objects from asset JSON (formats at the top of this file).</summary>
    internal static class AssetJson
    {
        public static Object FromFile(string file, Type type)
        {
            if (type == typeof(Object))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                type = ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? typeof(Texture2D)
                    : ext == ".wav" || ext == ".mp3" || ext == ".ogg" ? typeof(AudioClip)
                    : ext == ".mp4" ? typeof(Video.VideoClip) : typeof(TextAsset);
            }
            return FromBytes(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file), type, null);
        }

        /// <summary>An asset of the type from a file's bytes; null when the type can't be made from them.</summary>
        public static Object FromBytes(byte[] bytes, string name, Type type, Func<string, Type, Object> resolve)
        {
            Object o = null;
            if (type == typeof(TextAsset)) o = new TextAsset(bytes);
            else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes)) return null;
                tex.name = name;
                o = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height)) : tex;
            }
            else if (type == typeof(AudioClip)) o = AudioClip.FromFile(name, bytes);
            else if (type == typeof(Video.VideoClip)) o = new Video.VideoClip();
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var so = ScriptableObject.CreateInstance(type);
                Populate(so, JToken.Parse(System.Text.Encoding.UTF8.GetString(bytes)), resolve);
                o = so;
            }
            if (o != null) o.name = name;
            return o;
        }

        /// <summary>A reference given as a string: a URL's file or a resource path, as the member's type.</summary>
        public static Object Reference(string value, Type type)
        {
            if (!value.Contains("://")) return Resources.Load(value, type);
            string file = StandIn.StandInData.LocalFileOf(value);
            return file != null && File.Exists(file) ? FromFile(file, type) : null;
        }

        public static void Populate(object target, JToken fields, Func<string, Type, Object> resolve)
        {
            if (fields == null || fields.Type != JTokenType.Object) return;
            var serializer = new JsonSerializer { ContractResolver = UnityFields.Instance };
            serializer.Converters.Add(new ObjectRefConverter(resolve ?? Reference));
            using var reader = fields.CreateReader();
            serializer.Populate(reader, target);
        }

        /// <summary>Members as Unity (and Odin) serialize them: fields only, never properties, unless marked OdinSerialize.</summary>
        private class UnityFields : DefaultContractResolver
        {
            public static readonly UnityFields Instance = new UnityFields();
            private static readonly Assembly Engine = typeof(Object).Assembly;

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                bool isAsset = typeof(Object).IsAssignableFrom(type);
                for (Type t = type; t != null && t != typeof(object) && !(isAsset && t.Assembly == Engine); t = t.BaseType)
                    foreach (MemberInfo m in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool odin = m.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute), true);
                        if (!(m is FieldInfo f && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || odin || f.IsDefined(typeof(SerializeField))))
                            && !(m is PropertyInfo p && odin && p.CanWrite)) continue;
                        if (list.Any(x => x.PropertyName == m.Name)) continue;
                        var prop = CreateProperty(m, memberSerialization);
                        prop.Readable = prop.Writable = true;
                        list.Add(prop);
                    }
                return list;
            }
        }

        private class ObjectRefConverter : JsonConverter
        {
            private readonly Func<string, Type, Object> _resolve;
            public ObjectRefConverter(Func<string, Type, Object> resolve) { _resolve = resolve; }
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.String) return _resolve((string)token, objectType);
                if (token.Type != JTokenType.Object || !typeof(ScriptableObject).IsAssignableFrom(objectType) || objectType.IsAbstract) return null;
                var so = ScriptableObject.CreateInstance(objectType);
                using (var r = token.CreateReader()) serializer.Populate(r, so);
                return so;
            }
        }
    }
}
