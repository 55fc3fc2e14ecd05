/*
 * Destroys its own GameObject in Awake when the flags don't fit the current state: spectator mode,
 * VR versus mono as reported by lanroLia_CameraManager, or a non-Android platform.
 */
using UnityEngine;

public class lanroLia_CameraModeDependent : MonoBehaviour
{

    public bool OnlyInVR;
    public bool OnlyInMono;

    public bool OnlyOnStandalone;
    public bool OnlyOnAndroid;
    public bool DestroyInSpectator;

    void Awake()
    {
        // The spectator check comes first. Past it, a lanroLia_CameraManager must exist in the scene
        // for FindObjectOfType.
        if (DestroyInSpectator && lanroLia_XML.spectatorMode) {
            Destroy(gameObject);
        }
        else if(FindObjectOfType<lanroLia_CameraManager>().isVRModeActiv() && OnlyInMono)
        {
            Destroy(gameObject);
        }
        else if (!FindObjectOfType<lanroLia_CameraManager>().isVRModeActiv() && OnlyInVR)
        {
            Destroy(gameObject);
        }

        // This check runs apart from the mode chain above, so it applies even when one of those
        // branches already matched.
        if (OnlyOnAndroid && Application.platform != RuntimePlatform.Android)
        {
         Destroy(gameObject);
        }
    }
}
