using UnityEngine;

/// <summary>
/// Tagged console log of the sound system.
/// </summary>
public static class LogUtils
{
    private const string kSoundTag = "[SOUND] ";

    public static void LogSound(object message)
    {
        Debug.Log(kSoundTag + message);
    }
}
