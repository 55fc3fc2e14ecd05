// Stand-in for the SplineController package (SplineController, SplineInterpolator): the components
// that move an object along a spline of nodes. The project's own spline types (SplineNode and the
// enums) live in the program's assembly, which this one can't see; the project only finds these
// components and switches them off, so they keep their state.
using UnityEngine;

public class SplineInterpolator : MonoBehaviour
{
}

public class SplineController : MonoBehaviour
{
}
