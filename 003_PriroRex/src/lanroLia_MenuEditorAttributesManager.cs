/*
 * Switches the menu editor between six attribute panels. Each public method shows one panel and
 * hides the other five. The location, hotspot and slideshow methods also fade that row type's
 * hover components to 0.3, below the 0.66 used when the pointer leaves. They need the matching
 * component on this same GameObject, because GetComponent looks only there. The settings, drop
 * location and share methods change panel visibility only.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_MenuEditorAttributesManager : MonoBehaviour
{

    public GameObject locationAttributes;
    public GameObject hotspotAttributes;
    public GameObject slideshowAttributes;
    public GameObject settingsAttributes;
    public GameObject dropSettingsAttributes;
    public GameObject shareAttributes;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The 0.3 alpha holds until the first hover raises it to 1; leaving then sets 0.66.
    /// </summary>
    public void activateLocationAttributes()
    {
        locationAttributes.SetActive(true);
        hotspotAttributes.SetActive(false);
        slideshowAttributes.SetActive(false);
        settingsAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(false);
        shareAttributes.SetActive(false);
        GetComponent<lanroLia_MenuEditorAttributesForLocation>().setAlphaOfHoverComponents(.3f);
    }

    public void activateHotspotAttributes()
    {
        hotspotAttributes.SetActive(true);
        locationAttributes.SetActive(false);
        slideshowAttributes.SetActive(false);
        settingsAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(false);
        shareAttributes.SetActive(false);
        GetComponent<lanroLia_MenuEditorAttributesForHotspots>().setAlphaOfHoverComponents(.3f);
    }

    public void activateSlideshowAttributes()
    {
        slideshowAttributes.SetActive(true);
        locationAttributes.SetActive(false);
        hotspotAttributes.SetActive(false);
        settingsAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(false);
        shareAttributes.SetActive(false);
        GetComponent<lanroLia_MenuEditorAttributesForSlideshow>().setAlphaOfHoverComponents(.3f);
    }

    public void activateSettingsAttributes()
    {
        settingsAttributes.SetActive(true);
        locationAttributes.SetActive(false);
        hotspotAttributes.SetActive(false);
        slideshowAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(false);
        shareAttributes.SetActive(false);
    }

    /// <summary>
    /// Shows only the drop settings panel, with no alpha change.
    /// </summary>
    public void activateDropLocationAttributes()
    {
        settingsAttributes.SetActive(false);
        locationAttributes.SetActive(false);
        hotspotAttributes.SetActive(false);
        slideshowAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(true);
        shareAttributes.SetActive(false);
    }

    public void activateShareAttributes()
    {
        settingsAttributes.SetActive(false);
        locationAttributes.SetActive(false);
        hotspotAttributes.SetActive(false);
        slideshowAttributes.SetActive(false);
        dropSettingsAttributes.SetActive(false);
        shareAttributes.SetActive(true);
    }
}
