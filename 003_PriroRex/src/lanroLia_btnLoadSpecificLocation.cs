using UnityEngine;
using UnityEngine.UI;

public class lanroLia_btnLoadSpecificLocation : MonoBehaviour
{
    public lanroLia_SceneManager sceneManager;
    public lanroLia_PanelControl panelControl;
    private string locID = "1_2";

    /// <summary>
    /// Whether the button shows and which location it loads both come from the XML settings, read
    /// once at start.
    /// </summary>
    private void Start()
    {
        //only show the button if activatet in XML file and load the str from XML
        if (lanroLia_XML.showLoadSpecificLocationButton)
        {
            locID = lanroLia_XML.specificLocationID;
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
    }

    public void command()
    {
        // The panel fades out before the new location starts loading.
        panelControl.fadeOut();
        sceneManager.LoadNewLocation(locID);
    }
}
