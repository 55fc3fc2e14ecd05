/*
 * Flips the menu manager's hotspot filter flag and shows the matching sprite. It then calls
 * updateMenu, so the menu is refreshed with the new flag value.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_btnActivateHotspotFilter : MonoBehaviour
{
    public lanroLia_MenuManager menuManager;
    public Sprite activeImage;
    public Sprite deactiveImage;

    public void toggleFilter()
    {
        if (menuManager.filterHotspots)
        {
            menuManager.filterHotspots = false;
            GetComponent<Image>().sprite = deactiveImage;
        }
        else
        {
            menuManager.filterHotspots = true;
            GetComponent<Image>().sprite = activeImage;
        }

        menuManager.updateMenu();
    }
}
