// Stand-in for the Oculus Spatializer (OSPAudioSource): the component that spatializes an
// AudioSource; there is no audio output here, so it only sits on its object.
using UnityEngine;

public class OSPAudioSource : MonoBehaviour
{
}
