/*
 * Chooses which badge payload parser handles a push-notification payload, based on the string
 * stored under its "version" key. Parsers are registered per version string, and Parse reads the
 * version, resolves a parser and hands it the payload. Resolution first tries an exact match.
 * Depending on Priority, it then tries the nearest registered version above or below. Otherwise it
 * falls back to DefaultParser, which is also used when the payload has no string version or no
 * parsers are registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

public class PNPayloadDispatcher : MenuBadgeManager.PayloadDispatcher
{
  private Dictionary<string, MenuBadgeManager.PayloadParser> _parsers = new Dictionary<string, MenuBadgeManager.PayloadParser>();
  private DictionarySelector _versionSelector = new DictionarySelector( new object[]{ "version" } );

  public MenuBadgeManager.PayloadParser DefaultParser
  {
    get;
    set;
  }

  public MenuBadgeManager.VersionPriority Priority
  { get;set; }

  public void Parse(System.Collections.IDictionary data)
  {
    Parse(data, false);
  }

  /// <summary>
  /// With no resolved parser and no DefaultParser set, the payload is ignored.
  /// </summary>
  public void Parse(System.Collections.IDictionary data, bool isLocal)
  {
    MenuBadgeManager.PayloadParser parser = GetParserFromVersion(data);
    if (parser != null)
    {
      parser.Parse(data, isLocal);
    }
  }

  public MenuBadgeManager.PayloadParser GetParserFromVersion(System.Collections.IDictionary data)
  {
    string version = GetVersion(data);

    if (version == null)
    {
      return DefaultParser;
    }

    return GetParserFromVersion(version);
  }

  public MenuBadgeManager.PayloadParser GetParserFromVersion(string payload_version)
  {
    MenuBadgeManager.PayloadParser res = ResolveFromVersion(payload_version);
    if (res == null)
    {
      return DefaultParser;
    }

    return res;
  }

  public MenuBadgeManager.PayloadParser GetParser(string payload_version)
  {
    if (payload_version == null)
      return null;

    if (HasParser(payload_version))
    {
      return _parsers[payload_version];
    }

    return null;
  }

  /// <summary>
  /// Inserts or overwrites, unlike SetParser, which only replaces an existing entry; null keys or
  /// parsers are ignored.
  /// </summary>
  public void AddParser(string payload_version, MenuBadgeManager.PayloadParser parser)
  {
    if (payload_version == null || parser == null)
      return;

    if (!HasParser(payload_version))
    {
      _parsers.Add(payload_version, parser);
    }
    else
    {
      _parsers[payload_version] = parser;
    }
  }

  public void SetParser(string payload_version, MenuBadgeManager.PayloadParser parser)
  {
    if (payload_version == null || parser == null)
      return;

    if (HasParser(payload_version))
    {
      _parsers[payload_version] = parser;
    }
  }

  public void RemoveParser(string payload_version)
  {
    if (payload_version == null)
      return;

    if (HasParser(payload_version))
    {
      _parsers.Remove(payload_version);
    }
  }

  public void ClearParsers()
  {
    _parsers.Clear();
  }

  public bool HasParser(string payload_version)
  {
    if (payload_version == null)
    {
      return false;
    }

    return _parsers.ContainsKey(payload_version);
  }
    
  public string GetVersion(System.Collections.IDictionary data)
  {
    if (data == null)
      return null;

    object res = _versionSelector.Get(data);

    // A version stored as a number or any other non-string type counts as absent, so the default
    // parser applies.
    if (res is string)
      return res as string;

    return null;
  }

  [Pure]
  private MenuBadgeManager.PayloadParser ResolveFromVersion(string current_version)
  {
    if (_parsers.Count == 0)
    {
      return DefaultParser;
    }

    MenuBadgeManager.PayloadParser candidate = GetParser(current_version);

    if (candidate != null)
    {
      return candidate;
    }

    // Without an exact match, Priority decides the fallback; e.g. with parsers for "1.2", "1.5"
    // and "2.0", version "1.3" resolves to "1.5" under HigherFirst and "1.2" under MinFirst.
    switch(Priority)
    {
    case MenuBadgeManager.VersionPriority.HigherFirst:
      {
        string higher_version = FindHigherVersion(current_version);
        if (higher_version != null)
        {
          return GetParser(higher_version);
        }

        return DefaultParser;
      }
    case MenuBadgeManager.VersionPriority.MinFirst:
      {
        string lower_version = FindLowerVersion(current_version);
        if (lower_version != null)
        {
          return GetParser(lower_version);
        }

        return DefaultParser;
      }
    case MenuBadgeManager.VersionPriority.Default:
    default:
      return DefaultParser;
    }
  }

  [Pure]
  private string FindHigherVersion(string current_version)
  {
    // Keeps the smallest key at or above current_version, taking the first match while min_compare
    // is still -1; if no key is higher, current_version itself comes back, GetParser finds nothing
    // for it, and GetParserFromVersion falls back to DefaultParser.
    string chosen_key = current_version;
    int min_compare = -1;

    foreach (var key_value_pair in _parsers)
    {
      int new_compare = CompareVersion(key_value_pair.Key, current_version);
      if (new_compare >= 0)
      {
        if (min_compare == -1 || CompareVersion(key_value_pair.Key, chosen_key) < 0)
        {
          min_compare = new_compare;
          chosen_key = key_value_pair.Key;
        }
      }
    }

    return chosen_key;
  }

  [Pure]
  private string FindLowerVersion(string current_version)
  {
    // Keeps the largest key at or below current_version, or null when every key is higher; the
    // max_compare sentinel lets the first match skip the comparison against the null chosen_key.
    string chosen_key = null;
    int max_compare = 1;

    foreach (var key_value_pair in _parsers)
    {
      int new_compare = CompareVersion(key_value_pair.Key, current_version);
      if (new_compare <= 0)
      {
        if (max_compare == 1 || CompareVersion(key_value_pair.Key, chosen_key) > 0)
        {
          max_compare = new_compare;
          chosen_key = key_value_pair.Key;
        }
      }
    }

    return chosen_key;
  }

  [Pure]
  private int CompareVersion(string new_version, string old_version)
  {
    // Versions compare as strings with the culture-sensitive string.CompareTo, not numerically, so
    // "1.10" sorts before "1.9".
    return new_version.CompareTo(old_version);
  }
}
