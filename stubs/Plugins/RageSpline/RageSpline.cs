// Stand-in for the RageSpline plug-in: a spline component keeping its points (local space); no mesh is drawn.
using System.Collections.Generic;
using UnityEngine;

public class RageSpline : MonoBehaviour
{
    readonly List<Vector3> points = new List<Vector3>();

    public void ClearPoints() { points.Clear(); }

    public void AddPointWorldSpace(int index, Vector3 position, Vector3 inCtrl, Vector3 outCtrl)
    {
        points.Insert(Mathf.Clamp(index, 0, points.Count), transform.InverseTransformPoint(position));
    }

    public int GetPointCount() { return points.Count; }
    public Vector3 GetPosition(int index) { return points[index]; }
    public void RefreshMesh() { } // no mesh here
}
