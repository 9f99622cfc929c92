/*
 * Read-only queries over the EmoteConfig held in the inherited _config field: lookups by category
 * or display index, a random description per category, and the two display durations.
 */
using System.Collections.Generic;

public class EmoteDataConfig : DownloadableConfig<EmoteDataConfig, EmoteConfig>
{
    public List<EmoteInfo> EmoteInfoList
    {
        // Only this accessor tolerates a missing config; every other method dereferences _config
        // directly and needs it loaded.
        get { return _config != null ? _config.EmoteInfo : null; }
    }

    public EmoteInfo GetCurrentEmoteInfoByCategory(EmoteCategory category)
    {
        // Linear scan that returns the first match, so duplicate categories hide later entries;
        // null when no entry has this category.
        for (int i = 0; i < _config.EmoteInfo.Count; ++i)
        {
            if (_config.EmoteInfo[i].EmoteCategory == category)
            {
                return _config.EmoteInfo[i];
            }
        }

        return null;
    }

    public EmoteInfo GetCurrentEmoteInfoByDisplayIndex(int index)
    {
        for (int i = 0; i < _config.EmoteInfo.Count; ++i)
        {
            if (_config.EmoteInfo[i].DisplayIndex == index)
            {
                return _config.EmoteInfo[i];
            }
        }

        return null;
    }

    public string GetRandomEmoteDescriptionByCategory(EmoteCategory category)
    {
        // Returned unchanged when no entry matches the category.
        string emoteDescription = string.Empty;
        for (int i = 0; i < _config.EmoteInfo.Count; ++i)
        {
            if (_config.EmoteInfo[i].EmoteCategory == category)
            {
                // Random.Range with int arguments excludes the max, giving an index from 0 to
                // Count-1; the matched entry needs at least one description or the indexing below
                // throws.
                int index = UnityEngine.Random.Range(0, _config.EmoteInfo[i].LocalizeEmoteDescription.Count);
                emoteDescription = _config.EmoteInfo[i].LocalizeEmoteDescription[index];
                break;
            }
        }

        return emoteDescription;
    }

    public float GetTimeToDisplayCurrentEmoteDuringPlay()
    {
        return _config.TimeToDisplayCurrentEmoteDuringPlay;
    }

    public float GetTimeToDisplayCurrentEmoteInReplay()
    {
        return _config.TimeToDisplayCurrentEmoteInReplay;
    }
}
