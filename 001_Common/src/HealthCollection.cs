/*
 * Singleton component holding a serialized list of health items. It can return the items with a
 * positive CarryAmount and persists each item under "healthItem" plus its list index. Keys are
 * positional, so Load only pairs data correctly when the list has the same order and length as
 * when Save ran. A second instance throws in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HealthCollection : MonoBehaviour, IArchivable
{
	public static HealthCollection Instance { get; private set; }

	void Awake()
	{
		if (Instance != null)
			throw new Exception("Multiple instances of singleton HealthCollection.");
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	[SerializeField] List<HealthItem> _allItems;

	public List<HealthItem> GetAllItems() { return _allItems; }

	public List<HealthItem> GetAllFilledItems() {
		List<HealthItem> filledItems = new List<HealthItem>();
		for (int i = 0; i < _allItems.Count; ++i) {
			// Zero or negative CarryAmount counts as empty; the result is a new list, so callers
			// can change it freely.
			if (_allItems [i].CarryAmount > 0)
				filledItems.Add (_allItems[i]);
		}

		return filledItems;
	}

	public HealthItem GetItemAt(int index) { return _allItems[index]; }

	public void Load(Archive archive) {
		for (int i = 0; i < _allItems.Count; i++) {
			archive.Load ("healthItem"+i, _allItems[i]);
		}
	}

	public void Save(Archive archive) {
		for (int i = 0; i < _allItems.Count; i++) {
			archive.Save ("healthItem"+i, _allItems [i]);
		}
	}
}
