/*
 * Copies each UI vertex's position, shifted by a serialized offset, into its second UV channel, so
 * a material can read where the vertex sits through UV1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveVia.Temple.UI
{
    [RequireComponent(typeof(Graphic))]
    [AddComponentMenu("UI/Effects/Position Offset As UV1", 16)]
    public class PositionOffsetAsUV1 : BaseMeshEffect
    {
        [SerializeField]
        private Vector2 _offset;

        public override void ModifyMesh(VertexHelper vh)
        {
            var vertex = new UIVertex();

            for (var i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                // Example: position (100, 50) with offset (20, 10) gives uv1 (80, 40).
                vertex.uv1 = new Vector2(vertex.position.x - _offset.x, vertex.position.y - _offset.y);
                vh.SetUIVertex(vertex, i);
            }
        }
    }
}
