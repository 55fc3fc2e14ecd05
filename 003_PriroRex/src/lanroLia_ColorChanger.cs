/*
 * Sets the alpha of the first color source found on the object: an Image, then a Renderer's
 * material, then a Text. While active is true, Update forces the alpha back to 1 every frame and
 * setAlpha swaps any requested value for 1, so active keeps the object fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ColorChanger : MonoBehaviour {

    private Image imageComponent;
    private Renderer rendererComponent;
    private Text textComponent;

    public bool active;

    void Awake()
    {
        imageComponent = GetComponent<Image>();
        rendererComponent = GetComponent<Renderer>();
        textComponent = GetComponent<Text>();
    }

    void Update()
    {
        if(active)
        {
            changeAlpha(1);
        }
    }

    public void setAlpha(float alpha)
    {
        if (active)
        {
            changeAlpha(1);
        }
        else
        {
            changeAlpha(alpha);
        }

    }

    private void changeAlpha(float alpha)
    {
        // The components are looked up again on every call, so this works even if nothing has been
        // cached by Awake yet.
        imageComponent = GetComponent<Image>();
        rendererComponent = GetComponent<Renderer>();
        textComponent = GetComponent<Text>();
        if (imageComponent != null)
        {
            Color c = imageComponent.color;
            c.a = alpha;
            imageComponent.color = c;
        }
        else if (rendererComponent != null)
        {
            Color c = rendererComponent.material.color;
            c.a = alpha;
            rendererComponent.material.color = c;
        }
        else if (textComponent != null)
        {
            Color c = textComponent.color;
            c.a = alpha;
            textComponent.color = c;
        }
        else
        {
            // Reached only when none of the three components exists; nothing is changed, only the
            // object's name is logged.
            Debug.LogError("nothing found: " + transform.name);
        }
    }

}
