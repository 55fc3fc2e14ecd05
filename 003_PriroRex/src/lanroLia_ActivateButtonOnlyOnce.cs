/*
 * Disables its own Button after a click while VR mode is active, and turns it back on when
 * OnTriggerEnter runs, unless a tool-tip component on the same object reports helper mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ActivateButtonOnlyOnce : MonoBehaviour
{
    private lanroLia_CameraManager cameraManager;
    private lanroLia_ToolTippDependendButton toolTippDependendButton;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            disableButtonOncePressed();
        });

        toolTippDependendButton = GetComponent<lanroLia_ToolTippDependendButton>();
    }

    private void disableButtonOncePressed()
    {
        if (lanroLia_CameraManager.IsVRModeActiv)
        {
            GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Without the tool-tip component there is no helper-mode check, so the button is always
    /// re-enabled here.
    /// </summary>
    private void OnTriggerEnter()
    {
        if(toolTippDependendButton == null)
        {
            GetComponent<Button>().enabled = true;
        }
        else
        {
            if(!toolTippDependendButton.HelperModeActive)
            {
                GetComponent<Button>().enabled = true;
            }
        }
    }
}
