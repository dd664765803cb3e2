using UnityEngine;

/// <summary>
/// A hexagonal tile on the X/Z plane. Builds the hexagon mesh that Grid gives the tiles it creates
/// with a mesh.
/// </summary>
public class Tile : MonoBehaviour
{
    /// <summary>
    /// Fills mesh with a hexagon of the given corner radius around the origin: the centre and six
    /// corners, fanned into six triangles that face up (+y). Flat hexagons have a corner on the +x
    /// axis, pointy ones on the +z axis, matching the tile positions Grid computes. A null mesh is
    /// created; an existing one is cleared and refilled.
    /// </summary>
    public static void GetHexMesh(float radius, HexOrientation orientation, ref Mesh mesh)
    {
        if (mesh == null)
        {
            mesh = new Mesh();
        }

        mesh.Clear();

        Vector3[] vertices = new Vector3[7];
        Vector2[] uv = new Vector2[7];
        int[] triangles = new int[6 * 3];

        vertices[0] = Vector3.zero;
        uv[0] = new Vector2(0.5f, 0.5f);

        for (int i = 0; i < 6; i++)
        {
            vertices[i + 1] = Corner(radius, i, orientation);
            uv[i + 1] = new Vector2(0.5f + vertices[i + 1].x / (2f * radius), 0.5f + vertices[i + 1].z / (2f * radius));

            // Corners run counter-clockwise seen from above, so centre, next, current is clockwise
            // there, which Unity renders as the front face.
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = (i + 1) % 6 + 1;
            triangles[i * 3 + 2] = i + 1;
        }

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
    }

    /// <summary>
    /// Corner 0..5 of a hexagon around the origin; flat hexagons start at 0 degrees, pointy ones at
    /// 30 degrees, each next corner 60 degrees further.
    /// </summary>
    private static Vector3 Corner(float radius, int corner, HexOrientation orientation)
    {
        float angle = 60f * corner;
        if (orientation == HexOrientation.Pointy)
        {
            angle += 30f;
        }

        angle *= Mathf.Deg2Rad;
        return new Vector3(radius * Mathf.Cos(angle), 0f, radius * Mathf.Sin(angle));
    }
}
