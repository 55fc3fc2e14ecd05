// Stand-in for the Google VR SDK (GvrHeadset): the component that reports the headset's features
// and events; no headset is present here.
using UnityEngine;

public class GvrHeadset : MonoBehaviour
{
}
