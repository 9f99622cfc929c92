// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod): nobody is signed in, so every login, Graph API call and request dialog answers with an error, on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    /// <summary>
    /// The HTTP method of a Graph API call.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST
    }
}

/// <summary>
/// Called with the outcome of a Facebook request.
/// </summary>
public delegate void FacebookDelegate(FBResult result);

/// <summary>
/// The outcome of a Facebook request: the response body and, when it failed, the error.
/// </summary>
public class FBResult
{
    /// <summary>
    /// The error message, or null on success.
    /// </summary>
    public string Error { get; private set; }

    /// <summary>
    /// The response body.
    /// </summary>
    public string Text { get; private set; }

    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }
}

/// <summary>
/// The Facebook SDK. No user is logged in on this machine: a login ends in an error result and
/// Graph API calls answer as the Graph API does without an access token. As the SDK does, each
/// answer comes after the call has returned: on the next frame, from a hidden component that the
/// first answer creates on a GameObject kept across scene loads.
/// </summary>
public static class FB
{
    private const string kNoTokenError = "An active access token must be used to query information about the current user.";
    private const string kNoTokenBody = "{\"error\":{\"message\":\"" + kNoTokenError + "\",\"type\":\"OAuthException\",\"code\":2500}}";

    private static FBAnswers _answers;

    /// <summary>
    /// Whether a user is logged in: never.
    /// </summary>
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    /// <summary>
    /// The logged-in user's id: empty, nobody is logged in.
    /// </summary>
    public static string UserId
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Logs the user out; nobody is logged in, so nothing changes.
    /// </summary>
    public static void Logout()
    {
    }

    /// <summary>
    /// Opens the app request dialog (a friend selector when no recipients are given); without a
    /// logged-in user it answers with the OAuth error.
    /// </summary>
    public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients,
        string data, string title, FacebookDelegate callback)
    {
        AnswerNoToken(callback);
    }

    /// <summary>
    /// Asks the user to log in with the given permissions; nobody does, so the callback gets an error.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        Answer(callback, new FBResult(string.Empty, "User cancelled login"));
    }

    /// <summary>
    /// Calls the Graph API with form fields; without a logged-in user it answers with the OAuth error.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        AnswerNoToken(callback);
    }

    /// <summary>
    /// Calls the Graph API with a form (for uploads); without a logged-in user it answers with the OAuth error.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData)
    {
        AnswerNoToken(callback);
    }

    /// <summary>
    /// Opens the feed dialog; without a logged-in user it answers with the OAuth error.
    /// </summary>
    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
        string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
    {
        AnswerNoToken(callback);
    }

    private static void AnswerNoToken(FacebookDelegate callback)
    {
        Answer(callback, new FBResult(kNoTokenBody, kNoTokenError));
    }

    private static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback == null)
        {
            return;
        }
        if (_answers == null)
        {
            GameObject go = new GameObject("FB");
            Object.DontDestroyOnLoad(go);
            _answers = go.AddComponent<FBAnswers>();
        }
        _answers.StartCoroutine(AnswerOnNextFrame(callback, result));
    }

    private static IEnumerator AnswerOnNextFrame(FacebookDelegate callback, FBResult result)
    {
        yield return null;
        callback(result);
    }
}

/// <summary>
/// Runs the Facebook SDK's answers on the engine's frames.
/// </summary>
internal class FBAnswers : MonoBehaviour
{
}
