/*
 * Enumerates badge categories; None is 0 and COUNT equals nine, the members before it.
 */
using UnityEngine;

public enum BadgeCategory
{
    None,
    Settings,
    MyGolfer,
    OneVSOne,
    Ranked,
    Dailies,
    Career,
    BonusJobs,
    Other,
    COUNT
}
