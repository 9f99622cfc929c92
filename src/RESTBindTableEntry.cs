/*
 * Pairs a fixed key with an optional path selector string and an optional DictionarySelector,
 * either of which can be set or replaced after construction.
 */
using UnityEngine;

public class RESTBindTableEntry {
    /// <summary>
    /// Leaves both selectors null, so both Has checks report false until they are set.
    /// </summary>
    public RESTBindTableEntry(string key) {
        Key = key;
    }

    public RESTBindTableEntry(string key, string pathKey, DictionarySelector dataKeySelector) {
        Key = key;
        PathSelector = pathKey;
        DataSelector = dataKeySelector;
    }

    public string Key { get; private set; }
    public string PathSelector { get; set; }
    public DictionarySelector DataSelector { get; set; }

    public bool HasPathSelector {
        get { return PathSelector != null; }
    }

    public bool HasDataSelector {
        get { return DataSelector != null; }
    }
}
