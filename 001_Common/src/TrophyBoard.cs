/*
 * Builds the trophy board in Start with one item per trophy from the controller. Completed
 * trophies use the filled prefab and the rest use the empty one. Item clicks come back through
 * OnTrophyClick to fill the shared info panel.
 */
using System;
using TelmeRix;
using UnityEngine;

public class TrophyBoard : MonoBehaviour
{
    [SerializeField]
    private TrophyBoardItem _itemPrefab;
    [SerializeField]
    private TrophyBoardItem _emptyItemPrefab;
    [SerializeField]
    private TrophyInfo _info;

    private Trophy[] _trophies;

    private void Start()
    {
        _trophies = TrophyController.Instance.Trophies;
        for (Int32 i = 0; i < _trophies.Length; ++i)
        {
            TrophyBoardItem item = Instantiate(_trophies[i].IsCompleted ? _itemPrefab : _emptyItemPrefab);
            // Passing false for worldPositionStays lets the item take on this transform's layout.
            item.transform.SetParent(transform, false);
            item.Initialize(_trophies[i], this);
        }
    }

    public void OnTrophyClick(Trophy trophy)
    {
        _info.SetInfo(trophy);
    }
}
