// Stand-in for the Oculus Integration (OVRManager, OVRDisplay): the rig's manager with no headset
// present. Its Awake makes the display, as the rig's does; the headset is never present. Its proximity
// sensor is the start's: taking the headset off and putting it on raise HMDUnmounted and HMDMounted.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public static OVRManager instance { get; private set; }
    /// <summary>The display of the rig; null until an OVRManager has woken.</summary>
    public static OVRDisplay display { get; private set; }
    public static bool isHmdPresent { get { return false; } }

    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    public bool usePositionTracking = true;

    /// <summary>The headset's proximity sensor, fed by the start: off raises HMDUnmounted, on HMDMounted.</summary>
    public static void SetMounted(bool mounted)
    {
        Action handler = mounted ? HMDMounted : HMDUnmounted;
        if (handler != null) handler();
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            enabled = false;
            return;
        }
        instance = this;
        if (display == null) display = new OVRDisplay();
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
    }
}

/// <summary>The headset's display; with no headset the sensors read zero.</summary>
public class OVRDisplay
{
    public Vector3 acceleration { get { return Vector3.zero; } }
    public Vector3 angularVelocity { get { return Vector3.zero; } }
    public float displayFrequency { get; set; } = 60f;

    public void RecenterPose() { }
}
