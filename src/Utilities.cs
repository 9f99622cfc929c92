using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the menus and the golfer model.
/// </summary>
public static class Utilities
{
    private static readonly DateTime kUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Shows a ranked player's rank number and medal. A rank outside the ranked table (for
    /// example 0 for a player without rank) hides both.
    /// </summary>
    public static void DisplayCharacterRank(int rank, UILabel rankLabel, UISprite medalSprite)
    {
        string medalSpriteName = RankedPlayDataSettings.Instance.IsValidRank(rank) ? RankedPlayDataSettings.Instance.GetMedalSpriteNameForRank(rank) : string.Empty;
        bool show = !string.IsNullOrEmpty(medalSpriteName);

        if (rankLabel != null)
        {
            rankLabel.text = show ? rank.ToString() : string.Empty;
            rankLabel.gameObject.SetActive(show);
        }

        if (medalSprite != null)
        {
            if (show)
            {
                medalSprite.spriteName = medalSpriteName;
            }
            medalSprite.gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Marks every top menu in the scene for a refresh of its stars, rank and membership.
    /// </summary>
    public static void SetTopUIDirty()
    {
        UnityEngine.Object[] topMenus = UnityEngine.Object.FindObjectsOfType(typeof(TopMenu));
        if (topMenus == null)
        {
            return;
        }

        foreach (UnityEngine.Object topMenu in topMenus)
        {
            ((TopMenu)topMenu).SetUIDirty();
        }
    }

    /// <summary>
    /// Parents obj under target at the target's origin; obj keeps its world rotation.
    /// </summary>
    public static void AttachObjectToTarget(Transform obj, Transform target)
    {
        obj.parent = target;
        obj.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Parents obj under target at the target's origin, and applies obj's own euler angles in the
    /// target's frame, so obj turns with the target.
    /// </summary>
    public static void AttachObjectToTargetAndApplyEulerAngles(Transform obj, Transform target)
    {
        Vector3 eulerAngles = obj.eulerAngles;
        obj.parent = target;
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
    }

    /// <summary>
    /// Puts the list in random order (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// Seconds since 1970-01-01 UTC.
    /// </summary>
    public static long DateTimeUtcToUnixTimestamp(DateTime dateTimeUtc)
    {
        return (long)(dateTimeUtc - kUnixEpoch).TotalSeconds;
    }
}
