/*
 * Drives one location or category row in the menu editor. initAttributes picks which attribute
 * group to show from the record's category flag. For locations, it replays the lens flare and
 * video control flags through setters that update the icons and write to the editor attribute
 * saver. Rename, headline and drop actions go to the saver or to the menu manager, and a category
 * rename is followed by a menu update. The hover handlers show the rename and drop buttons and
 * fade the colour components without saving anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesForLocation : lanroLia_iHoverableAttrbute
{
    lanroLia_EditorAttributeSaver eas;

    public lanroLia_ImageChanger lensFlareImageChanger;
    /// <summary>
    /// Mirrors the lens flare icon. It stays false for category rows, because the setter is skipped
    /// for them.
    /// </summary>
    private bool lensFlareActive;

    private lanroLia_LocationAttributesStruct locationsAttributes;

    public lanroLia_ImageChanger videoControlsImageChanger;
    private bool videoControlsActive;

    public lanroLia_ColorChanger[] allHoverDependednColorComponents;

    public GameObject changeInputNameButton;
    public lanroLia_HeadlineButton headlineButtonChanger;
    public GameObject changeCategoryNameButton;
    public GameObject startDropButton;
    public GameObject startCatDropButton;

    /// <summary>
    /// Menu manager given in initAttributes; used for the menu update after a category rename and
    /// for drop mode.
    /// </summary>
    private lanroLia_MenuManager menuMan;

    public GameObject categoryAtts;
    public GameObject locAtts;

    public GameObject allAttributes;

    // Update is called once per frame
    void Update()
    {

    }

    public void setAlphaOfHoverComponents(float alpha)
    {
        foreach (lanroLia_ColorChanger cc in allHoverDependednColorComponents)
        {
            cc.setAlpha(alpha);
        }
    }

    /// <summary>
    /// Flips the current flag and saves it through setLensFlare.
    /// </summary>
    public void toggleLensFlare()
    {
        bool active = !lensFlareActive;
        setLensFlare(active);
    }

    /// <summary>
    /// True when lens flare, video controls or the headline is on; such rows keep their attribute
    /// block visible without hover. The headline state is read from headlineButtonChanger on each
    /// call.
    /// </summary>
    private bool isAtLeastOneObjectActive()
    {
        bool result = false;
        if (lensFlareActive) result = true;
        if (videoControlsActive) result = true;
        if (headlineButtonChanger.isHeadlineActive()) result = true;
        return result;
    }

    private void setLensFlare(bool active)
    {
        lensFlareActive = active;
        lensFlareImageChanger.turnOnImage(lensFlareActive);
        eas.changeLensFlareAttribute(locationsAttributes.selfLocID, active);
    }

    public void toggleVideoControls()
    {
        bool active = !videoControlsActive;
        setVideoControls(active);
        
    }

    private void setVideoControls(bool active)
    {
        videoControlsActive = active;
        videoControlsImageChanger.turnOnImage(videoControlsActive);
        eas.setShowVideoControls(locationsAttributes.selfLocID, active);
    }

    /// <summary>
    /// Category rows only swap the visible group and skip the setters, so nothing is written to the
    /// saver for them. Location rows replay both flags, which writes them back to the saver.
    /// </summary>
    public void initAttributes(lanroLia_LocationAttributesStruct locAtt, lanroLia_EditorAttributeSaver eas, lanroLia_MenuManager menuMan)
    {
        this.eas = eas;
        this.locationsAttributes = locAtt;
        this.menuMan = menuMan;

        if(locAtt.isCategory)
        {
            locAtts.SetActive(false);
            categoryAtts.SetActive(true);
        }
        else
        {
            setLensFlare(locAtt.lensFlaire);
            setVideoControls(locAtt.videoControls);

            // The video controls icon is shown only for video panoramas, but the setter above has
            // already saved the flag either way.
            videoControlsImageChanger.gameObject.SetActive(locAtt.isVideoPanorama);

            headlineButtonChanger.init(locAtt.showHeadline, locAtt.headline, locAtt.subheadline);
            locAtts.SetActive(true);
            categoryAtts.SetActive(false);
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
    /// Joins headline and subheadline with an underscore. For example, Beach and North give
    /// Beach_North, and an empty subheadline gives just Beach. A null subheadline does not equal
    /// string.Empty, so it takes the joined branch and gives Beach_. Switching the text off sends
    /// an empty string.
    /// </summary>
    public void createOrDeleteLocationInfo(bool active, string headline, string subheadline)
    {
        if (active)
        {
            string content = string.Empty;
            if (subheadline == string.Empty)
            {
                content = headline;
            }
            else
            {
                content = headline + "_" + subheadline;
            }
            eas.createOrDeleteWelcomeText(true, locationsAttributes.selfLocID, content);
        }
        else
        {
            eas.createOrDeleteWelcomeText(false, locationsAttributes.selfLocID, string.Empty);
        }
    }

    /// <summary>
    /// The rename and drop buttons and full opacity last only while the row is hovered; leaving
    /// hides the buttons and sets alpha to 0.66.
    /// </summary>
    public override void onHoverEntry()
    {
        changeInputNameButton.SetActive(true);
        setAlphaOfHoverComponents(1f);
        startDropButton.SetActive(true);
        startCatDropButton.SetActive(true);
        changeCategoryNameButton.SetActive(true);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(true);
        }
    }

    public override void onHoverLeave()
    {
        changeInputNameButton.SetActive(false);
        setAlphaOfHoverComponents(.66f);
        startDropButton.SetActive(false);
        startCatDropButton.SetActive(false);
        changeCategoryNameButton.SetActive(false);
        if (!isAtLeastOneObjectActive())
        {
            allAttributes.SetActive(false);
        }
    }

    public void setLocationName(string newLocationName)
    {
        eas.setLocationName(locationsAttributes.selfLocID, newLocationName);
    }

    /// <summary>
    /// Renames the category by old and new name in the saver, then calls updateMenu on the menu
    /// manager.
    /// </summary>
    public void setCategoryName(string oldCategoryName, string newCategoryName)
    {
        eas.setCategoryName(oldCategoryName, newCategoryName);
        menuMan.updateMenu();
    }

    /// <summary>
    /// Starts drop mode with this location's id and name, false, and an empty path.
    /// </summary>
    public void startDropLocMode()
    {
        menuMan.startDropLocMode(locationsAttributes.selfLocID, locationsAttributes.name, false, string.Empty);
    }

    /// <summary>
    /// Starts drop mode for the row's category instead: an empty location id, the category name,
    /// true, and the category path.
    /// </summary>
    public void startDropLocModeWithCategory()
    {
        menuMan.startDropLocMode(string.Empty, locationsAttributes.categoryName, true, locationsAttributes.categoryPath);
    }
}
