using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A key/value store for saved game state. Every value is kept as text under its key. An
/// IArchivable is saved into a sub-archive whose keys carry the key it was saved under as a
/// prefix ("Player/Party/hero0/hitPoints"), so each object reads and writes only its own keys and
/// the same key can be used by different objects. All entries live in the root archive's two
/// lists, which JsonUtility writes and reads (see SaveData).
/// A missing key loads the default the caller gives, and a missing sub-archive loads as an empty
/// one, so the object takes its defaults.
/// </summary>
[Serializable]
public class Archive
{
    const string Separator = "/";

    [SerializeField]
    List<string> _keys = new List<string>();

    [SerializeField]
    List<string> _values = new List<string>();

    /// <summary>
    /// Set on sub-archives only: they keep no entries of their own, but read and write the root's
    /// with their prefix in front of every key.
    /// </summary>
    Archive _root;
    string _prefix = string.Empty;

    /// <summary>
    /// Position of each key in the lists, built on first use because JsonUtility fills only the
    /// lists.
    /// </summary>
    Dictionary<string, int> _index;

    public Archive()
    {
    }

    Archive(Archive root, string prefix)
    {
        _root = root;
        _prefix = prefix;
    }

    #region Saving

    public void Save(string key, int value)
    {
        Root.Set(_prefix + key, value.ToString(CultureInfo.InvariantCulture));
    }

    public void Save(string key, float value)
    {
        // "R" keeps every digit, so the value loads back exactly.
        Root.Set(_prefix + key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public void Save(string key, string value)
    {
        Root.Set(_prefix + key, value ?? string.Empty);
    }

    /// <summary>
    /// Whatever was saved under the key before is removed first, so keys the object no longer
    /// writes (such as a sword that left the list) do not linger.
    /// </summary>
    public void Save(string key, IArchivable value)
    {
        string prefix = _prefix + key + Separator;
        Root.RemoveStartingWith(prefix);
        value.Save(new Archive(Root, prefix));
    }

    #endregion

    #region Loading

    public int LoadInt(string key, int defaultValue)
    {
        string value = Root.Get(_prefix + key);
        return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
    }

    public float LoadFloat(string key, float defaultValue)
    {
        string value = Root.Get(_prefix + key);
        return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
    }

    public string LoadStr(string key, string defaultValue)
    {
        string value = Root.Get(_prefix + key);
        return value ?? defaultValue;
    }

    public void Load(string key, IArchivable target)
    {
        target.Load(new Archive(Root, _prefix + key + Separator));
    }

    #endregion

    #region Entries

    Archive Root
    {
        get
        {
            return _root ?? this;
        }
    }

    Dictionary<string, int> Index
    {
        get
        {
            if (_index == null)
            {
                _index = new Dictionary<string, int>(_keys.Count);
                for (int i = 0; i < _keys.Count; i++)
                {
                    _index[_keys[i]] = i;
                }
            }
            return _index;
        }
    }

    string Get(string fullKey)
    {
        int i;
        return Index.TryGetValue(fullKey, out i) ? _values[i] : null;
    }

    void Set(string fullKey, string value)
    {
        int i;
        if (Index.TryGetValue(fullKey, out i))
        {
            _values[i] = value;
        }
        else
        {
            Index[fullKey] = _keys.Count;
            _keys.Add(fullKey);
            _values.Add(value);
        }
    }

    void RemoveStartingWith(string prefix)
    {
        for (int i = _keys.Count - 1; i >= 0; i--)
        {
            if (_keys[i].StartsWith(prefix, StringComparison.Ordinal))
            {
                _keys.RemoveAt(i);
                _values.RemoveAt(i);
            }
        }
        // Positions after a removed entry have moved, so the index is built again on next use.
        _index = null;
    }

    #endregion
}
