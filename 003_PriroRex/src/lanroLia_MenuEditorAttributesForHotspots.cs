/*
 * Drives one hotspot row in the menu editor. It holds the hotspot's attribute record, cycles its
 * link, visibility and tour flags on button presses, and forwards each change to the editor
 * attribute saver. initAttributes must run first, because it supplies the saver and the record
 * that every other method reads. The private setters update the stored record, swap the matching
 * icon and write to the saver, so toggles and initialisation share one path. The hover handlers
 * only fade, brighten, reveal or hide controls and make no saver calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesForHotspots : lanroLia_iHoverableAttrbute
{
    /// <summary>
    /// Saver that receives every attribute change. It is only assigned in initAttributes, so the
    /// toggles must not run before that.
    /// </summary>
    lanroLia_EditorAttributeSaver eas;

    /// <summary>
    /// Components faded together on hover: alpha 1 on entry and 0.66 on leave.
    /// </summary>
    public lanroLia_ColorChanger[] allHoverDependednColorComponents;

    public lanroLia_ImageChanger hotSpotLinkImageChanger;

    public lanroLia_ImageChanger visibilityImageChanger;

    public lanroLia_ImageChanger isTourHSImageChanger;

    private lanroLia_HotspotsAttrbutesStruct hotAtt;

    public GameObject allAttributes;

    public GameObject visibleParent;

    public GameObject tourParent;

    public Sprite sameNameImage;

    public Sprite differentNameImage;

    public GameObject changeNameParent;

    /// <summary>
    /// True when the hotspot's name matches its target location's name. It decides whether the
    /// rename control is hidden again when the pointer leaves; rows that are not linked keep the
    /// default true.
    /// </summary>
    public bool sameName = true;

    private string locationName;

    /// <summary>
    /// Set only in initAttributes, from the link type at that moment. On hover entry it decides
    /// whether the rename control is revealed.
    /// </summary>
    private bool isActive;

    public Image changeNameImage;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Cycles the link type between 0 and 1, where 1 wraps to 0. Unlinking also resets visibility
    /// to 0 and clears the tour flag; linking sets visibility to 1.
    /// </summary>
    public void toggleHotspotLink()
    {
        Debug.Log("Activated Toogle");
        int next = hotAtt.hotSpotsLinkType;
        next += 1;
        if (next > 1)
        {
            next = 0;
        }
        // setHotspotLinks first sends the visibility still stored in the record to the saver. The
        // setVisibilityType call below then sends the new value, so the saver receives both, in
        // that order.
        setHotspotLinks(next);
        if (next == 0)
        {
            setVisibilityType(0);
            setIsTourHS(false);
        }
        else if (next == 1)
        {
            setVisibilityType(1);
        }
    }

    /// <summary>
    /// Shows the visibility and tour controls only for a nonzero link type, then records the type
    /// and shows its icon. It then has the saver create or delete the connection from the current
    /// location to selfID, and resends the stored visibility.
    /// </summary>
    private void setHotspotLinks(int id)
    {
        if (id == 0)
        {
            visibleParent.SetActive(false);
            tourParent.SetActive(false);
        }
        else
        {
            visibleParent.SetActive(true);
            tourParent.SetActive(true);
        }
        hotAtt.hotSpotsLinkType = id;
        hotSpotLinkImageChanger.turnOnImage(hotAtt.hotSpotsLinkType);
        eas.createOrDeleteHotspotConnection(hotAtt.selfID, hotAtt.currentLocID, id);
        eas.setVisibilityTypeOfPossibleHotsspots(hotAtt.selfID, hotAtt.currentLocID, hotAtt.visibilityType);
    }

    public string currentHotspotName()
    {
        return hotAtt.hotSpotName;
    }

    /// <summary>
    /// Cycles visibility through 0, 1 and 2 and back; for example 2 becomes 3, which exceeds 2 and
    /// wraps to 0.
    /// </summary>
    public void toggleVisiblityType()
    {
        int next = hotAtt.visibilityType;
        next += 1;
        if (next > 2)
        {
            next = 0;
        }
        
        setVisibilityType(next);
    }

    /// <summary>
    /// Passes the name straight to the saver. sameName and the rename icon are not recomputed, so
    /// they keep their values from initAttributes.
    /// </summary>
    public void changeHotspotName(string name)
    {
        eas.changeHotspotName(hotAtt.currentLocID, hotAtt.selfID, name);
    }

    private void setVisibilityType(int id)
    {
        hotAtt.visibilityType = id;
        visibilityImageChanger.turnOnImage(hotAtt.visibilityType);
        eas.setVisibilityTypeOfPossibleHotsspots(hotAtt.selfID, hotAtt.currentLocID, hotAtt.visibilityType);
    }

    private void setIsTourHS(bool active)
    {
        hotAtt.isTourButton = active;
        isTourHSImageChanger.turnOnImage(hotAtt.isTourButton);
        eas.setIsTourButton(hotAtt.currentLocID, hotAtt.selfID, active);
    }

    public void toogleIsTourHS()
    {
        bool active = hotAtt.isTourButton;
        setIsTourHS(!active);
    }

    /// <summary>
    /// True when the link type, visibility or tour flag differs from 0 or false. When true, the
    /// attribute block stays shown even without hover.
    /// </summary>
    private bool isAtLeastOneObjectActive()
    {
        bool result = false;
        if (hotAtt.hotSpotsLinkType != 0)
        {
            result = true;
        }
        if (hotAtt.visibilityType != 0)
        {
            result = true;
        }
        if (hotAtt.isTourButton)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Stores the saver and the record, then replays each stored value through its setter so the
    /// icons match, which also writes each value back to the saver. The parameter shadows the
    /// field, so the checks below read the values that were passed in.
    /// </summary>
    public void initAttributes(lanroLia_HotspotsAttrbutesStruct hotAtt, lanroLia_EditorAttributeSaver eas)
    {
        this.eas = eas;
        this.hotAtt = hotAtt;
        setHotspotLinks(hotAtt.hotSpotsLinkType);
        setVisibilityType(hotAtt.visibilityType);
        setIsTourHS(hotAtt.isTourButton);

        if (hotAtt.hotSpotsLinkType != 0)
        {
            // For a linked hotspot whose name differs from the target location's name, the rename
            // control stays shown with the different-name icon; otherwise it is hidden until
            // hover.
            if (hotAtt.hotSpotName != hotAtt.locationNameOfSelfID)
            {
                sameName = false;
                changeNameParent.SetActive(true);
                changeNameImage.sprite = differentNameImage;
            }
            else
            {
                sameName = true;
                changeNameParent.SetActive(false);
                changeNameImage.sprite = sameNameImage;
            }
            isActive = true;
        }
        else
        {
            changeNameParent.SetActive(false);
            changeNameImage.sprite = sameNameImage;
            isActive = false;
        }

        // A hotspot that points to its own location hides its whole row; the setters above have
        // already written to the saver by then.
        if (hotAtt.currentLocID == hotAtt.selfID)
        {
            gameObject.SetActive(false);
        }
        if (isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(true);
        }
        else
        {
            allAttributes.SetActive(false);
        }
    }

    /// <summary>
    /// On hover, reveals the attribute block if it would otherwise be hidden, and reveals the
    /// rename control for rows that were linked at initialisation.
    /// </summary>
    public override void onHoverEntry()
    {
        setAlphaOfHoverComponents(1f);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(true);
        }
        if (isActive)
        {
            changeNameParent.SetActive(true);
        }
    }

    public override void onHoverLeave()
    {
        setAlphaOfHoverComponents(.66f);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(false);
        }
        // Only a matching name hides the rename control again, so a differing name keeps it
        // visible after the pointer leaves.
        if(sameName)
        {
            changeNameParent.SetActive(false);
        }
    }

    public void setAlphaOfHoverComponents(float alpha)
    {
        foreach (lanroLia_ColorChanger cc in allHoverDependednColorComponents)
        {
            cc.setAlpha(alpha);
        }
    }
}
