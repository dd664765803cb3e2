/*
 * Defines two inspector property attributes. One carries a sound-file filter made of a substring
 * and a maximum duration. The other carries a streaming-assets identifier together with an object
 * slot.
 */
using System;
using UnityEngine;

public class SoundFileAttribute : PropertyAttribute
{
    public string Containing = string.Empty;
    public float MaxDuration;

    public SoundFileAttribute(float maxDuration)
    {
        MaxDuration = maxDuration;
    }
    public SoundFileAttribute()
    {
        MaxDuration = 0;
        Containing = string.Empty;
    }
    /// <summary>
    /// MaxDuration keeps its default of 0 here, so only the substring filter is set.
    /// </summary>
    public SoundFileAttribute(string contains)
    {
        Containing = contains;
    }
}

public class StreamingAssetsPathAttribute : PropertyAttribute
{
    public string Identifier;
    public UnityEngine.Object AssetObject;
    public StreamingAssetsPathAttribute(string identifier)
    {
        Identifier = identifier;
        AssetObject = new UnityEngine.Object();
    }
}
