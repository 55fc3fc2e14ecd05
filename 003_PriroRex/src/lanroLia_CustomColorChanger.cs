/*
 * Registers itself with the lanroLia_XML singleton at start, and when custom colors are enabled it
 * applies the color the singleton returns for it. setColor writes to one kind of target only, in
 * priority order: the first non-empty array among images, texts and TextMeshPro texts, then a
 * lanroLia_iCustomColorReceiver, then the object's own Image, Text or TextMesh. getColor reads
 * back in a similar order, but returns defaultColor first when useDefaultColor is set and also
 * when no source is found.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class lanroLia_CustomColorChanger : MonoBehaviour
{

    public Image[] useCustomImages;
    public Text[] useCustomTexts;

    public TextMeshProUGUI[] useCustomProTexts;

    public string textureName;

    public bool useCustomFont;

    /// <summary>
    /// The color fetched from the singleton in Start; it is set at runtime, so it is hidden in the
    /// Inspector.
    /// </summary>
    [HideInInspector]
    public Color colorLoaded;

    public bool useDefaultColor = false;
    public Color defaultColor;

    /// <summary>
    /// When false, each target keeps its current alpha and takes only the RGB from the new color.
    /// </summary>
    public bool useAlpha = true;

    void Start()
    {
        lanroLia_XML inst = lanroLia_XML.Instance;
        // Without the singleton nothing is registered and no color is applied.
        if(inst == null)
        {
            return;
        }
        inst.addCustomColorAttribute(this);
        if (lanroLia_XML.useCustomColors)
        {
            colorLoaded = inst.getCustomColor(this);
            setColor(colorLoaded);

        }

    }

    private void loadCustomFont()
    {
    }

    public void setColor(Color newColor)
    {
        Image image = GetComponent<Image>();
        Text text = GetComponent<Text>();
        TextMesh textMesh = GetComponent<TextMesh>();
        lanroLia_iCustomColorReceiver customColorReceiver = GetComponent<lanroLia_iCustomColorReceiver>();
        // Only the first non-empty array is used: when both useCustomImages and useCustomTexts
        // have entries, the texts are left unchanged.
        if (useCustomImages.Length > 0)
        {
            foreach (Image imageV in useCustomImages)
            {
                if (!useAlpha)
                {
                    // The alpha is taken from each element before it is assigned, so every image
                    // keeps its own alpha even though newColor is reused across the loop.
                    newColor.a = imageV.color.a;
                }
                imageV.color = newColor;
            }
        }
        else if (useCustomTexts.Length > 0)
        {
            foreach (Text textV in useCustomTexts)
            {
                if (!useAlpha)
                {
                    newColor.a = textV.color.a;
                }
                textV.color = newColor;
            }
        }
        else if (useCustomProTexts.Length > 0)
        {
            foreach (var textV in useCustomProTexts)
            {
                if (!useAlpha)
                {
                    newColor.a = textV.color.a;
                }
                textV.color = newColor;
            }
        }
        else if (customColorReceiver != null)
        {
            // The receiver gets textureName along with the color and decides how to apply it;
            // useAlpha is not applied in this branch.
            customColorReceiver.SetCustomColor(textureName, newColor);
        }
        else if (image != null)
        {
            if (!useAlpha)
            {
                newColor.a = image.color.a;
            }
            image.color = newColor;
        }
        else if (text != null)
        {
            if (!useAlpha)
            {
                newColor.a = text.color.a;
            }
            text.color = newColor;
        }
        else if (textMesh != null)
        {
            if (!useAlpha)
            {
                newColor.a = textMesh.color.a;
            }
            textMesh.color = newColor;
        }

    }


    /// <summary>
    /// Only the first element of an array is read, and there is no receiver branch, so the value
    /// can differ from what setColor wrote to the other elements or to a receiver.
    /// </summary>
    public Color getColor()
    {
        if (useDefaultColor)
        {
            return defaultColor;
        }
        Image image = GetComponent<Image>();
        Text text = GetComponent<Text>();
        TextMesh textMesh = GetComponent<TextMesh>();
        if (useCustomImages.Length > 0)
        {
            return useCustomImages[0].color;
        }
        else if (useCustomTexts.Length > 0)
        {
            return useCustomTexts[0].color;
        }
        else if (useCustomProTexts.Length > 0)
        {
            return useCustomProTexts[0].color;
        }
        else if (image != null)
        {
            return image.color;
        }
        else if (text != null)
        {
            return text.color;
        }
        else if (textMesh != null)
        {
            return textMesh.color;
        }

        return defaultColor;
    }
}
