using System;
using System.Diagnostics;
using UnityEngine;

public class SoundDebug {
    private const string TAG = "SOUND";
    private static string[] sLogGroupNameExclusively = null;
    private static bool CanLog(string groupName) {
        return 
            string.IsNullOrEmpty(groupName) ||
            sLogGroupNameExclusively == null || 
            sLogGroupNameExclusively.Length == 0 ||
            Array.IndexOf(sLogGroupNameExclusively, groupName) >= 0;
    }

    [Conditional("SOUND_DEBUG_ON")]
    public static void Log(object message, string groupName = null) {
        if(CanLog(groupName)) {
#if SOUND_DEBUG_ON
            LogUtils.LogSound(message);
#endif
        }
    }

    [Conditional("SOUND_DEBUG_PLAY_ON"), Conditional("SOUND_DEBUG_ON")]
    public static void LogPlay(object message, string groupName = null) {
        if(CanLog(groupName)) {
#if SOUND_DEBUG_ON
            LogUtils.LogSound(message);
#endif
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_WARNING_ENABLED"), Conditional("SOUND_DEBUG_ON")]
    public static void LogWarning(object message, string groupName = null) {
        if(CanLog(groupName)) {
#if SOUND_DEBUG_ON
            LogUtils.LogSoundWarning(message);
#endif
        }
    }

    [Conditional("SOUND_DEBUG_ON")]
    public static void LogArray<T>(string title, T[] array) {
        if(array != null) {
            string str = title + "\n";
            for(int i = 0; i < array.Length; ++i) {
                str += array[i].ToString() + "\n";
            }
            LogUtils.LogSound(str);
        }
    }

    [Conditional("UNITY_EDITOR")]
    public static void PrintButtonSound(GameObject go) {
        UIButtonSound[] sounds = go.GetComponentsInChildren<UIButtonSound>();
        foreach(UIButtonSound sound in sounds) {
            LogUtils.LogSound(go + " play button sound " + sound.PlayingAction + ":" + sound.AudioName + "");
        }
    }
}
