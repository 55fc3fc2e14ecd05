// Stand-in for Camera Path Animator (CameraPath, CameraPathControlPoint, CameraPathAnimator): a path
// of control points in the path object's local space, and an animator that moves its animation
// object along the path at pathSpeed world units a second on the frame clock (straight segments
// between the points), stopping on the last point.
using System.Collections.Generic;
using UnityEngine;

public class CameraPathControlPoint
{
    public Vector3 localPosition;

    public CameraPathControlPoint(Vector3 localPosition) { this.localPosition = localPosition; }
}

public class CameraPath : MonoBehaviour
{
    /// <summary>The control points in order; the start fills them as the path's scene has them.</summary>
    public List<CameraPathControlPoint> points = new List<CameraPathControlPoint>();

    public int numberOfPoints { get { return points.Count; } }

    public CameraPathControlPoint AddPoint(Vector3 localPosition)
    {
        var p = new CameraPathControlPoint(localPosition);
        points.Add(p);
        return p;
    }

    public CameraPathControlPoint GetPoint(int index)
    {
        if (points.Count == 0) throw new System.IndexOutOfRangeException("The camera path has no points.");
        return points[Mathf.Clamp(index, 0, points.Count - 1)];
    }

    /// <summary>The index of the point at a percentage (0 to 1) of the path's points.</summary>
    public int GetPointNumber(float percentage)
    {
        if (points.Count == 0) return 0;
        return Mathf.RoundToInt(Mathf.Clamp01(percentage) * (points.Count - 1));
    }

    public Vector3 GetWorldPosition(int index) { return transform.TransformPoint(GetPoint(index).localPosition); }
}

[RequireComponent(typeof(CameraPath))]
public class CameraPathAnimator : MonoBehaviour
{
    public Transform animationObject;
    /// <summary>World units a second.</summary>
    public float pathSpeed = 10f;

    private bool playing;
    private float travelled;

    public void setAnimationObject(Transform obj) { animationObject = obj; }

    public void Play()
    {
        playing = true;
        Place();
    }

    public void Stop()
    {
        playing = false;
        travelled = 0f;
    }

    private void Update()
    {
        if (!playing) return;
        travelled += pathSpeed * Time.deltaTime;
        if (Place()) playing = false;
    }

    /// <summary>Puts the animation object at the travelled distance; true at the path's end.</summary>
    private bool Place()
    {
        CameraPath path = GetComponent<CameraPath>();
        if (path == null || path.numberOfPoints == 0) return true;
        float left = travelled;
        for (int i = 0; i + 1 < path.numberOfPoints; i++)
        {
            Vector3 a = path.GetWorldPosition(i), b = path.GetWorldPosition(i + 1);
            float length = Vector3.Distance(a, b);
            if (left < length)
            {
                if (animationObject != null) animationObject.position = Vector3.Lerp(a, b, length == 0f ? 1f : left / length);
                return false;
            }
            left -= length;
        }
        if (animationObject != null) animationObject.position = path.GetWorldPosition(path.numberOfPoints - 1);
        return true;
    }
}
