using System.Collections.Generic;

/// <summary>
/// An instruction's bindings of common keys ("id", "event", "badge") to where their values go in
/// the request path and body.
/// </summary>
public class RESTBindTable
{
    private readonly Dictionary<string, RESTBindTableEntry> _entries = new Dictionary<string, RESTBindTableEntry>();

    /// <summary>
    /// Adds the entry, or replaces the one with the same key.
    /// </summary>
    public void Set(RESTBindTableEntry entry)
    {
        _entries[entry.Key] = entry;
    }

    /// <summary>
    /// The entry of the key, or null.
    /// </summary>
    public RESTBindTableEntry Get(string key)
    {
        RESTBindTableEntry entry;
        return _entries.TryGetValue(key, out entry) ? entry : null;
    }
}
