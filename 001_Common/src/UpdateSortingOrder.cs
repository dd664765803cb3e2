using SVGImporter;
using UnityEngine;

public class UpdateSortingOrder : MonoBehaviour
{
    private const float _offsetY = 0.05f;
    /// <summary>
    /// A negative multiplier makes lower objects draw on top: y = -1.23 gives +123.
    /// </summary>
    private const float _sortingMultiplier = -100f;

    [SerializeField] private bool _useZ;
    [SerializeField] private int _sortingAddition;

    private Transform _transform;
    private SVGRenderer[] _characterRenderers;

    private int[] _baseSortingOrder;
    private float _previousY;

    /// <summary>
    /// Base orders are captured once, so renderers added later are not tracked.
    /// </summary>
    private void Start()
    {
        FindRenderers();
        // Applied once at the start, so an object that stays near height zero gets its orders too.
        UpdateRenderers();
    }

    private void Update()
    {
        CheckRenderers();
    }

    private void FindRenderers()
    {
        _transform = transform;
        _characterRenderers = _transform.GetComponentsInChildren<SVGRenderer>(true);

        // save sorting orders in array
        _baseSortingOrder = new int[_characterRenderers.Length];
        for (int i = 0; i < _characterRenderers.Length; i++)
        {
            _baseSortingOrder[i] = _characterRenderers[i].sortingOrder;
        }
    }

    private void CheckRenderers()
    {
        // position of object
        float position = _useZ ? _transform.position.z : _transform.position.y;

        // if our distance of location is larger than the offset
        // then update the sorting order
        if (Mathf.Abs(position - _previousY) > _offsetY)
        {
            _previousY = position;
            UpdateRenderers();
        }
    }

    private void UpdateRenderers()
    {
        int sortingOrder = Mathf.RoundToInt(_previousY * _sortingMultiplier);

        // loop trough all renderers to update it
        // round amount to whole value
        for (int i = 0; i < _characterRenderers.Length; i++)
        {
            // Adds the position offset to each renderer's own base order, so the child layering is
            // kept.
            _characterRenderers[i].sortingOrder = _baseSortingOrder[i] + sortingOrder + _sortingAddition;
        }
    }
}
