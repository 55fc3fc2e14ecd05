/*
 * At Start, replaces only the alpha of the assigned material's color with the value read from the
 * XML settings.
 */
using UnityEngine;

public class lanroLia_ChangeTextBackgroundColor : MonoBehaviour
{
    public Material backgroundMaterial;

    private void Start()
    {
        Color cachedColor = backgroundMaterial.color;
        cachedColor.a = (lanroLia_XML.textBackgroundAlpha);
        backgroundMaterial.color = cachedColor;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
