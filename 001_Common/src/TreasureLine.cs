/*
 * Draws a smooth dashed path with a LineRenderer. The input points are padded at both ends and
 * then sampled as Catmull-Rom segments. The summed sample length is turned into dash frequency and
 * gap values for the line's material. Only the newest instance is kept; each later Awake destroys
 * the previous instance's GameObject. The static DrawLine needs one instance to exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureLine : MonoBehaviour
{
    private static TreasureLine instance;
    [SerializeField] private LineRenderer _lineRenderer;
    [SerializeField] private float _segmentLength;
    [SerializeField] private float _percentageGap;
    private float _length;
    [SerializeField] private float _distanceBetweenCurvePoints = 0.01f;

    [SerializeField] private Color _color = Color.white;

    private void Awake()
    {
        if (instance != null)
            Destroy(instance.gameObject);
        instance = this;
    }

    public static void DrawLine(List<Vector3> path)
    {
        instance.Draw(path);
    }

    private void Draw(List<Vector3> path)
    {
        List<Vector3> paddedPath = new List<Vector3>();
        // Repeating the first and last points gives the end segments the control points they need,
        // so the curve reaches both ends: [A, B, C] becomes [A, A, B, C, C]. An empty path throws
        // here.
        paddedPath.Add(path[0]);
        paddedPath.AddRange(path);
        paddedPath.Add(path[path.Count - 1]);

        List<Vector3> line = GetSpline(paddedPath);
        _lineRenderer.SetVertexCount(line.Count);
        _length = 0;
        for (int i = 0; i < line.Count; i++)
        {
            if (i > 0)
                _length += Vector3.Distance(line[i], line[i - 1]);

            _lineRenderer.SetPosition(i, line[i]);
        }

        // With a length of 10 and a segment length of 0.5 there are 20 dashes. A 30 percent gap
        // then gives a gap size of (100 - 30) / 20 = 3.5.
        float amount = _length / _segmentLength;
        float gapSize = (100 - _percentageGap) / amount;
        _lineRenderer.material.SetFloat("_Frequency", amount);
        _lineRenderer.material.SetFloat("_GapSize", gapSize);
        _lineRenderer.material.SetColor("_Color", _color);
    }

    private List<Vector3> GetSpline(List<Vector3> path)
    {
        List<Vector3> results = new List<Vector3>();
        for (int i = 0; i < path.Count; i++)
        {
            // Skips the first index and the last two, so pos - 1 and pos + 2 stay in range. For
            // [A, A, B, C, C], indexes 1 and 2 give the segments A→B and B→C.
            if (i == 0 || i == path.Count - 2 || i == path.Count - 1)
                continue;

            results.AddRange(GetCatmullRomSpline(i, path));
        }
        return results;
    }

    private List<Vector3> GetCatmullRomSpline(int pos, List<Vector3> path)
    {
        Vector3 p0 = path[ClampListPos(pos - 1, path)];
        Vector3 p1 = path[pos];
        Vector3 p2 = path[ClampListPos(pos + 1, path)];
        Vector3 p3 = path[ClampListPos(pos + 2, path)];

        List<Vector3> results = new List<Vector3>();

        // At a step of 0.01 each segment gives about 99 samples. The t = 0 sample is dropped, so
        // joins between segments are not duplicated.
        for (float t = 0; t < 1; t += _distanceBetweenCurvePoints)
        {
            Vector3 newPos = ReturnCatmullRom(t, p0, p1, p2, p3);
            if (t == 0)
                continue;
            // Every sample is flattened to the same small height.
            newPos.y = 0.01f;
            results.Add(newPos);
        }
        return results;

    }

    private int ClampListPos(int pos, List<Vector3> path)
    {
        // Wraps out-of-range indexes. The positions GetSpline passes stay in range, so no wrapping
        // happens for them.
        if (pos < 0)
            pos = path.Count - 1;

        if (pos > path.Count)
            pos = 1;
        else if (pos > path.Count - 1)
            pos = 0;

        return pos;
    }

    private Vector3 ReturnCatmullRom(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // Cubic Catmull-Rom form: t = 0 gives p1 and t = 1 gives p2, with p0 and p3 shaping the
        // tangents.
        Vector3 a = 0.5f * (2f * p1);
        Vector3 b = 0.5f * (p2 - p0);
        Vector3 c = 0.5f * (2f * p0 - 5f * p1 + 4f * p2 - p3);
        Vector3 d = 0.5f * (-p0 + 3f * p1 - 3f * p2 + p3);

        return a + b * t + c * t * t + d * t * t * t;
    }
}
