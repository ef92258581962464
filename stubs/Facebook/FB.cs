// Stand-in for the Facebook SDK for Unity (Facebook.Unity): not Facebook's code; login and share act for the account StandIn.FacebookHost set (STANDIN_DATA_DIR/facebook.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using StandIn;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }

    class FacebookResult : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
    }

    public class AccessToken
    {
        internal AccessToken(string token, string userId, IEnumerable<string> permissions)
        {
            TokenString = token;
            UserId = userId;
            Permissions = permissions;
        }

        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        /// <summary>The token of the last login on this device, until LogOut.</summary>
        public static AccessToken CurrentAccessToken => FacebookHost.Edit(s =>
        {
            string token = (string)s["current"];
            JToken t = token == null ? null : s["tokens"]?[token];
            return t == null ? null : new AccessToken(token, (string)t["id"], t["perms"].Values<string>().ToList());
        }, false);
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] SDK initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("[Facebook] app activated");

        /// <summary>The device's Facebook account grants the permissions and gets a new token; with no account the user cancels.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var perms = new JArray((permissions ?? Enumerable.Empty<string>()).ToArray());
            // This stub never checks IsInitialized, unlike the SDK, which throws when FB.Init has
            // not run.
            string token = "EAA" + RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 60);
            string id = FacebookHost.Edit(s =>
            {
                string account = (string)s["account"];
                if (account == null) return null;
                StubJson.Obj(s, "tokens")[token] = new JObject { ["id"] = account, ["perms"] = perms };
                s["current"] = token;
                return account;
            });
            // Error is never set here, so a result only ever succeeds or is cancelled, while the
            // SDK can also report an error.
            var result = new FacebookResult { Cancelled = id == null };
            Debug.Log(id == null ? "[Facebook] login cancelled" : "[Facebook] logged in as " + id);
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            FacebookHost.Edit(s => s.Remove("current"));
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>The share dialog posts the link for the device's account; with no account the user cancels.</summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            // The title, description and photo arguments are ignored in this stub.
            string id = FacebookHost.Edit(s => (string)s["account"], false);
            var result = new FacebookResult { Cancelled = id == null };
            Debug.Log(id == null ? "[Facebook] share cancelled: " + contentURL : "[Facebook] shared " + contentURL + " as post " + id + "_" + RandomNumberGenerator.GetInt32(1, int.MaxValue));
            callback?.Invoke(result);
        }
    }
}
