// Stand-in for the Facebook Unity SDK result interfaces (one internal class answers them all).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity;

public interface IResult
{
    string Error { get; }
    bool Cancelled { get; }
    IDictionary<string, object> ResultDictionary { get; }
    string RawResult { get; }
}

public interface ILoginResult : IResult
{
    AccessToken AccessToken { get; }
}

public interface IGraphResult : IResult
{
    Texture2D Texture { get; }
}

public interface IAppLinkResult : IResult
{
    string TargetUrl { get; }
}

public interface IAppRequestResult : IResult
{
}

public interface IAccessTokenRefreshResult : IResult
{
}

internal class Result : ILoginResult, IGraphResult, IAppLinkResult, IAppRequestResult, IAccessTokenRefreshResult
{
    public string Error { get; set; }
    /// <summary>
    /// Never set, so always false here; the Facebook SDK reports true when the user cancels.
    /// </summary>
    public bool Cancelled { get; }
    public IDictionary<string, object> ResultDictionary { get; set; }
    public string RawResult { get; set; }
    public AccessToken AccessToken { get; set; }
    public Texture2D Texture { get; set; }
    public string TargetUrl { get; set; }

    public Result(Dictionary<string, object> dict)
    {
        ResultDictionary = dict;
        RawResult = dict == null ? "" : JsonSerializer.Serialize(dict);
    }
}
