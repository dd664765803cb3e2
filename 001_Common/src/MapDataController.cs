/*
 * Holds world-map progress and persists it through an Archive. That progress is each kingdom's
 * unlocked town ids and tile-reveal flags, the last visited kingdom and town, the player's cube
 * and world positions, the story quest position and the encounter streak. InitializeDictionaries
 * builds the lookups once, keyed "<Kingdom>TownData" and "<Kingdom>RevealData", and the other
 * methods index them by those keys. Reveal and town arrays are saved as strings of digits, and
 * positions as "x|y|z" text. The encounter result is handed over once: SetEncounterResult stores
 * it, and GetEncounterResult returns it and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class MapDataController : MonoBehaviour, IArchivable
{
    public static MapDataController Instance { get; private set; }

    /// <summary>
    /// Per kingdom, an array with one 0/1 entry per map tile. LoadGrid sizes it on first use.
    /// </summary>
    private Dictionary<string, int[]> _kingdomTiles;
    /// <summary>
    /// Per kingdom, the ids of unlocked towns, in the order they were added.
    /// </summary>
    private Dictionary<string, int[]> _kingdomTowns;
    /// <summary>
    /// Lets InitializeDictionaries run once. Reset clears it to force a rebuild.
    /// </summary>
    private bool _hasInitializeDictionaries = false;

    private CubeIndex _lastVisitedTown;
    private Kingdom _lastVisitedKingdom;

    /// <summary>
    /// Read and cleared by GetEncounterResult, so it is reported only once.
    /// </summary>
    private EncounterResult _encounterResult;

    private string[] _townData;
    private string[] _tileData;

    private List<CubeIndex> _activeQuestTiles = new List<CubeIndex>(5);
    /// <summary>
    /// Goes through Instance, so it throws while no MapDataController has run Awake.
    /// </summary>
    public static List<CubeIndex> ActiveQuestTiles
    {
        get { return Instance._activeQuestTiles; }
        set { Instance._activeQuestTiles = value; }
    }

    public CubeIndex PlayerCubePosition { get; set; }
    public Vector3 PlayerWorldPosition { get; private set; }

    public CubeIndex LastVisitedTown
    {
        get { return _lastVisitedTown; }
        set { _lastVisitedTown = value; }
    }
    public Kingdom LastVisitedKingdom { get { return _lastVisitedKingdom; } }

    public Vector3 StoryQuestPosition { get; set; }

    private int _encounterStreak;

    private void Awake()
    {
        // Only the first instance is kept, but each instance still builds its own dictionaries.
        if (Instance == null)
            Instance = this;
        InitializeDictionaries();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Reset(bool prestige = true)
    {
        // The rebuild drops all town and reveal data. The Rhyboflaven town list restarts as the
        // single id 0. The encounter streak is left as it was.
        _hasInitializeDictionaries = false;
        InitializeDictionaries();
        _lastVisitedKingdom = Kingdom.Rhyboflaven;
        _lastVisitedTown = new CubeIndex(18, -1, -17);
        PlayerWorldPosition = Vector3.zero;
        PlayerCubePosition = new CubeIndex();
        StoryQuestPosition = new Vector3(17.1f, 0, 14.02961f);
        ActiveQuestTiles.Clear();
    }

    public void Load(Archive archive)
    {
        InitializeDictionaries();
        
        // A key missing from the archive loads as an empty string, which becomes an empty array.
        // That even replaces Rhyboflaven's default of town 0.
        for (int i = 0; i < _townData.Length; i++)
        {
            _kingdomTowns[_townData[i]] = StringToIntArray(archive.LoadStr(_townData[i], string.Empty));
        }
        for (int i = 0; i < _tileData.Length; i++)
        {
            _kingdomTiles[_tileData[i]] = StringToIntArray(archive.LoadStr(_tileData[i], string.Empty));
        }
        // Without a saved value this becomes the kingdom whose enum value is 0.
        _lastVisitedKingdom = (Kingdom) archive.LoadInt("_lastVisitedKingdom", 0);
        _lastVisitedTown = StringToCubeIndex(archive.LoadStr("LastVisitedTown", string.Empty));
        PlayerWorldPosition = StringToVector3(archive.LoadStr("PlayerWorldPosition", string.Empty));
        PlayerCubePosition = StringToCubeIndex(archive.LoadStr("PlayerCubePosition", string.Empty));
        StoryQuestPosition = StringToVector3(archive.LoadStr("StoryQuestPosition", string.Empty));
        _encounterStreak = archive.LoadInt("_encounterStreak", 0);
    }

    public void Save(Archive archive)
    {
        for (int i = 0; i < _townData.Length; i++)
        {
            // Expects every key to exist, which InitializeDictionaries in Awake guarantees.
            archive.Save(_townData[i], IntArrayToString(_kingdomTowns[_townData[i]]));
        }
        for (int i = 0; i < _tileData.Length; i++)
        {
            archive.Save(_tileData[i], IntArrayToString(_kingdomTiles[_tileData[i]]));
        }
        
        archive.Save("_lastVisitedKingdom", (int) _lastVisitedKingdom);
        archive.Save("LastVisitedTown", CubeIndexToString(LastVisitedTown));
        archive.Save("PlayerWorldPosition", Vector3ToString(PlayerWorldPosition));
        archive.Save("PlayerCubePosition", CubeIndexToString(PlayerCubePosition));
        archive.Save("StoryQuestPosition", Vector3ToString(StoryQuestPosition));
        archive.Save("_encounterStreak", _encounterStreak);
    }

    public void AddTown(Kingdom kingdom, int townId)
    {
        // Adding an id that is already present does nothing.
        if (HasTown(kingdom, townId))
            return;

        string key = string.Format("{0}TownData", kingdom.ToString());
        // Grows the array by one slot and copies it. For example, [0, 3] with town 7 becomes [0,
        // 3, 7]. A kingdom outside the five keys passes HasTown but throws here.
        int[] currentdata = _kingdomTowns[key];
        int[] newArray = new int[currentdata.Length + 1];
        for (int i = 0; i < currentdata.Length; i++)
            newArray[i] = currentdata[i];
        newArray[newArray.Length - 1] = townId;
        _kingdomTowns[key] = newArray;
    }
    
    public bool HasTown(Kingdom kingdom, int townId)
    {
        string key = string.Format("{0}TownData", kingdom.ToString());
        if (!_kingdomTowns.ContainsKey(key))
            return false;
        int[] towns = _kingdomTowns[key];
        return towns.Any(i => i == townId);
    }

    public bool HasKingdom(Kingdom kingdom)
    {
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // A kingdom counts as present only when its reveal array has more than 10 entries. Before
        // LoadGrid or Load fills it, the array is empty and this returns false.
        return _kingdomTiles[key].Length > 10;
    }

    public bool IsSamePosition(Kingdom kingdom, CubeIndex cubePosition)
    {
        return (kingdom == _lastVisitedKingdom) && 
               (PlayerCubePosition.Equals(cubePosition));
    }

    public void SetEncounterResult(EncounterResult result)
    {
        _encounterResult = result;
        // On failure, the player goes back to the last visited town and the party is revived. The
        // wave budget drops by 5 but not below the minimum: 12 becomes 7, or 8 if the minimum is
        // 8. The streak is then reset.
        if (result == EncounterResult.Fail)
        {
            PlayerCubePosition = LastVisitedTown;
            TelmeRix.Player.Instance.Party.Revive();
            TelmeRix.Player.Instance.Difficulty.WaveBudget = Mathf.Max(TelmeRix.Player.Instance.Difficulty.MinWaveBudget, TelmeRix.Player.Instance.Difficulty.WaveBudget - 5);
            ResetEncounterStreak();
        }
        else if (result == EncounterResult.Succes)
        {
            _encounterStreak++;
            TrophyController.Instance.SetValue("EncounterStreak", _encounterStreak);
        }
    }

    public void ResetEncounterStreak()
    {
        _encounterStreak = 0;
        TrophyController.Instance.SetValue("EncounterStreak", _encounterStreak);
    }
    
    public EncounterResult GetEncounterResult()
    {
        // Read and clear: a second call returns None until a new result is set.
        EncounterResult state = _encounterResult;
        _encounterResult = EncounterResult.None;
        return state;
    }

    public void RevealTile(Kingdom kingdom, int childIndex)
    {
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // childIndex must lie inside the array LoadGrid created, or this throws.
        _kingdomTiles[key][childIndex] = 1;
    }

    public int[] LoadGrid(Kingdom kingdom, int defaultValue)
    {
        InitializeDictionaries();
        string key = string.Format("{0}RevealData", kingdom.ToString());
        // The returned array is the stored one itself. Any writes a caller makes change the saved
        // data.
        if (_kingdomTiles[key].Length < 1) // nothing saved yet, so not initialized
        {
            _kingdomTiles[key] = new int[defaultValue];
            for (int i = 0; i < _kingdomTiles[key].Length; i++)
                _kingdomTiles[key][i] = 0;
        }
        return _kingdomTiles[key];
    }

    public void SetPlayerPosition(Kingdom kingdom, CubeIndex cubeIndex, Vector3 worldPosition)
    {
        _lastVisitedKingdom = kingdom;
        PlayerCubePosition = cubeIndex;
        PlayerWorldPosition = worldPosition;
    }

    private void InitializeDictionaries()
    {
        if (_hasInitializeDictionaries)
            return;
        _hasInitializeDictionaries = true;
        
        _townData = new[]
        {
            string.Format("{0}TownData", Kingdom.Rhyboflaven.ToString()),
            string.Format("{0}TownData", Kingdom.KeelhaulCove.ToString()),
            string.Format("{0}TownData", Kingdom.BarrenFaceland.ToString()),
            string.Format("{0}TownData", Kingdom.DinosaurKingdom.ToString()),
            string.Format("{0}TownData", Kingdom.Transylbria.ToString()),
        };
        _kingdomTowns = new Dictionary<string, int[]>(_townData.Length);
        for (int i = 0; i < _townData.Length; i++)
        {
            // Rhyboflaven starts with town id 0 unlocked. The other kingdoms start with no towns.
            _kingdomTowns.Add(_townData[i], i == 0 ? new int[1] : new int[0]);
        }
        
        _tileData = new[]
        {
            string.Format("{0}RevealData", Kingdom.Rhyboflaven.ToString()),
            string.Format("{0}RevealData", Kingdom.KeelhaulCove.ToString()),
            string.Format("{0}RevealData", Kingdom.BarrenFaceland.ToString()),
            string.Format("{0}RevealData", Kingdom.DinosaurKingdom.ToString()),
            string.Format("{0}RevealData", Kingdom.Transylbria.ToString()),
        };
        _kingdomTiles = new Dictionary<string, int[]>(_tileData.Length);
        for (int i = 0; i < _tileData.Length; i++)
        {
            _kingdomTiles.Add(_tileData[i], new int[0]);
        }
    }

    private int[] StringToIntArray(string value)
    {
        int[] array = new int[value.Length];
        for (int i = 0; i < array.Length; i++)
        {
            // Each character minus '0' (48) gives one entry, so "0110" becomes [0, 1, 1, 0].
            // Values only round-trip if they are single digits: a saved 12 reloads as [1, 2].
            array[i] = value[i] - 48;
        }
        return array;
    }

    private string IntArrayToString(int[] array)
    {
        StringBuilder builder = new StringBuilder(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            builder.Append(array[i]);
        }
        return builder.ToString();
    }

    private string CubeIndexToString(CubeIndex value)
    {
        // Written as "x|y|z", which StringToCubeIndex splits back apart.
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }

    private CubeIndex StringToCubeIndex(string value)
    {
        // Empty text gives a default CubeIndex. Text with fewer than three parts, or with
        // non-integer parts, throws.
        if (string.IsNullOrEmpty(value))
            return new CubeIndex();
        string[] values = value.Split(new string[] { "|" }, StringSplitOptions.None);
        int[] intValues = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            intValues[i] = Int32.Parse(values[i]);
        }
        return new CubeIndex(intValues[0], intValues[1], intValues[2]);
    }

    private string Vector3ToString(Vector3 value)
    {
        // float.Parse reads this back using the same current culture that string.Format used to
        // write it.
        return string.Format("{0}|{1}|{2}", value.x, value.y, value.z);
    }

    private Vector3 StringToVector3(string value)
    {
        if (string.IsNullOrEmpty(value))
            return Vector3.zero;
        string[] values = value.Split(new string[] { "|" }, StringSplitOptions.None);
        float[] floatValues = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            floatValues[i] = float.Parse(values[i]);
        }
        return new Vector3(floatValues[0], floatValues[1], floatValues[2]);
    }
}
