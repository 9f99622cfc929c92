/*
 * Two analytics contracts: one logs events by id, optionally with string parameters, and also
 * purchase and in-app purchase events; the other logs attributes.
 */
using System.Collections.Generic;

public interface IAnalyticsEvent
{
    void LogEvent(string eventId);
    void LogEventWithParams(string eventId, Dictionary<string, string> eventParams);
    void LogPurchaseEvent(Dictionary<string, string> eventParams);
    void LogIAPEvent(Dictionary<string, string> eventParams);
}

public interface IAnalyticsAttribute
{
    void LogAttributes(Dictionary<string, string> attributes);
}
