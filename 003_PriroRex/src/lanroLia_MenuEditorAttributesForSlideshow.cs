/*
 * Drives one spot row in the menu editor for slideshow, 3D sound and info spot records.
 * initAttributes picks the icon and attribute group from the spot type, then replays the slideshow
 * or volume values through setters that update the UI and write to the editor attribute saver.
 * Later toggles, volume changes, renames and deletion go to the saver, keyed by location id and
 * hotspot index. The hover handlers reveal the name button and any hidden attributes and fade the
 * colour components without saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesForSlideshow : lanroLia_iHoverableAttrbute
{
    public lanroLia_ColorChanger[] allHoverDependednColorComponents;
    public GameObject slideshowAttributes;
    public GameObject soundAttributes;

    public lanroLia_ImageChanger visibilityImageChanger;
    public lanroLia_ImageChanger slideControlsImageChanger;
    public lanroLia_ImageChanger faciconImageChanger;


    /// <summary>
    /// Spot record set in initAttributes. The setters update its fields, so the toggles start from
    /// the latest values.
    /// </summary>
    private lanroLia_SpotsAttributesStruct hotAtt;

    private lanroLia_EditorAttributeSaver eas;

    public lanroLia_UIVolumeController volumeController;

    public lanroLia_SpotNameChanger spotNameChanger;
    public GameObject nameChangeButton;

    public GameObject POIAttributes;

    public GameObject allAttributes;
    /// <summary>
    /// Info spots and 3D sounds always count as active, so their attribute block is never hidden.
    /// Slideshows stay shown only with a nonzero visibility or with video controls on.
    /// </summary>
    private bool isAtLeastOneObjectActive()
    {
        bool result = false;
        if(hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot || hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.sound3D) {
            return true;
        }
        if (hotAtt.visibilityType != 0) result = true;
        if (hotAtt.showVideoControls) result = true;
        return result;
    }

    /// <summary>
    /// Cycles the visibility through 0, 1 and 2, then wraps to 0.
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

    private void setVisibilityType(int id)
    {
        hotAtt.visibilityType = id;
        visibilityImageChanger.turnOnImage(hotAtt.visibilityType);
        eas.setVisiblityTypOfSLideshow(hotAtt.locationId, hotAtt.hotspotIndex, hotAtt.visibilityType);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// The rename button appears only for info spots and slideshows, never for 3D sounds.
    /// </summary>
    public override void onHoverEntry()
    {
        if(hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot || hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.slideshow)
        {
            nameChangeButton.SetActive(true);
        }
        setAlphaOfHoverComponents(1f);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(true);
        }
    }

    public override void onHoverLeave()
    {
        nameChangeButton.SetActive(false);
        setAlphaOfHoverComponents(.66f);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the volume and moves the on-screen control. Background sounds are saved per location;
    /// other sounds are saved per location and hotspot index.
    /// </summary>
    public void setVolume(float volume)
    {
        hotAtt.volume = volume;
        volumeController.setVolume(volume);
        if(!hotAtt.isBackgroundSound)
        {
            eas.setVolumeOfSound(hotAtt.locationId, hotAtt.hotspotIndex, hotAtt.volume);
        }
        else
        {
            eas.setVolumeOfBackgroundSound(hotAtt.locationId, hotAtt.volume);
        }
    }

    /// <summary>
    /// Slideshow, 3D sound and info spot get icons 0, 1 and 2 and their own attribute groups; any
    /// other type leaves the groups and icons unchanged. The slideshow and sound setters write
    /// their values back to the saver here.
    /// </summary>
    public void initAttributes(lanroLia_SpotsAttributesStruct spotsAttributesStruct, lanroLia_EditorAttributeSaver eas)
    {
        hotAtt = spotsAttributesStruct;
        this.eas = eas;

        if (hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.slideshow)
        {
            faciconImageChanger.turnOnImage(0);
            slideshowAttributes.SetActive(true);
            // Video controls are applied before visibility, and each setter saves its value.
            setShowVideoControls(hotAtt.showVideoControls);
            setVisibilityType(hotAtt.visibilityType);
            soundAttributes.SetActive(false);
            // Slideshows have no subheadline, so the name changer gets an empty one.
            spotNameChanger.init(hotAtt.typeOfSpot, hotAtt.name, string.Empty);
            POIAttributes.SetActive(false);
        }
        else if(hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.sound3D)
        {
            faciconImageChanger.turnOnImage(1);
            slideshowAttributes.SetActive(false);
            soundAttributes.SetActive(true);
            setVolume(hotAtt.volume);
            POIAttributes.SetActive(false);
        }
        else if(hotAtt.typeOfSpot == lanroLia_SpotsAttributesStruct.TypeOfSpot.infoSpot)
        {
            faciconImageChanger.turnOnImage(2);
            slideshowAttributes.SetActive(false);
            soundAttributes.SetActive(false);
            spotNameChanger.init(hotAtt.typeOfSpot, hotAtt.name, hotAtt.subheadline);
            POIAttributes.SetActive(true);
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

    private void setShowVideoControls(bool active)
    {
        hotAtt.showVideoControls = active;
        slideControlsImageChanger.turnOnImage(hotAtt.showVideoControls);
        eas.setSlideControls(hotAtt.locationId, hotAtt.hotspotIndex, hotAtt.showVideoControls);
    }

    /// <summary>
    /// Flips the stored video controls flag and saves it through the setter.
    /// </summary>
    public void toogleIsVideoControls()
    {
        bool active = hotAtt.showVideoControls;
        setShowVideoControls(!active);
    }

    public void setAlphaOfHoverComponents(float alpha)
    {
        foreach (lanroLia_ColorChanger cc in allHoverDependednColorComponents)
        {
            cc.setAlpha(alpha);
        }
    }

    /// <summary>
    /// Deletion goes straight to the saver; the row itself is not hidden here.
    /// </summary>
    public void deletePOI()
    {
        eas.deletePOI(hotAtt.locationId, hotAtt.hotspotIndex);
    }

    public void setSlideshowName(string content)
    {
        eas.setNameOfSlideshow(hotAtt.locationId, hotAtt.hotspotIndex, content);
    }

    public void setHeadlineAndSubheadlineOfPOI(string headline, string subheadline)
    {
        eas.setHeadlineAndSubheadlineOfPOI(hotAtt.locationId, hotAtt.hotspotIndex, headline, subheadline);
    }
}
