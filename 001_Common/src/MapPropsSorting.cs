/*
 * Sets child SVG renderers' sorting order from world depth and, in its first pass, turns off
 * shadows and probes on child mesh renderers. It also runs in the editor; in play mode it removes
 * itself after that pass.
 */
using UnityEngine;
using SVGImporter;

[ExecuteInEditMode]
public class MapPropsSorting : MonoBehaviour 
{
  [SerializeField] private bool _updateMeshRenders = true;

	// Use this for initialization
	void Start () 
	{
    UpdateRenderers();

    if(Application.isPlaying)
      Destroy(this);
	}

  private void UpdateRenderers()
  {
    var renderers = GetComponentsInChildren<SVGRenderer>();
    for(int i = 0; i < renderers.Length; i++)
    {
      // Renderers with their own sorter are left alone; z of -0.5 gives 50 and z of 2 gives -200,
      // so lower z sorts higher.
      if(!renderers[i].overrideSorter)
        renderers[i].sortingOrder = (int)(renderers[i].transform.position.z * -100);
    }

    if(_updateMeshRenders)
    {
      _updateMeshRenders = false;
      
      var meshRenderers = GetComponentsInChildren<MeshRenderer>();
      for(int i = 0; i < meshRenderers.Length; i++)
      {
        meshRenderers[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRenderers[i].receiveShadows = false;
        meshRenderers[i].useLightProbes = false;
        meshRenderers[i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
      }
    }
  }
}
