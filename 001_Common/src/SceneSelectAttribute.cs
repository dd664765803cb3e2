using UnityEngine;

/// <summary>
/// Inspector attribute for a string field that names a scene of the build.
/// </summary>
public class SceneSelectAttribute : PropertyAttribute
{
}
