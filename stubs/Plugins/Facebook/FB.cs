// Stand-in for the Facebook SDK 6 for Unity: FB, FBResult and the Facebook delegates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
    /// <summary>
    /// Always null in this stub; the SDK's FBResult gives the image that a request returned.
    /// </summary>
    public Texture2D Texture { get { return null; } }
}

public static class FB
{
    // Settings: whether a login succeeds (false: the player cancels it), and the friends the
    // player picks in an app request dialog.
    public static bool LoginSucceeds = true;
    public static List<string> Recipients = new List<string>();

    // Record: the description of each feed post, in order.
    public static readonly List<string> Feeds = new List<string>();

    static bool initialized;
    static Facebook.InitDelegate pendingInit;
    static int lastId;

    static FB()
    {
        Engine.OnFrame += CompleteInit;
        Engine.OnReset += () => { initialized = false; pendingInit = null; IsLoggedIn = false; lastId = 0; Feeds.Clear(); };
    }

    public static bool IsLoggedIn { get; private set; }

    /// <summary>
    /// onHideUnity is ignored here, while the SDK calls it when its dialogs hide or show Unity.
    /// </summary>
    public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity)
    {
        Debug.Log("FB: Init");
        pendingInit = onInitComplete;
    }

    // Like the native SDK, the init completes on a later frame.
    static void CompleteInit()
    {
        if (pendingInit == null)
            return;
        Facebook.InitDelegate done = pendingInit;
        initialized = true;
        pendingInit = null;
        Debug.Log("FB: Init complete");
        done();
    }

    // Without a network the SDK answers every request with an error.
    static string NetworkError()
    {
        return Application.internetReachability == NetworkReachability.NotReachable ? "Network unavailable" : null;
    }

    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        FBResult result;
        if (!initialized)
            result = new FBResult(null, "FB.Init has not been called");
        else if (NetworkError() != null)
            result = new FBResult(null, NetworkError());
        else
        {
            // The granted permissions just echo the requested scope and the user id is always "1";
            // the SDK returns the player's real answer.
            IsLoggedIn = LoginSucceeds;
            result = new FBResult(IsLoggedIn
                ? JsonSerializer.Serialize(new { is_logged_in = true, user_id = "1", granted_permissions = scope.Split(',') })
                : JsonSerializer.Serialize(new { is_logged_in = false, cancelled = true }), null);
        }
        Debug.Log("FB: Login '" + scope + "' -> " + (result.Error ?? result.Text));
        if (callback != null)
            callback(result);
    }

    public static void Logout()
    {
        Debug.Log("FB: Logout");
        IsLoggedIn = false;
    }

    public static void Feed(string placeId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties, Facebook.FacebookDelegate callback)
    {
        var result = NetworkError() != null ? new FBResult(null, NetworkError())
            : new FBResult(JsonSerializer.Serialize(new { id = (++lastId).ToString() }), null);
        if (result.Error == null)
            Feeds.Add(linkDescription);
        Debug.Log("FB: Feed '" + linkDescription + "' link " + link + " picture " + picture + " -> " + (result.Error ?? result.Text));
        if (callback != null)
            callback(result);
    }

    /// <summary>
    /// filters, data and title are ignored; the recipients come from the Recipients setting, not
    /// from a dialog the player fills in.
    /// </summary>
    public static void AppRequest(string message, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, Facebook.FacebookDelegate callback)
    {
        var to = Recipients.Where(r => excludeIds == null || !excludeIds.Contains(r)).Take(maxRecipients ?? int.MaxValue).ToList();
        var result = NetworkError() != null ? new FBResult(null, NetworkError())
            : new FBResult(JsonSerializer.Serialize(new { request = (++lastId).ToString(), to = to }), null);
        Debug.Log("FB: AppRequest '" + message + "' -> " + (result.Error ?? result.Text));
        if (callback != null)
            callback(result);
    }
}
