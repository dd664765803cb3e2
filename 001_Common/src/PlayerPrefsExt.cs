/*
 * Stores Vector3 and CubeIndex values in Unity PlayerPrefs as three components joined by '|', and
 * parses them back when read. Getters return the given default only when the key is absent; a
 * stored string that does not parse throws.
 */
using UnityEngine;
using System;


public class PlayerPrefsExt
{

    #region Setters
    public static void SetVector3(string key, Vector3 value)
    {
        PlayerPrefs.SetString(key, Vector3ToString(value));
    }
    public static void SetVector3(string key, float x, float y, float z)
    {
        SetVector3(key, new Vector3(x, y, z));
    }
    #endregion

    #region Getters
    /// <summary>
    /// A key holding fewer than three parts, or non-numeric text, throws while parsing instead of
    /// falling back to the default.
    /// </summary>
    public static Vector3 GetVector3(string key, Vector3 defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? StringToVector3(PlayerPrefs.GetString(key)) : defaultValue;
    }

    #endregion
    #region Setters for CubeIndex
    public static void SetCubeIndex(string key, CubeIndex value)
    {
        PlayerPrefs.SetString(key, CubeIndexToString(value));
    }
    public static void SetCubeIndex(string key, int x, int y, int z)
    {
        SetCubeIndex(key, new CubeIndex(x, y, z));
    }
    #endregion

    #region Getters for CubeIndex
    public static CubeIndex GetCubeIndex(string key, CubeIndex defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? StringToCubeIndex(PlayerPrefs.GetString(key)) : defaultValue;
    }
    #endregion

    #region convert CubeIndex to string
    /// <summary>
    /// The read side uses Convert.ToInt32, so each component must format as a whole number.
    /// </summary>
    static string CubeIndexToString(CubeIndex value)
    {
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }
    #endregion
    #region convert Vector3 to string
    /// <summary>
    /// This formatting and float.Parse in StringToVector3 both use the current culture, so a value
    /// reads back as written only under the same culture settings.
    /// </summary>
    static string Vector3ToString(Vector3 value)
    {
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }

    #endregion

    #region convert string to CubeIndex 
    static CubeIndex StringToCubeIndex(string value)
    {
        // Empty parts are kept, and Convert.ToInt32 rejects them. Parts beyond the third are
        // parsed but not used.
        string[] stringSplits = value.Split(new string[] { "|" }, StringSplitOptions.None);
        int[] splits = new int[stringSplits.Length];
        for (int i = 0; i < stringSplits.Length; i++)
        {
            splits[i] = Convert.ToInt32(stringSplits[i]);
        }
        return new CubeIndex(splits[0], splits[1], splits[2]);
    }
    #endregion
    #region convert string to Vector3 
    static Vector3 StringToVector3(string value)
    {
        // For example, "1.5|-2|0" splits into three parts and yields (1.5, -2, 0); the minus sign
        // does not interfere because only '|' separates.
        string[] stringSplits = value.Split(new string[] { "|" }, StringSplitOptions.None);
        float[] splits = new float[stringSplits.Length];
        for (int i = 0; i < stringSplits.Length; i++)
        {
            splits[i] = float.Parse(stringSplits[i]);
        }
        return new Vector3(splits[0], splits[1], splits[2]);

    }
    #endregion


}
