using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class MarketingDebug
{
    private const string TAG = "MARKETING";

    [Conditional("MARKETING_DEBUG_ON")]
    static public void Log(object message)
    {
#if MARKETING_DEBUG_ON
        Debug.Log(string.Format("<color=blue><b>[{0}]</b></color> {1}", TAG, message));
#endif
    }

    [Conditional("MARKETING_DEBUG_ON")]
    static public void LogEvent(string eventId, Dictionary<string, string> eventParams)
    {
#if MARKETING_DEBUG_ON
        string log = " Event id: " + eventId;

        if (eventParams != null && eventParams.Count > 0)
        {
            log += " \nEvent params: ";
            foreach (var param in eventParams)
            {
                log += string.Format("{0}={1}, ", param.Key, param.Value);
            }
        }

        Debug.Log(string.Format("<color=green>{0}</color>", log));
#endif
    }

    [Conditional("MARKETING_DEBUG_ON")]
    static public void LogAttributes(Dictionary<string, string> attributes)
    {
#if MARKETING_DEBUG_ON
        if (attributes != null && attributes.Count > 0)
        {
            string log = " Attributes: ";
            foreach (var param in attributes)
            {
                log += string.Format("{0}={1}, ", param.Key, param.Value);
            }
        }
#endif
    }
    [Conditional("MARKETING_DEBUG_ON")]
    static public void LogResource(object message)
    {
#if MARKETING_DEBUG_ON
        Debug.Log(string.Format("<color=yellow><b>[{0}]</b></color>{1}", TAG, message));
#endif
    }

    [Conditional("MARKETING_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    static public void LogDeepLink(object message)
    {
    }

    [Conditional("MARKETING_DEBUG_ON"), Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED")]
    static public void LogWarning(object message)
    {
#if MARKETING_DEBUG_ON || UNITY_EDITOR
        Debug.LogWarning(string.Format("<color=#FFA500FF><b>[{0}][ERROR]</b></color> {1}", TAG, message));
#endif
    }

    [Conditional("UNITY_EDITOR"), Conditional("PURCHASE_DEBUG_ON"), Conditional("DEBUG_WARNING_ENABLED")]
    static public void LogWarning(bool condition, object message)
    {
#if UNITY_EDITOR || PURCHASE_DEBUG_ON
        if (!condition)
            Debug.LogWarning(string.Format("<color=#FFA500FF><b>[MARKETING][ERROR]</b></color>,Condition={0}{1}", condition, message));
#endif
    }
}
