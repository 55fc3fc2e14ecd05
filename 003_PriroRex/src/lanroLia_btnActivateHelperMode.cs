/*
 * Toggles the crosshair into help mode and back, remembering the mode it replaced, and swaps its
 * own sprite when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_btnActivateHelperMode : MonoBehaviour
{
    private lanroLia_Crosshair crosshair;

    public Sprite activeToolTippMode;
    public Sprite deactiveToolTippMode;

    private Image image;
    private lanroLia_Crosshair.crosshairType lastType;

    private void Awake()
    {
        crosshair = FindObjectOfType<lanroLia_Crosshair>();
    }

    public void toggleHelperMode()
    {
        // Leaving help restores lastType, which holds the enum's default value until the first
        // switch into help.
        if (crosshair.currentCrosshairType == lanroLia_Crosshair.crosshairType.help)
        {
            crosshair.switchCrosshairMode(lastType);
        }
        else
        {
            // The current mode is saved before switching, so the next toggle can return to it.
            lastType = crosshair.currentCrosshairType;
            crosshair.switchCrosshairMode(lanroLia_Crosshair.crosshairType.help);
            lanroLia_Notification.Info("Move over buttons to get a quick help.");
        }
    }

    public void changeButtonOfToogle(bool active)
    {
        // The Image is not cached anywhere else, so it is fetched again on each call.
        image = GetComponent<Image>();
        if (active)
        {
            image.sprite = activeToolTippMode;
        }
        else
        {
            image.sprite = deactiveToolTippMode;
        }
    }

    private void testWorkAround()
    { }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
