/*
 * Copies the float _SortingOrder, floored, onto the sibling SVGRenderer's sortingOrder whenever
 * the two differ, in edit mode too.
 */
using SVGImporter;
using UnityEngine;

[ExecuteInEditMode]
public class SvgSortingAnimator : MonoBehaviour
{
	private SVGRenderer _svgRenderer;

    protected SVGRenderer svgRenderer
    {
        get
        {
            if (_svgRenderer == null)
            {
				_svgRenderer = GetComponent<SVGRenderer>();
            }
            return _svgRenderer;
        }
    }

    private void Awake()
    {
        // Seeding from the renderer keeps the first Update from overwriting its order with -1.
        _SortingOrder = svgRenderer.sortingOrder;
    }

    public float _SortingOrder = -1;

    void Update()
	{
        if (svgRenderer.sortingOrder != _SortingOrder)
        {
            svgRenderer.sortingOrder = Mathf.FloorToInt(_SortingOrder);
        }
    }
}
