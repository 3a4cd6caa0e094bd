// Stand-in for the Facebook Unity SDK: signs in the account of Facebook.Unity/account.json, answers the Graph paths the scripts ask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate<T>(T result) where T : IResult;

public enum HttpMethod
{
    GET
}

public class AccessToken
{
    public static AccessToken CurrentAccessToken { get; internal set; }
    public string TokenString { get; internal set; }
    public string UserId { get; internal set; }
}

public static class FB
{
    static JsonElement account;
    static int requestCount;

    public static bool IsInitialized { get; private set; }

    public static bool IsLoggedIn
    {
        get { return AccessToken.CurrentAccessToken != null; }
    }

    /// <summary>
    /// Ignores onHideUnity and authResponse in this stub and calls onInitComplete at once, with no
    /// app setup.
    /// </summary>
    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        onInitComplete?.Invoke();
    }

    /// <summary>
    /// Empty in this stub; the SDK logs an app activation event here.
    /// </summary>
    public static void ActivateApp()
    {
    }

    /// <summary>
    /// Shows no login dialog and ignores permissions in this stub: each call signs in the account
    /// read from the file.
    /// </summary>
    public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
    {
        account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook.Unity", "account.json"))).RootElement;
        AccessToken token = new AccessToken { UserId = Get("user_id"), TokenString = Get("token") };
        AccessToken.CurrentAccessToken = token;
        callback?.Invoke(new Result(new Dictionary<string, object> { ["user_id"] = token.UserId, ["access_token"] = token.TokenString }) { AccessToken = token });
    }

    public static void LogOut()
    {
        AccessToken.CurrentAccessToken = null;
    }

    public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
    {
        callback(new Result(new Dictionary<string, object>()) { TargetUrl = "" });
    }

    public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
    {
        string path = query.TrimStart('/');
        Result result;
        if (!IsLoggedIn)
            result = new Result(null) { Error = "An active access token must be used to query information about the current user." };
        else if (path.StartsWith("me?fields="))
            result = new Result(new Dictionary<string, object> { ["first_name"] = Get("first_name"), ["last_name"] = Get("last_name"), ["id"] = Get("user_id") });
        else if (path.StartsWith("me/friends"))
            result = new Result(new Dictionary<string, object> { ["data"] = Friends().Cast<object>().ToList() });
        else if (path.Contains("/picture"))
            result = new Result(null) { Texture = new Texture2D(256, 256) };
        else
            result = new Result(null) { Error = "Unsupported Graph path: " + query };
        callback?.Invoke(result);
    }

    /// <summary>
    /// Shows no request dialog in this stub: message, filters and maxRecipients are ignored, and
    /// without to every friend not in excludeIds is a recipient.
    /// </summary>
    public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
    {
        Result result;
        if (!IsLoggedIn)
            result = new Result(null) { Error = "Not logged in" };
        else
        {
            List<string> ids = to?.ToList() ?? Friends().Select(f => (string)f["id"]).Except(excludeIds ?? new string[0]).ToList();
            result = new Result(new Dictionary<string, object> { ["request"] = (++requestCount + 1500000000000000L).ToString(), ["to"] = ids.Cast<object>().ToList() });
        }
        callback?.Invoke(result);
    }

    public static class Mobile
    {
        public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            callback?.Invoke(token == null ? new Result(null) { Error = "No current access token" } : new Result(new Dictionary<string, object> { ["access_token"] = token.TokenString }) { AccessToken = token });
        }
    }

    static string Get(string key)
    {
        return account.GetProperty(key).GetString();
    }

    static List<Dictionary<string, object>> Friends()
    {
        return account.GetProperty("friends").EnumerateArray().Select(f => new Dictionary<string, object> { ["id"] = f.GetProperty("id").GetString(), ["first_name"] = f.GetProperty("first_name").GetString() }).ToList();
    }
}
