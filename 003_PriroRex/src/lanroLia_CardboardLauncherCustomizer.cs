using UnityEngine;




// this script can be used, if you provide your own android launcher scene. Just make sure to use the same parents and hierarchy as within the main launcher scene.


public class lanroLia_CardboardLauncherCustomizer : MonoBehaviour
{

    public RectTransform scrollArea;
    public RectTransform topArea;

    private enum CustomDesign
    {
        normal,
        iphoneX
    }

    // Use this for initialization
    void Start()
    {

        // The design is fixed to normal, so the iphoneX branch runs only if this value is changed.
        CustomDesign design = CustomDesign.normal;

        SetDesign(design);

    }



    void SetDesign(CustomDesign design)
    {
        if (design == CustomDesign.iphoneX)
        {
            scrollArea.offsetMax = new Vector2(scrollArea.offsetMax.x, -50);
            // The y position is minus half the height (62.4 for 124.8), which keeps the bar's top
            // edge in place as it grows.
            topArea.anchoredPosition3D = new Vector3(0f, -125.16f, 0f);
            topArea.sizeDelta = new Vector2(topArea.sizeDelta.x, 250.41f);
        }
        else if (design == CustomDesign.normal)
        {
            scrollArea.offsetMax = new Vector2(scrollArea.offsetMax.x, 0);
            topArea.anchoredPosition3D = new Vector3(0f, -62.4f, 0f);
            topArea.sizeDelta = new Vector2(topArea.sizeDelta.x, 124.8f);
        }
    }


}
