using UnityEngine;

/// <summary>
/// Inspector attribute for a string field that holds a web address.
/// </summary>
public class UrlFieldAttribute : PropertyAttribute
{
}
