// Stand-in host side of Firebase Authentication (not Firebase's code): the outside world following the links of mails in the outbox.
using System;
using Firebase.Auth;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class FirebaseHost
    {
        /// <summary>The link of the verification mail sent to that e-mail is followed: the account becomes verified.</summary>
        public static bool FollowVerificationLink(string email) => Follow(email, "verifyCode", u => u.Value["verified"] = true);

        /// <summary>The link of the password-reset mail sent to that e-mail is followed and a new password (6+ characters) set.</summary>
        public static bool FollowResetLink(string email, string newPassword) =>
            newPassword?.Length >= 6 && Follow(email, "resetCode", u => u.Value["hash"] = AuthStore.Hash(u.Name, newPassword));

        static bool Follow(string email, string code, Action<JProperty> act)
        {
            bool done = AuthStore.Edit(s =>
            {
                var user = AuthStore.FindBy(StubJson.Obj(s, "users"), "email", email?.Trim().ToLowerInvariant());
                if (user?.Value[code] == null) return false;
                ((JObject)user.Value).Remove(code);
                act(user);
                return true;
            });
            UnityEngine.Debug.Log("[auth] " + code + " link for " + email + (done ? " followed" : ": no such mail was sent"));
            return done;
        }
    }
}
