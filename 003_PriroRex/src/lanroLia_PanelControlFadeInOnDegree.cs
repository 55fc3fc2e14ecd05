/*
 * While Active, LateUpdate reads the pitch and yaw of lanroLia_UserMovement.ForwardDirection. It
 * stores the yaw in ey on the first frame the pitch is strictly between 40 and 75 degrees, then
 * calls fadeIn or fadeOut on pc depending on how far the yaw drifts from ey. Turning Active off
 * calls pc.fadeOut. Each change of the flag also writes 0 or 15 once to
 * lanroLia_MenuGesture.YAmountIfVideoIsActive.
 */
using UnityEngine;

public class lanroLia_PanelControlFadeInOnDegree : MonoBehaviour {
    private bool isActive;
    public lanroLia_PanelControl pc;
    private lanroLia_UserMovement fc;
    private float ey;
    private bool calculateEy = true;
    private lanroLia_MenuGesture menuGesture;
    private bool doNotShowAgain;
    private bool sendActiveValueToMenuGesture;

    public bool activeOnStart;

    public bool Active {
        get {
            return isActive;
        }

        set {
            isActive = value;
            if (!isActive) {
                pc.fadeOut();
            }
        }
    }

    // Use this for initialization
    private void Start() {
        fc = FindObjectOfType<lanroLia_UserMovement>();
        menuGesture = FindObjectOfType<lanroLia_MenuGesture>();

        if (activeOnStart) {
            Active = true;
        }
    }

    private void LateUpdate() {
        if (Active) {
            // The flag starts false, so the first inactive frame writes 15; after that, each
            // switch of Active writes the other value once.
            if (sendActiveValueToMenuGesture) {
                //disable main menu
                menuGesture.YAmountIfVideoIsActive = 0;
                sendActiveValueToMenuGesture = false;
            }

            float ax = fc.ForwardDirection.rotation.eulerAngles.x;

            if (ax > 40 && ax < 75) {
                // ey is refreshed only after a fade-out, so a yaw stored while the panel never
                // opened stays in use.
                if (calculateEy) {
                    ey = fc.ForwardDirection.rotation.eulerAngles.y;
                    calculateEy = false;
                }

                float observingDirectionY = fc.ForwardDirection.rotation.eulerAngles.y;

                // && binds tighter than ||, so opening needs the yaw within 3° of ey while staying
                // open allows up to 45°. Example: with ey 100, yaw 120 keeps an open panel open
                // but never opens a closed one, while yaw 102 opens it.
                if (Mathf.Abs(Mathf.DeltaAngle(ey, observingDirectionY)) < 3 || (pc.IsFadedIn &&  ax > 40 && ax < 75)  &&  Mathf.Abs(Mathf.DeltaAngle(ey, observingDirectionY)) < 45) {
                    if (!pc.IsEnabled) {
                        pc.fadeIn();
                    }
                } else {
                    if (pc.IsEnabled) {
                        pc.fadeOut();
                        doNotShowAgain = true;
                        // Together with calculateEy, this makes the next in-range frame store a
                        // fresh yaw.
                        ey = 1000;
                        calculateEy = true;
                    }
                }
            } else {
                if (pc.IsEnabled) {
                    pc.fadeOut();
                    doNotShowAgain = false;
                    ey = 1000;
                    calculateEy = true;
                }
            }
        } else {
            if (!sendActiveValueToMenuGesture) {
                //enable main menus
                menuGesture.YAmountIfVideoIsActive = 15;
                sendActiveValueToMenuGesture = true;
            }
        }
    }
}
