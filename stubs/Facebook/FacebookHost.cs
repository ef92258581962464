// Stand-in host side of the Facebook SDK (not Facebook's code): the Facebook account on the device, and the tokens Facebook issued.
using System;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    /// <summary>facebook.json: account (id of the device's account), users {id: {name, email}}, tokens {token: {id, perms}}, current (token).</summary>
    public static class FacebookHost
    {
        static readonly object Gate = new object();

        /// <summary>A Facebook account is logged in on the device: logins and shares succeed for it.</summary>
        public static void SetAccount(string id, string name, string email) => Edit(s =>
        {
            StubJson.Obj(s, "users")[id] = new JObject { ["name"] = name, ["email"] = email };
            return s["account"] = id;
        });

        /// <summary>No Facebook account on the device: logins and shares are cancelled.</summary>
        public static void ClearAccount() => Edit(s => s.Remove("account"));

        /// <summary>The user an issued token belongs to (id, name, email), or null.</summary>
        internal static JObject UserOfToken(string token) => Edit(s =>
        {
            string id = token == null ? null : (string)s["tokens"]?[token]?["id"];
            if (id == null) return null;
            var user = (JObject)StubJson.Obj(s, "users")[id]?.DeepClone() ?? new JObject();
            user["id"] = id;
            return user;
        }, false);

        internal static T Edit<T>(Func<JObject, T> f, bool save = true)
        {
            lock (Gate)
            {
                JObject s = StubJson.Load("facebook.json");
                T result = f(s);
                if (save) StubJson.Save("facebook.json", s);
                return result;
            }
        }
    }
}
