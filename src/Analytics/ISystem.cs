/*
 * Contract for analytics backends: log an event by string id or as an IEvent object.
 */
using Analytics.Events;
using UnityEngine;

namespace Analytics
{
    public interface ISystem
    {
        void LogEvent(string eventId);
        void LogEvent(global::Analytics.Events.IEvent e);
    }
}
