// Stand-in for the Facebook SDK for Unity (Facebook.Unity): initialises; a login is cancelled unless the host set a signed-in
// profile (FB.SetProfile), which the Graph API calls then answer from. Results arrive on the frame loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppLinkResult : IResult { }
    public interface IPayResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppLinkResult, IPayResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }

        public override string ToString() =>
            "{Error = " + Error + ", Cancelled = " + Cancelled + ", Result = {" + string.Join(", ", ResultDictionary.Select(kv => kv.Key + ": " + kv.Value)) + "}}";
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions;
        }
    }

    public static class FB
    {
        class Profile { public string name, email; public Texture2D picture; }

        static Profile profile;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        // Host side: the account signed in on the device (null name and email: none, so logins are cancelled).
        public static void SetProfile(string name, string email, Texture2D picture) =>
            profile = name == null && email == null ? null : new Profile { name = name, email = email, picture = picture };

        internal static void Reset()
        {
            profile = null;
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The id is made from the profile's email, or its name when the email is null, so the same
        /// profile always gets the same 15-digit id from 100000000000000 to 999999999999999; the
        /// SDK gets the id from Facebook instead.
        /// </summary>
        static string UserId(Profile p)
        {
            ulong h = 14695981039346656037;
            foreach (char c in p.email ?? p.name) { h ^= c; h *= 1099511628211; }
            return (100000000000000 + h % 900000000000000).ToString();
        }

        /// <summary>
        /// onHideUnity is never called here, and onInitComplete runs before Init returns.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Empty here: the SDK's ActivateApp logs an app activation event, while this one records
        /// and sends nothing.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// No dialog is shown and nothing is denied: the permission list is copied at the call, but
        /// the profile is read only when the answer runs a frame later, and the token then lists
        /// every requested permission as granted.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var granted = permissions?.ToList() ?? new List<string>();
            PluginLoop.After(1, () =>
            {
                var result = new Result { Cancelled = profile == null };
                if (profile != null)
                {
                    AccessToken.CurrentAccessToken = new AccessToken(UserId(profile), granted);
                    result.ResultDictionary["user_id"] = AccessToken.CurrentAccessToken.UserId;
                }
                callback?.Invoke(result);
            });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        /// <summary>
        /// method and formData are ignored, so every query is answered as a read from the set
        /// profile, and only /me and /me/picture are known; the SDK sends the request to the Graph
        /// API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) =>
            PluginLoop.After(1, () => callback?.Invoke(Graph(query)));

        static Result Graph(string query)
        {
            if (!IsLoggedIn || profile == null)
                return new Result { Error = "An active access token must be used to query information about the current user." };
            string[] parts = query.Split('?');
            string path = parts[0].TrimEnd('/');
            if (path == "/me/picture") return new Result { Texture = profile.picture };
            if (path != "/me") return new Result { Error = "Unsupported get request." };
            string fields = parts.Skip(1).SelectMany(q => q.Split('&')).FirstOrDefault(a => a.StartsWith("fields="))?.Substring(7) ?? "id,name";
            var result = new Result();
            foreach (var f in fields.Split(','))
            {
                string value = f == "id" ? AccessToken.CurrentAccessToken.UserId : f == "name" ? profile.name : f == "email" ? profile.email : null;
                if (value != null) result.ResultDictionary[f] = value;
            }
            return result;
        }

        // The app was not opened from an app link: an answer with no link.
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => PluginLoop.After(1, () => callback?.Invoke(new Result()));

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) => PluginLoop.After(1, () => callback?.Invoke(new Result()));
        }

        public static class Canvas
        {
            // No payment is ever made here: the order answers unpaid.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null) =>
                PluginLoop.After(1, () => callback?.Invoke(new Result { Cancelled = true, Error = "The order was not paid." }));
        }
    }
}
