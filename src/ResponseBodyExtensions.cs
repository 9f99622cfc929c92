using System;
using System.Collections.Generic;

/// <summary>
/// Reads values of a server reply's <see cref="IRequest.ResponseBody"/>.
/// </summary>
public static class ResponseBodyExtensions
{
    /// <summary>
    /// The text under the key, or defaultValue when the key is missing or null.
    /// </summary>
    public static string GetString(this Dictionary<string, object> body, string key, string defaultValue)
    {
        object value;
        if (body == null || !body.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }
        return value.ToString();
    }

    /// <summary>
    /// The server's "errorCode", or defaultValue when the reply has none.
    /// </summary>
    public static RequestErrorCode GetErrorCode(this Dictionary<string, object> body, RequestErrorCode defaultValue)
    {
        object value;
        if (body == null || !body.TryGetValue("errorCode", out value) || !(value is long))
        {
            return defaultValue;
        }
        return (RequestErrorCode)(int)(long)value;
    }
}
