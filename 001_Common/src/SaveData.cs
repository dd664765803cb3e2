using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Saves and loads the game state. Every IArchivable component in the loaded scenes (the player
/// with the party, the sword and health collections, the trophies, the map data) is written into
/// one Archive under its type name, and the archive is kept as JSON in PlayerPrefs.
/// </summary>
public static class SaveData
{
    const string PrefsKey = "SaveData";

    /// <summary>
    /// Gives every archivable object its saved state. With nothing saved yet the objects keep the
    /// start state they were made with, which is how a new player begins.
    /// </summary>
    public static void Load()
    {
        string saveData = GetSaveData();
        if (string.IsNullOrEmpty(saveData))
        {
            return;
        }

        Archive archive = JsonUtility.FromJson<Archive>(saveData);
        foreach (IArchivable archivable in FindArchivables())
        {
            archive.Load(archivable.GetType().Name, archivable);
        }
    }

    /// <summary>
    /// Writes every archivable object over the stored save, so the saved state of an object that is
    /// not loaded right now is kept.
    /// </summary>
    public static void Save()
    {
        string saveData = GetSaveData();
        Archive archive = string.IsNullOrEmpty(saveData) ? new Archive() : JsonUtility.FromJson<Archive>(saveData);
        foreach (IArchivable archivable in FindArchivables())
        {
            archive.Save(archivable.GetType().Name, archivable);
        }

        PlayerPrefs.SetString(PrefsKey, JsonUtility.ToJson(archive));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The stored save as text (JSON), or an empty string when nothing is saved.
    /// </summary>
    public static string GetSaveData()
    {
        return PlayerPrefs.GetString(PrefsKey, string.Empty);
    }

    static IEnumerable<IArchivable> FindArchivables()
    {
        return Object.FindObjectsOfType<MonoBehaviour>().OfType<IArchivable>();
    }
}
