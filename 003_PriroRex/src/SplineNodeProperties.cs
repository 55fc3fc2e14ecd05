using UnityEngine;

/// <summary>
/// Holds a break time and a name for one spline node object.
/// </summary>
public class SplineNodeProperties : MonoBehaviour
{

    public float BreakTime;
    public string Name;
}
