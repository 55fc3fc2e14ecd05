// Stand-in for iTween: its path functions. A path runs through its nodes as a Catmull-Rom spline,
// with a control point mirrored beyond each end (and closing on itself when the first and last
// node meet); a percentage 0 to 1 is spread evenly over the segments. DrawPath is a gizmo and draws
// nothing here.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private static Vector3[] Positions(Transform[] path)
    {
        var v = new Vector3[path.Length];
        for (int i = 0; i < path.Length; i++) v[i] = path[i].position;
        return v;
    }

    private static Vector3[] ControlPoints(Vector3[] path)
    {
        var pts = new Vector3[path.Length + 2];
        System.Array.Copy(path, 0, pts, 1, path.Length);
        pts[0] = pts[1] + (pts[1] - pts[2]);
        pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
        if (pts[1] == pts[pts.Length - 2])
        {
            // A closed path continues through its neighbours on the other side.
            pts[0] = pts[pts.Length - 3];
            pts[pts.Length - 1] = pts[2];
        }
        return pts;
    }

    private static Vector3 Interp(Vector3[] pts, float t)
    {
        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;
        Vector3 a = pts[currPt], b = pts[currPt + 1], c = pts[currPt + 2], d = pts[currPt + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    private static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1) return path[0];
        return Interp(ControlPoints(path), Mathf.Clamp01(percent));
    }

    public static Vector3 PointOnPath(Transform[] path, float percent) { return PointOnPath(Positions(path), percent); }

    public static void PutOnPath(GameObject target, Transform[] path, float percent) { target.transform.position = PointOnPath(Positions(path), percent); }

    public static void DrawPath(Transform[] path) { }
}
