/*
 * Addresses one value inside nested non-generic dictionaries through an ordered key path, where
 * every key but the last names a child dictionary and the last key names the entry.
 * SeekParentDictionary walks that path and returns the dictionary that holds the final key,
 * creating missing levels when asked. Get, Set, Add, IsContainedIn and CreateEntry all go through
 * it. Then and SetKeys build the path and return the selector so calls can be chained.
 * DefaultValue is what Get returns when the path does not resolve, and what a newly created leaf
 * holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BaseDictionarySelector<T, V>
{
    /// <summary>
    /// Keys run from outermost to innermost. With an empty path, Get returns DefaultValue and
    /// writes return false.
    /// </summary>
    protected List<T> _keyPath = new List<T>();

    // -------------------------------------------------------------------
    // Constructors
    // -------------------------------------------------------------------
    public BaseDictionarySelector()
    {
        DefaultValue = default(V);
    }

    public BaseDictionarySelector(params T[] values)
    {
        DefaultValue = default(V);
        SetKeys(values);
    }

    public BaseDictionarySelector(V defaultValue)
    {
        DefaultValue = defaultValue;
    }

    public BaseDictionarySelector(V defaultValue, params T[] values)
    {
        DefaultValue = defaultValue;
        SetKeys(values);
    }

    public BaseDictionarySelector(BaseDictionarySelector<T, V> selector)
    {
        // The key list is copied, so extending one selector with Then leaves the other selector's
        // path unchanged.
        _keyPath = new List<T>(selector._keyPath);
        DefaultValue = selector.DefaultValue;
    }

    // -------------------------------------------------------------------
    // Accessors
    // -------------------------------------------------------------------
    public V DefaultValue
    {
        set;
        get;
    }

    // -------------------------------------------------------------------
    // Settings
    // -------------------------------------------------------------------

    public void Reset()
    {
        _keyPath.Clear();
    }

    public BaseDictionarySelector<T, V> SetKeys(params T[] values)
    {
        // SetKeys replaces the path rather than extending it. For example, SetKeys("a","b") after
        // Then("x") gives the path a, b.
        Reset();
        for (int i = 0; i < values.Count(); i++)
            Then(values[i]);

        return this;
    }

    // -------------------------------------------------------------------
    // Catenated settings
    // -------------------------------------------------------------------
    public BaseDictionarySelector<T, V> Then(T key)
    {
        _keyPath.Add(key);
        return this;
    }

    public bool IsContainedIn(IDictionary dictionary)
    {
        // A stored value equal to DefaultValue counts as absent, because Get returns the same
        // value for a missing path. With a null default, only a non-null stored value counts.
        if  (DefaultValue == null)
            return Get(dictionary) != null;
        else
            return !DefaultValue.Equals(Get(dictionary));
    }

    public IDictionary CreateEntry(IDictionary dictionary)
    {
        // Builds every missing level and stores DefaultValue at a missing leaf. Keys that already
        // exist keep their values.
        return SeekParentDictionary(dictionary, true);
    }

    public IDictionary FindParentDictionary(IDictionary dictionary)
    {
        return SeekParentDictionary(dictionary, false);
    }

    private IDictionary SeekParentDictionary(IDictionary dictionary, bool doCreate)
    {
        IDictionary result = null;
        if ((dictionary == null) || (_keyPath.Count == 0))
            return null;

        IDictionary parent = dictionary;
        T key = _keyPath[0];
        // Example: path a, b over {a:{b:5}}. At i=0, a is present and not last, so the walk
        // descends into {b:5}. At i=1, b is last, so that inner dictionary is the result, and Get
        // reads 5 from it.
        for (int i = 0; i < _keyPath.Count; i++)
        {
            key = _keyPath[i];
            bool lastEntry = (i == _keyPath.Count - 1);
            bool containsKey = parent.Contains(key);
            if (!containsKey)
            {
                if (doCreate)
                {
                    if (lastEntry)
                    {
                        // A created leaf starts at DefaultValue, which Set then overwrites.
                        parent.Add(key, DefaultValue);
                    }
                    else
                    {
                        // A missing intermediate level is created as a Dictionary<T,V>. The next
                        // iteration descends into it because it is an IDictionary.
                        parent.Add(key, new Dictionary<T, V>());
                    }
                }
                else
                {
                    // Without creation, any missing key ends the walk with a null result,
                    // including the last key.
                    break; // Nothing
                }
            }

            if (lastEntry == true)
            {
                result = parent;
                break;
            }
            else
            {
                object val = parent[key];
                // A non-dictionary value in the middle of the path also ends the walk with a null
                // result, whether or not creation was requested.
                if (val is IDictionary)
                    parent = val as IDictionary;
                else
                    break;
            }
        }
        return result;
    }

    public bool HasKeys()
    {
        return _keyPath.Count > 0;
    }

    public T GetEntry()
    {
        if (HasKeys())
            return _keyPath.Last();
        // With no keys there is no entry, so default(T) is returned.
        return default(T);
    }


    public V Get(IDictionary dictionary)
    {
        V value = DefaultValue;

        if (!HasKeys())
            return value;

        IDictionary parentDictionary = FindParentDictionary(dictionary);
        // A parent is returned only when the last key exists. The indexer therefore reads a stored
        // value, which the cast requires to be a V.
        if (parentDictionary != null)
            value = (V)parentDictionary[GetEntry()];

        return value;
    }

    public bool Add(IDictionary dictionary, V value)
    {
        return Set(dictionary, value, true);
    }

    public bool Set(IDictionary dictionary, V value)
    {
        return Set(dictionary, value, false);
    }

    /// <summary>
    /// With doCreate false, only an existing leaf is overwritten. With true, the path is built
    /// first, so the write fails only on a null dictionary, an empty path or a non-dictionary value
    /// in the middle.
    /// </summary>
    public bool Set(IDictionary dictionary, V value, bool doCreate)
    {
        if ((dictionary == null) || (!HasKeys()))
            return false;
        IDictionary parent = SeekParentDictionary(dictionary, doCreate);
        if (parent != null)
        {
            parent[GetEntry()] = value;
            return true;
        }
        return false;
    }
}
