/*
 * Applies the sorting layer and order chosen in the Inspector to the attached Renderer, once, at
 * Start.
 */
using UnityEngine;
using UnityToolbag;

[RequireComponent(typeof(Renderer))]
public class SortingOrderSetter : MonoBehaviour
{
    [SortingLayer]
    [SerializeField] private int _sortingLayer;
    [SerializeField] private int _sortingOrder;

    void Start()
    {
        Renderer sprite = GetComponent<Renderer>();
        sprite.sortingLayerID = _sortingLayer;
        sprite.sortingOrder = _sortingOrder;
    }
}
