// Stand-in for Firebase Authentication (Firebase.Auth; Firebase Unity SDK): not Firebase's code; a plain sign-in service whose accounts and signed-in user are kept in STANDIN_DATA_DIR/auth.json.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using StandIn;

namespace Firebase.Auth
{
    public enum AuthError
    {
        InvalidCustomToken = 1, InvalidCredential, UserNotFound, WrongPassword, EmailAlreadyInUse,
        AccountExistsWithDifferentCredentials, InvalidEmail, MissingEmail, MissingPassword, WeakPassword,
        InvalidVerificationCode, InvalidVerificationId, MissingVerificationCode, MissingVerificationId, RetryPhoneAuth
    }

    public class Credential
    {
        internal readonly string Provider, Id, Secret;
        internal Credential(string provider, string id, string secret) { Provider = provider; Id = id; Secret = secret; }
    }

    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password) => new Credential("password", email, password);
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => new Credential("facebook.com", accessToken, null);
    }

    public class ForceResendingToken { }

    public class PhoneAuthProvider
    {
        public delegate void VerificationCompleted(Credential credential);
        public delegate void VerificationFailed(string error);
        public delegate void CodeSent(string verificationId, ForceResendingToken token);
        public delegate void CodeAutoRetrievalTimeOut(string verificationId);

        /// <summary>
        /// The auth argument is ignored, and each call gives a new provider.
        /// </summary>
        public static PhoneAuthProvider GetInstance(FirebaseAuth auth) => new PhoneAuthProvider();

        /// <summary>Texts a random 6-digit code to the number (outbox and log) and raises codeSent; a number
        /// that is not + and 8 to 15 digits raises verificationFailed.</summary>
        public void VerifyPhoneNumber(string phoneNumber, uint autoVerifyTimeOutMs, ForceResendingToken forceResendingToken,
            VerificationCompleted verificationCompleted, VerificationFailed verificationFailed, CodeSent codeSent,
            CodeAutoRetrievalTimeOut codeAutoRetrievalTimeOut)
        {
            if (phoneNumber == null || !Regex.IsMatch(phoneNumber, @"^\+\d{8,15}$"))
            {
                verificationFailed?.Invoke("The format of the phone number provided is incorrect: " + phoneNumber);
                return;
            }
            // The code is texted and codeSent is raised before this call returns. The time-out
            // argument is ignored, and verificationCompleted and codeAutoRetrievalTimeOut are
            // never raised. The SDK answers later, and on some devices it can finish verification
            // or time out by itself.
            string id = AuthStore.NewId(32), code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            AuthStore.Edit(s => StubJson.Obj(s, "verifications")[id] = new JObject { ["phone"] = phoneNumber, ["code"] = code });
            StandInData.Outbox(phoneNumber, code + " is your verification code.");
            codeSent?.Invoke(id, forceResendingToken ?? new ForceResendingToken());
        }

        public Credential GetCredential(string verificationId, string verificationCode) => new Credential("phone", verificationId, verificationCode);
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public event EventHandler StateChanged, IdTokenChanged;
        FirebaseUser _user;

        /// <summary>The signed-in account (kept in the data folder), the same object while it stays signed in.</summary>
        public FirebaseUser CurrentUser => AuthStore.Edit(s =>
        {
            string uid = (string)s["current"];
            if (uid == null || StubJson.Obj(s, "users")[uid] == null) return null;
            if (_user == null || _user.UserId != uid) _user = new FirebaseUser(uid);
            return _user;
        }, false);

        public void SignOut()
        {
            if (AuthStore.Edit(s => s.Remove("current"))) Raise();
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password) => SignIn((s, users) =>
        {
            email = AuthStore.Email(email);
            AuthStore.Password(password);
            if (password.Length < 6) throw AuthStore.Error(AuthError.WeakPassword, "The given password is invalid: it must be 6 characters long or more.");
            if (AuthStore.FindBy(users, "email", email) != null)
                throw AuthStore.Error(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
            return AuthStore.AddUser(users, new JObject { ["email"] = email, ["verified"] = false }, password);
        });

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password) =>
            SignIn((s, users) => AuthStore.EmailSignIn(users, email, password));

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential) => SignIn((s, users) =>
        {
            switch (credential?.Provider)
            {
                case "password": return AuthStore.EmailSignIn(users, credential.Id, credential.Secret);
                case "facebook.com": return AuthStore.FacebookSignIn(users, credential.Id);
                case "phone": return AuthStore.PhoneSignIn(s, users, credential.Id, credential.Secret);
                default: throw AuthStore.Error(AuthError.InvalidCredential, "The supplied auth credential is malformed.");
            }
        });

        /// <summary>The stand-in holds no service-account key, so no custom token is ever valid.</summary>
        public Task<FirebaseUser> SignInWithCustomTokenAsync(string token) =>
            StubTasks.Fault<FirebaseUser>(AuthStore.Error(AuthError.InvalidCustomToken, "The custom token format is incorrect."));

        public Task SendPasswordResetEmailAsync(string email) => StubTasks.Run(() =>
        {
            string code = AuthStore.NewId(24);
            email = AuthStore.Edit(s =>
            {
                string mail = AuthStore.Email(email);
                var user = AuthStore.FindBy(StubJson.Obj(s, "users"), "email", mail)
                    ?? throw AuthStore.Error(AuthError.UserNotFound, "There is no user record corresponding to this identifier.");
                user.Value["resetCode"] = code;
                return mail;
            });
            StandInData.Outbox(email, "Reset your password: follow the link /__/auth/action?mode=resetPassword&oobCode=" + code);
        });

        /// <summary>find picks (or creates) the account's uid, or throws the FirebaseException the task faults with.</summary>
        Task<FirebaseUser> SignIn(Func<JObject, JObject, string> find)
        {
            try { AuthStore.Edit(s => s["current"] = find(s, StubJson.Obj(s, "users"))); }
            catch (Exception e) { return StubTasks.Fault<FirebaseUser>(e); }
            Raise();
            return Task.FromResult(CurrentUser);
        }

        void Raise()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
            IdTokenChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class FirebaseUser
    {
        internal FirebaseUser(string uid) { UserId = uid; }

        public string UserId { get; }
        public string Email => Field("email");
        public string PhoneNumber => Field("phone");
        public string DisplayName => Field("name");
        public bool IsEmailVerified => AuthStore.Edit(s => (bool?)StubJson.Obj(s, "users")[UserId]?["verified"], false) == true;

        string Field(string name) => AuthStore.Edit(s => (string)StubJson.Obj(s, "users")[UserId]?[name], false) ?? "";

        /// <summary>Mails a verification link (outbox and log); StandIn.FirebaseHost.FollowVerificationLink follows it.</summary>
        public Task SendEmailVerificationAsync() => StubTasks.Run(() =>
        {
            string code = AuthStore.NewId(24);
            string email = AuthStore.Edit(s =>
            {
                var user = StubJson.Obj(s, "users")[UserId] ?? throw AuthStore.Error(AuthError.UserNotFound, "The user account has been deleted.");
                if (string.IsNullOrEmpty((string)user["email"])) throw AuthStore.Error(AuthError.MissingEmail, "The account has no email address.");
                user["verifyCode"] = code;
                return (string)user["email"];
            });
            StandInData.Outbox(email, "Verify your email address: follow the link /__/auth/action?mode=verifyEmail&oobCode=" + code);
        });

        /// <summary>An ID token: the account's claims and the time, with a random part.</summary>
        public Task<string> TokenAsync(bool forceRefresh) => StubTasks.Run(() =>
        {
            // The SDK's ID token is a signed JWT of three dot-separated parts. This one has two
            // parts: the claims in unpadded base64, then a random string. Nothing can verify it,
            // and forceRefresh is ignored, so each call gives a new token.
            var claims = new JObject { ["sub"] = UserId, ["email"] = Email, ["iat"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(claims.ToString(Newtonsoft.Json.Formatting.None))).TrimEnd('=')
                + "." + AuthStore.NewId(32);
        });
    }

    /// <summary>auth.json: users {uid: {email, hash, phone, facebook, name, verified, verifyCode, resetCode}},
    /// current (the signed-in uid), verifications {id: {phone, code}}.</summary>
    internal static class AuthStore
    {
        const string File = "auth.json";
        static readonly object Gate = new object();

        internal static T Edit<T>(Func<JObject, T> f, bool save = true)
        {
            lock (Gate)
            {
                JObject s = StubJson.Load(File);
                T result = f(s);
                if (save) StubJson.Save(File, s);
                return result;
            }
        }

        internal static FirebaseException Error(AuthError code, string message) => new FirebaseException((int)code, message);

        internal static string NewId(int length) =>
            RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", length);

        internal static string Hash(string uid, string password) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(uid + ":" + password)));

        internal static JProperty FindBy(JObject users, string field, string value) =>
            string.IsNullOrEmpty(value) ? null : users.Properties().FirstOrDefault(p => (string)p.Value[field] == value);

        internal static string AddUser(JObject users, JObject account, string password)
        {
            string uid = NewId(28);
            if (password != null) account["hash"] = Hash(uid, password);
            users[uid] = account;
            return uid;
        }

        internal static string Email(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) throw Error(AuthError.MissingEmail, "An email address must be provided.");
            email = email.Trim().ToLowerInvariant();
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$")) throw Error(AuthError.InvalidEmail, "The email address is badly formatted.");
            return email;
        }

        internal static void Password(string password)
        {
            if (string.IsNullOrEmpty(password)) throw Error(AuthError.MissingPassword, "A password must be provided.");
        }

        internal static string EmailSignIn(JObject users, string email, string password)
        {
            email = Email(email);
            Password(password);
            var user = FindBy(users, "email", email) ?? throw Error(AuthError.UserNotFound, "There is no user record corresponding to this identifier.");
            if ((string)user.Value["hash"] != Hash(user.Name, password)) throw Error(AuthError.WrongPassword, "The password is invalid.");
            return user.Name;
        }

        /// <summary>The Facebook user of the token signs in to the account linked to it, or a new one.</summary>
        internal static string FacebookSignIn(JObject users, string token)
        {
            JObject fb = FacebookHost.UserOfToken(token)
                ?? throw Error(AuthError.InvalidCredential, "The supplied auth credential is malformed or has expired.");
            var user = FindBy(users, "facebook", (string)fb["id"]);
            if (user != null) return user.Name;
            string email = ((string)fb["email"])?.ToLowerInvariant();
            if (FindBy(users, "email", email) != null)
                throw Error(AuthError.AccountExistsWithDifferentCredentials, "An account already exists with the same email address but different sign-in credentials.");
            return AddUser(users, new JObject { ["facebook"] = fb["id"], ["email"] = email, ["name"] = fb["name"], ["verified"] = true }, null);
        }

        /// <summary>A right code signs in to the account of the number, or a new one; the code is used up.</summary>
        internal static string PhoneSignIn(JObject s, JObject users, string id, string code)
        {
            if (string.IsNullOrEmpty(id)) throw Error(AuthError.MissingVerificationId, "The verification ID is missing.");
            if (string.IsNullOrEmpty(code)) throw Error(AuthError.MissingVerificationCode, "The SMS verification code is missing.");
            JObject pending = StubJson.Obj(s, "verifications");
            JToken v = pending[id] ?? throw Error(AuthError.InvalidVerificationId, "The verification ID is invalid.");
            if ((string)v["code"] != code) throw Error(AuthError.InvalidVerificationCode, "The SMS verification code is invalid.");
            pending.Remove(id);
            string phone = (string)v["phone"];
            return FindBy(users, "phone", phone)?.Name ?? AddUser(users, new JObject { ["phone"] = phone }, null);
        }
    }
}
