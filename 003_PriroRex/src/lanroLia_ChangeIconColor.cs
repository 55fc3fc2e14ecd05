/*
 * At Start, paints the icon Image and every Button state in one color read from the XML settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ChangeIconColor : lanroLia_iColorChanger
{
    public override void setColor(Color color)
    {
        GetComponent<Image>().color = color;
        // ColorBlock is a struct, so it is copied, edited and assigned back.
        ColorBlock cb = GetComponent<Button>().colors;
        cb.normalColor = color;
        cb.highlightedColor = color;
        cb.pressedColor = color;
        cb.disabledColor = color;
        GetComponent<Button>().colors = cb;
    }

    // Use this for initialization
    private void Start()
    {
        setColor(lanroLia_XML.loadSpecificPanoBtnColor);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
