// Stand-in for the Standard Assets image effects (UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion):
// the camera's ambient occlusion effect; nothing is rendered here, so it only keeps its settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
    }
}
