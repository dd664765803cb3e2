using System;
using UnityEngine;

/// <summary>
/// Inspector attribute for a string field that holds the Resources path of an asset of AssetType,
/// so the asset is loaded only when it is needed.
/// </summary>
public class AssetPathAttribute : PropertyAttribute
{
    public Type AssetType;

    public AssetPathAttribute(Type assetType)
    {
        AssetType = assetType;
    }
}
