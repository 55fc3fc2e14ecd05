using UnityEngine;

///
/// A single point on the spline
///
public class SplineNode
{
	internal string Name;						// name of the node
	internal Vector3 Point;						// location of the node
    internal Quaternion Rot;                    // orientation of the node
	internal float ArrivalTime;					// the time at which the argument arrives at this node
	internal float BreakTime;					// the time the arguemt waits at this node
	internal Vector2 EaseIO;					// the easing in/out on the node
	
	/// <param name="n">Node Name</param>
	/// <param name="p">Node Position</param>
	/// <param name="q">Node Orientation</param>
	/// <param name="tArrival">Arrival Time</param>
	/// <param name="tBreak">Break Time</param>
	/// <param name="io">Ease In/Out</param>
	internal   SplineNode( string n, Vector3 p, Quaternion q, float tArrival, float tBreak, Vector2 io )
	{
		Name = n;
		Point = p;
        Rot = q;
        ArrivalTime = tArrival;
		BreakTime = tBreak;
		EaseIO = io;
	}

	/// <summary>
	/// Every field is a value type or an immutable string, so the copy shares no mutable state with
	/// o.
	/// </summary>
	internal   SplineNode( SplineNode o )
	{
		Name = o.Name;
		Point = o.Point;
        Rot = o.Rot;
        ArrivalTime = o.ArrivalTime;
        BreakTime = o.BreakTime;
        EaseIO = o.EaseIO;
	}
	
	/// <summary>
	/// ArrivalTime and EaseIO keep their zero defaults here.
	/// </summary>
	internal   SplineNode( string n, Transform t, float tBreak)
	{
		Name = n;
		Point = t.position;
        Rot = t.rotation;
        BreakTime = tBreak;
	}
	
	/// Used to calculate the argument's depart time
	public float GetLeaveTime()
	{
		// Arriving at 2.0 with a 0.5 break gives a leave time of 2.5.
		return ArrivalTime + BreakTime;
	}
}
