/*
 * Keeps a copy of the configured menu-event list, refilled whenever local or remote config loads,
 * and answers whether a location and name pair appears in it.
 */
using System.Collections.Generic;

public class AnalyticsMenuEvent : AutoUpdateConfig<AnalyticsMenuEvent, UnityAnalyticsMenuEvent>
{
    List<UnityAnalyticsMenuEvent.EventInfo> _cachedMenuEventList = new List<UnityAnalyticsMenuEvent.EventInfo>();

    public override bool IsLoaded()
    {
        // An empty list counts as not loaded.
        return _cachedMenuEventList != null && _cachedMenuEventList.Count > 0;
    }

    public override void UnloadConfig()
    {
        base.UnloadConfig();
        _cachedMenuEventList.Clear();
    }

    protected override void OnLocalConfigLoaded()
    {
        UpdateCachedMenuEventList();
    }

    protected override void OnRemoteConfigLoaded()
    {
        UpdateCachedMenuEventList();
    }

    void UpdateCachedMenuEventList()
    {
        // Clearing first makes each reload replace the list rather than append to it.
        _cachedMenuEventList.Clear();
        _cachedMenuEventList.AddRange(_config.MenuEventList);
    }

    public bool ContainEvent(MenuEventLocation location, string eventName)
    {
        // The location must match, and the name comparison is ordinal and case-sensitive.
        return _cachedMenuEventList.Find((x) => x.EventLocation == location && x.EventName.Equals(eventName)) != null;
    }
}
