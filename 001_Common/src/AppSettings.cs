/*
 * Holds the app's version string as a ScriptableObject asset, set in the inspector and readable
 * only through Version.
 */
using UnityEngine;

public class AppSettings : ScriptableObject
{
    [SerializeField]
    private string _version;

    public string Version
    {
        get
        {
            return _version;
        }
    }
}
