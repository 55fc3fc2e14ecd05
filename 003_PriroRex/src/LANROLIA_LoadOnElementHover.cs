using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gaze-progress ring of the crosshair: it fills while the gaze rests on an element.
/// setPercent takes the loading value of the callers, 0 to 100.
/// </summary>
public class LANROLIA_LoadOnElementHover : MonoBehaviour
{
    public Image ring;
    public bool isEditor;

    public void setPercent(float percent)
    {
        ring.fillAmount = Mathf.Clamp01(percent / 100f);
    }
}
