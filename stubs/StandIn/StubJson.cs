// Stand-in support for the Firebase and Facebook stand-ins (not a product's code): JSON state files in STANDIN_DATA_DIR.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    internal static class StubJson
    {
        /// <summary>Parses JSON keeping date-like strings as strings, as a JSON server stores them.</summary>
        internal static JToken Parse(string json)
        {
            using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(r);
        }

        internal static JObject Load(string name)
        {
            string p = StandInData.PathOf(name);
            return File.Exists(p) && new FileInfo(p).Length > 0 ? (JObject)Parse(File.ReadAllText(p)) : new JObject();
        }

        internal static void Save(string name, JObject o)
        {
            string p = StandInData.PathOf(name);
            File.WriteAllText(p + ".tmp", o.ToString());
            File.Move(p + ".tmp", p, true);
        }

        /// <summary>The child object of that name, created when missing.</summary>
        internal static JObject Obj(JObject o, string name) => o[name] as JObject ?? (JObject)(o[name] = new JObject());
    }
}
