/*
 * Represents one cloud tour entry in the share list. initAttributes stores the tour info and the
 * saver and labels iOS compatibility; share and delete pass the tour's name to the saver. Hovering
 * shows the share, delete and compatibility controls, and leaving hides them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesForShareTour : lanroLia_iHoverableAttrbute
{
    lanroLia_EditorAttributeSaver eas;

    private lanroLia_ShareTour.CloudTourInfo cloudTourInfo;
    public GameObject buttonShareTour;
    public GameObject buttonDeleteTourParent;
    public Text iosCompatible;
    public GameObject iosCompatibleObject;

    /// <summary>
    /// Must run before shareTour or deleteTour, because both read the stored tour info and saver.
    /// </summary>
    public void initAttributes(lanroLia_EditorAttributeSaver eas, lanroLia_ShareTour.CloudTourInfo cloudTourInfo)
    {
        this.cloudTourInfo = cloudTourInfo;
        this.eas = eas;
        if (cloudTourInfo.IsIOSCompatible)
        {
            iosCompatible.text = "iOS";
        }
        else
        {
            iosCompatible.text = "Not iOS compatible";
        }
    }

    public void shareTour()
    {
        eas.shareSpecificTour(cloudTourInfo.Name);
    }

    public void deleteTour()
    {
        eas.deleteSpecificTour(cloudTourInfo.Name);
    }

    public override void onHoverEntry()
    {
        buttonShareTour.SetActive(true);
        iosCompatibleObject.SetActive(true);
        buttonDeleteTourParent.SetActive(true);
    }

    public override void onHoverLeave()
    {
        buttonShareTour.SetActive(false);
        buttonDeleteTourParent.SetActive(false);
        iosCompatibleObject.SetActive(false);
    }
}
