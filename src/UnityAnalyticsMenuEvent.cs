/*
 * Serializable Unity asset listing menu events, each a MenuEventLocation paired with an event
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityAnalyticsMenuEvent : ScriptableObject
{
    public List<EventInfo> MenuEventList;

    [System.Serializable]
    public class EventInfo
    {
        public MenuEventLocation EventLocation;
        public string EventName;
    }
}
