/*
 * Keeps the player's sword inventory as a subset of a serialized catalog and persists it to an
 * archive by tag, with per-sword data. It syncs with a sword repository and the backend, and
 * serves per-element presentation info. Load rebuilds the inventory from saved tags. LoadApiSwords
 * then sends inventory swords missing from the repository to UnlockAtBackend, and adds catalog
 * swords the player controller reports unlocked. Adding an owned sword levels it up; adding a new
 * one appends it and propagates the highest level of its element.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Linq;
using Common.Content;
using Common.Download;
using Common.Repositories;
using GalnoRex;
using Common.User;
using RSG;
using Zenject;
using Sword = TelmeRix.Sword;

/// <summary>
/// Presentation record for one element type; every lookup below returns the first entry whose Type
/// matches.
/// </summary>
[Serializable]
public class TypeInfo
{
	public Element.Type Type;
	public string Tag;
	public SVGImporter.SVGAsset Icon;
	public SVGImporter.SVGAsset GameIcon;
	public SVGImporter.SVGAsset Background;
	public Color Color;
}

public class SwordCollection : MonoBehaviour, IArchivable
{
	public static SwordCollection Instance { get; private set; }

	void Awake()
	{
		// The first instance stays registered; any later one throws here.
		if (Instance != null)
			throw new Exception("Multiple instances of singleton SwordCollection.");
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Keeps data serialized under the old field name loading into this field.
	/// </summary>
	[FormerlySerializedAs("_inventoryswords")]
	[SerializeField] List<Sword> _inventorySwords;
	/// <summary>
	/// Catalog of every sword; Load fills the inventory with entries looked up here by tag.
	/// </summary>
	[SerializeField] List<Sword> _allSwords;

	[SerializeField] TypeInfo[] _typeInfo;

	/// <summary>
	/// These fields are filled by Zenject injection and stay null until it has happened, so
	/// LoadApiSwords and UnlockAtBackend depend on it.
	/// </summary>
	[Inject]
	private PlayerController _playerController;
	[Inject]
	private SwordRepository _swordRepository;
	[Inject]
	private BackendService _backendService;
	[Inject]
	private IInternetReachabilityChecker _internetReachabilityChecker;

	public void Load(Archive archive)
	{
		// Reads the layout Save writes: a count, then for each index a tag key and a data key.
		int totalSwords = archive.LoadInt("totalSwords", 0);
		// Replaces the list rather than appending, so loading discards the current inventory.
		_inventorySwords = new List<Sword>(totalSwords);
		for (int i = 0; i < totalSwords; i++)
		{
			var swordTag = archive.LoadStr(string.Format("inventorySwordName{0}", i), string.Empty);
			_inventorySwords.Add(GetSwordByTag(swordTag));
			archive.Load(string.Format("inventorySwordName{0}Data", i), _inventorySwords[i]);
		}
	}

	public void LoadApiSwords()
	{
		// Where is lazy, so repoSwords is re-filtered on every Any and FirstOrDefault below;
		// repository swords with empty slugs are excluded.
		var repoSwords = _swordRepository.GetAllSwords().Where(
			sword => !string.IsNullOrEmpty(sword.Slug));

		//Swords in inventory, that are not in the repo
		var swordsNotInRepo = _inventorySwords.Where(
			sword => !repoSwords.Any(apiSword => apiSword.Slug == sword.Slug));

		// An inventory sword counts as missing when no repository sword shares its slug.
		foreach (var sword in swordsNotInRepo)
		{
			UnlockAtBackend(sword);
		}

		// Catalog swords not yet owned are added with sendToAPI false, but only when the
		// repository has the slug and the player controller reports that id unlocked.
		foreach(var sword in _allSwords)
		{
			if (!_inventorySwords.Contains(sword))
			{
				var repoSword = repoSwords.FirstOrDefault(s => s.Slug.Equals(sword.Slug));
				if (repoSword != null
					&& _playerController.IsSwordUnlocked(repoSword.Id)) {
					AddSwordToInventory(sword, false);
				}
			}
		} 
	}

	public void Save(Archive archive)
	{
		// The count is written first so Load knows how many indexed key pairs to read.
		archive.Save("totalSwords", _inventorySwords.Count);
		for (int i = 0; i < _inventorySwords.Count; i++)
		{
			//save unique name
			archive.Save(string.Format("inventorySwordName{0}", i), _inventorySwords[i].Tag);
			// Data uses the same index as the tag so Load can pair them.
			archive.Save(string.Format("inventorySwordName{0}Data", i), _inventorySwords[i]);
		}
	}

	public Sword GetSword(int index) { return _inventorySwords[index]; }

	/// <summary>
	/// Returns a new array, so callers cannot reorder or resize the inventory through it.
	/// </summary>
	public Sword[] GetAllSwords() { return _inventorySwords.ToArray(); }

	public bool HasNewSword() { return _inventorySwords.Any(sword => sword.IsNewSword); }

	public List<Sword> GetAllSwordsList(bool onlyCollected = true)
	{
		// Always a copy: onlyCollected true copies the inventory, false copies the whole catalog.
		return new List<Sword>(onlyCollected ? _inventorySwords : _allSwords);
	}

	public bool ContainsSword(string swordTag)
	{
		return _inventorySwords.Any(sword => sword.Tag.Equals(swordTag));
	}

	public bool ContainsSword(Sword sword) { return _inventorySwords.Contains(sword); }

	public int IndexOfSword(Sword sword) { return _inventorySwords.IndexOf(sword); }

	public Sword GetSwordBySlug(string slug)
	{
		// A null or empty slug returns null without scanning, so catalog swords with empty slugs
		// are never found here.
		return string.IsNullOrEmpty(slug) ? null :
			_allSwords.FirstOrDefault(sword => sword.Slug == slug);
	}

	public Sword GetSwordByTag(string swordTag)
	{
		return _allSwords.FirstOrDefault(sword => sword.Tag == swordTag);
	}

	// Adds sword to inventory. If sword already in inventory,
	// it is raised a level.
	public void AddSwordToInventory(string swordTag) { AddSwordToInventory(GetSwordByTag(swordTag), true); }

	/// <summary>
	/// Example: fire swords at levels 2 and 5 are owned. Adding the level-2 sword again sets it to
	/// 5. Adding the level-5 sword again sets it to 6. A sword not yet owned is appended, the
	/// trophy count updated, optionally unlocked at the backend, given a propagated level and
	/// flagged as new.
	/// </summary>
	public void AddSwordToInventory(Sword sword, bool sendToAPI = true)
	{
		for (int i = 0; i < _inventorySwords.Count; i++)
		{
			if (_inventorySwords[i] == sword)
			{
				// Try to find a level to propogate. 
				var highestLevelSword = GetHeighestLevelOfType(sword.ElementType);
				// A duplicate jumps to the highest level owned in its element; if it is already
				// at that level it gains one level.
				if (highestLevelSword && highestLevelSword.Level > sword.Level)
				{
					_inventorySwords[i].ApplyLevel(highestLevelSword.Level);
				}
				else
					_inventorySwords[i].ApplyLevel(_inventorySwords[i].Level + 1);
				// Returning here skips the append, trophy, backend and new-flag steps for
				// duplicates.
				return;
			}
		}
		_inventorySwords.Add(sword);
		TrophyController.Instance.SetValue("SwordCount", _inventorySwords.Count);

		if (sendToAPI)
		{
			UnlockAtBackend(sword);
		}

		// Runs after the append, so the new sword is part of the scan; at level 0 it cannot win
		// the strict comparison.
		ApplyLevel(sword);

		sword.IsNewSword = true;
	}

	void ApplyLevel(Sword sword)
	{
		// Only level-0 swords change. Example: water swords at 3 and 1 are owned, so a new water
		// sword gets 3. With no owned water sword above 0 it stays at 0.
		if (sword.Level == 0)
		{
			// Try to find a level to propogate.
			int newLevel = 0;
			var highestLevelSword = GetHeighestLevelOfType(sword.ElementType);
			if (highestLevelSword)
				newLevel = highestLevelSword.Level;
			sword.ApplyLevel(newLevel);
		}
	}

	Sword GetHeighestLevelOfType(Element.Type elementType)
	{
		// Starting at 0 with a strict comparison means level-0 swords never qualify. It returns
		// null when none is above 0, and on ties it keeps the first one found.
		int level = 0;
		Sword foundSword = null;

		for (int i = 0; i < _inventorySwords.Count; i++)
		{
			if (_inventorySwords[i].ElementType == elementType && _inventorySwords[i].Level > level)
			{
				level = _inventorySwords[i].Level;
				foundSword = _inventorySwords[i];
			}
		}

		return foundSword;
	}

	void UnlockAtBackend(Sword sword)
	{
		// Asynchronous. When online, it unlocks only when the repository knows the slug and the
		// player controller does not already report the id unlocked. When offline, the modal's OK
		// repeats the whole check, so it keeps asking until reachable.
		_internetReachabilityChecker.CheckReachability().Done((isReachable) => {
			if (isReachable)
			{
				Common.Content.Sword repoSword = _swordRepository.GetSwordBySlug(sword.Slug);
				if (repoSword != null)
				{
					bool isDuplicate = _playerController.IsSwordUnlocked(repoSword.Id);
					if (!isDuplicate)
					{
						_backendService.SwordExternalUnlock(repoSword.Id).Done();
					}
				}
			}
			else
			{
				ModalWindow.ShowOk(Localizer.Localize("error_no_internet"), () =>
				{
					UnlockAtBackend(sword);
				});
			}
		});
	}

	public SVGImporter.SVGAsset GetIconOfType(Element.Type elementType)
	{
		// The icon, UI icon, background, colour and info lookups all scan _typeInfo linearly and
		// log an error when the type is absent.
		for (var i = 0; i < _typeInfo.Length; i++)
		{
			if (_typeInfo[i].Type == elementType)
				return _typeInfo[i].Icon;
		}
		Debug.LogErrorFormat("{0} was not available", elementType.ToString());
		return null;
	}

	public SVGImporter.SVGAsset GetUIIconOfType(Element.Type elementType)
	{
		for (var i = 0; i < _typeInfo.Length; i++)
		{
			if (_typeInfo[i].Type == elementType)
				return _typeInfo[i].GameIcon;
		}
		Debug.LogErrorFormat("{0} was not available", elementType.ToString());
		return null;
	}

	public SVGImporter.SVGAsset GetBackgroundOfType(Element.Type elementType)
	{
		for (var i = 0; i < _typeInfo.Length; i++)
		{
			if (_typeInfo[i].Type == elementType)
				return _typeInfo[i].Background;
		}
		Debug.LogErrorFormat("{0} was not available", elementType.ToString());
		return null;
	}

	public Color GetColorOfType(Element.Type elementType)
	{
		for(var i = 0; i < _typeInfo.Length; i++)
		{
			if (_typeInfo[i].Type == elementType)
				return _typeInfo[i].Color;
		}
		Debug.LogErrorFormat("{0} was not available", elementType.ToString());
		// Color is a struct, so the fallback is white instead of null.
		return Color.white;
	}

	public TypeInfo GetInfoOfType(Element.Type elementType)
	{
		for (var i = 0; i < _typeInfo.Length; i++)
		{
			if (_typeInfo[i].Type == elementType)
				return _typeInfo[i];
		}
		Debug.LogErrorFormat("{0} was not available", elementType.ToString());
		return null;
	}

	/// <summary>
	/// Only requests backend unlocks for these three catalog tags; the local inventory is
	/// unchanged.
	/// </summary>
	public void UnlockBaseSwords()
	{
		UnlockAtBackend(GetSwordByTag("bubble"));
		UnlockAtBackend(GetSwordByTag("dolphin"));
		UnlockAtBackend(GetSwordByTag("rocket"));
	}
}
