/*
 * Contract that maps an achievement string id to its localized text.
 */
using UnityEngine;

public interface IAchievementLocalization
{
    string GetLocalizedStringForId(string id);
}
