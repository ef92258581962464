// Stand-in for Firebase Realtime Database (Firebase.Database; Firebase Unity SDK): not Firebase's code; the JSON tree is kept in STANDIN_DATA_DIR/database.json.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandIn;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
        public DatabaseReference GetReference(string path) => RootReference.Child(path);
    }

    public class DatabaseReference
    {
        const string File = "database.json";
        const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static readonly object Gate = new object();
        static readonly int[] LastRandom = new int[12];
        static long _lastTime;
        readonly string[] _path;

        internal DatabaseReference(string[] path) { _path = path; }

        public string Key => _path.Length == 0 ? null : _path[_path.Length - 1];

        /// <summary>
        /// Segments are used as given, so keys with . # $ [ or ] are accepted here, though Realtime
        /// Database does not allow them.
        /// </summary>
        public DatabaseReference Child(string path) =>
            new DatabaseReference(_path.Concat(path.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());

        /// <summary>A new child whose key is 8 characters of time and 12 random ones, so keys sort by time;
        /// keys made in the same millisecond count up.</summary>
        public DatabaseReference Push()
        {
            var c = new char[20];
            lock (LastRandom)
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                if (now <= _lastTime)
                {
                    now = _lastTime;
                    int i = 11;
                    while (i >= 0 && LastRandom[i] == 63) LastRandom[i--] = 0;
                    if (i >= 0) LastRandom[i]++;
                }
                else
                {
                    for (int i = 0; i < 12; i++) LastRandom[i] = RandomNumberGenerator.GetInt32(64);
                }
                _lastTime = now;
                for (int i = 7; i >= 0; i--, now /= 64) c[i] = PushChars[(int)(now % 64)];
                for (int i = 0; i < 12; i++) c[8 + i] = PushChars[LastRandom[i]];
            }
            return Child(new string(c));
        }

        public Task<DataSnapshot> GetValueAsync() => StubTasks.Run(() =>
        {
            lock (Gate)
            {
                JToken node = StubJson.Load(File);
                foreach (string key in _path) node = (node as JObject)?[key];
                return new DataSnapshot(node);
            }
        });

        public Task SetRawJsonValueAsync(string json) => Write(() => json == null ? null : StubJson.Parse(json));
        public Task SetValueAsync(object value) => Write(() => value == null ? null : JToken.FromObject(value));
        public Task RemoveValueAsync() => Write(() => null);

        /// <summary>Null and empty objects are not stored: writing one removes the node and its emptied parents.</summary>
        Task Write(Func<JToken> value) => StubTasks.Run(() =>
        {
            lock (Gate)
            {
                JObject root = StubJson.Load(File);
                JToken v = value();
                // A plain value written at the root leaves an empty tree here, while the server
                // keeps a plain value at the root.
                if (_path.Length == 0) root = v as JObject ?? new JObject();
                else
                {
                    JObject node = root;
                    for (int i = 0; i < _path.Length - 1; i++)
                        node = node[_path[i]] as JObject ?? (JObject)(node[_path[i]] = new JObject());
                    node[Key] = v ?? JValue.CreateNull();
                }
                StubJson.Save(File, Clean(root) as JObject ?? new JObject());
            }
        });

        /// <summary>Drops nulls and empty objects and orders children by key, as the server keeps them.</summary>
        static JToken Clean(JToken t)
        {
            if (t is JObject o)
            {
                var c = new JObject();
                foreach (var p in o.Properties().OrderBy(p => p.Name, StringComparer.Ordinal))
                {
                    JToken v = Clean(p.Value);
                    if (v != null) c[p.Name] = v;
                }
                return c.Count == 0 ? null : c;
            }
            return t.Type == JTokenType.Null || t is JArray { Count: 0 } ? null : t;
        }
    }

    public class DataSnapshot
    {
        readonly JToken _node;

        internal DataSnapshot(JToken node) { _node = node; }

        /// <summary>Null for a missing node; objects as dictionaries, arrays as lists, whole numbers as long.</summary>
        public object Value => ToValue(_node);

        public string GetRawJsonValue() => _node?.ToString(Formatting.None);

        static object ToValue(JToken t) => t switch
        {
            null => null,
            JObject o => o.Properties().ToDictionary(p => p.Name, p => ToValue(p.Value)),
            JArray a => a.Select(ToValue).ToList(),
            JValue v when v.Type == JTokenType.Integer => Convert.ToInt64(v.Value),
            JValue v => v.Value,
            _ => null
        };
    }
}
