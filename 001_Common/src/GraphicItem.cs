using UnityEngine;

/// <summary>
/// Attach this script to the things you want to sort 
/// in the sprite front to back order. Only y axis is taken into account. 
/// You should use an ortographical camera for this to work properly.
/// </summary>
[ExecuteInEditMode]
public class GraphicItem : MonoBehaviour
{
    /// <summary>
    /// Negative, so a higher y draws behind. For example, y = 1.5 gives order -150 and y = -0.25
    /// gives 25. Items less than 0.01 apart may share an order.
    /// </summary>
    const float _sortingMultiplier = -100f;

    private void Awake()
    {
        SVGImporter.SVGRenderer graphic = GetComponent<SVGImporter.SVGRenderer>();
        if (!graphic)
            return;
        // Renderers flagged overrideSorter keep their own order.
        if (graphic.overrideSorter)
            return;
        
        // Set once in Awake, so moving the object afterwards does not re-sort it.
        graphic.sortingOrder = Mathf.RoundToInt(transform.position.y * _sortingMultiplier);

        // Expects a MeshRenderer next to the SVGRenderer. Shadows and probes are turned off for
        // flat map art.
        MeshRenderer mr = GetComponent<MeshRenderer>();
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.useLightProbes = false;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        mr.receiveShadows = false;
    }
}
