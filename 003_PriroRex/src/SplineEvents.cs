using UnityEngine;


/// <summary>
/// When node arrival event is receved this object will be passed to the graphics in order to let them know which node we are talking about.
/// </summary>
public delegate void OnNodeArrivalCallback(int idxArrival, SplineNode nodeArrival);


/// <summary>
/// When node leaving event is receved this object will be passed to the graphics in order to let them know which node we are talking about.
/// </summary>
public delegate void OnNodeLeavingCallback(int idxLeaving, SplineNode nodeLeaving);


/// <summary>
/// Invoked when the spline has arrived to the end of the path.
/// </summary>
public delegate void OnPathEndCallback();
