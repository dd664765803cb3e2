/*
 * Editor preview that shows one of a list of SVG assets on this object's SVGImage. Ticking _next
 * in the inspector steps to the following asset.
 */
using SVGImporter;
using UnityEngine;

public class SwordCheck : MonoBehaviour
{

    [SerializeField]
    private int _index;
    [SerializeField]
    private bool _next;

    [SerializeField]
    private SVGImporter.SVGAsset[] _assets;

    void OnValidate()
    {
        if (_next)
        {
            // Wraps around. For example, with 3 assets index 2 steps to 0.
            _index = (int)Mathf.Repeat(_index + 1, _assets.Length);
            _next = false;
        }
        if (_assets.Length > _index)
        {
            SVGImage image = GetComponent<SVGImage>();
            image.vectorGraphics = _assets[_index];
        }
    }
}
