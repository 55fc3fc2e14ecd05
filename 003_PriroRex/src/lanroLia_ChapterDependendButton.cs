/*
 * Shows a hotspot or slideshow button only in its own chapter by fading the materials below it and
 * toggling its collider. Start records each renderer's material with its starting alpha. The fade
 * coroutines never push alpha above that recorded value. onlyShowIfNeeded and disableButton pick
 * which fade runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_ChapterDependendButton : MonoBehaviour
{
    public int chapterNumber;

    private Renderer[] allRenderer;

    public enum ButtonType
    {
        Hotspot,
        Slideshow
    };

    public ButtonType kindOfButton;

    private Dictionary<Material, float> allMaterialsAndFadeValues = new Dictionary<Material, float>();

    private float alphaFadeInSpeed = 2f;
    private float alphaFadeOutSpeed = 2.5f;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    private void Start()
    {
        collectAllMaterials();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void collectAllMaterials()
    {
        Transform parentTransformUsedToFindObject = transform.parent;
        // A hotspot gathers renderers from its parent's whole subtree, while a slideshow gathers
        // them only from itself and its children.
        if (kindOfButton == ButtonType.Slideshow)
        {
            parentTransformUsedToFindObject = transform;
        }
        allRenderer = parentTransformUsedToFindObject.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in allRenderer)
        {
            Debug.Log(r.name);

            allMaterialsAndFadeValues.Add(r.material, r.material.color.a);
        }
    }

    private IEnumerator FadeIn(float time)
    {
        float i = 0.0f;
        while (i <= 1.0f)
        {
            // With speed 2 at 60 frames per second, i grows by about 0.033 a frame and passes 1
            // after roughly half a second.
            i += Time.deltaTime * time;

            foreach (KeyValuePair<Material, float> entry in allMaterialsAndFadeValues)
            {
                // A material whose starting alpha was 0.4 follows i upward and stops being updated
                // once i exceeds 0.4.
                if (i <= entry.Value)
                {
                    Material m = entry.Key;
                    Color cachedColor = m.color;

                    cachedColor.a = i;

                    m.color = cachedColor;
                }
            }
            yield return null;
        }
    }

    private IEnumerator FadeOut(float time)
    {
        float i = 1.0f;
        while (i >= 0f)
        {
            i -= Time.deltaTime * time;

            foreach (KeyValuePair<Material, float> entry in allMaterialsAndFadeValues)
            {
                // i starts at 1, so a material with starting alpha 0.4 is left alone until i drops
                // to 0.4, and materials already at zero alpha are skipped.
                if (i <= entry.Value)
                {
                    Material m = entry.Key;
                    if (m.color.a > 0f)
                    {
                        Color cachedColor = m.color;
                        cachedColor.a = i;
                        m.color = cachedColor;
                    }
                }
            }

            yield return null;
        }
    }

    public void FadeInAlpha()
    {
        // Coroutines started by name can be stopped by name, so a running fade in either direction
        // is cancelled before the new one starts.
        StopCoroutine("FadeIn");
        StopCoroutine("FadeOut");
        StartCoroutine("FadeIn", alphaFadeInSpeed);
    }

    public void FadeOutAlpha()
    {
        StopCoroutine("FadeIn");
        StopCoroutine("FadeOut");
        StartCoroutine("FadeOut", alphaFadeOutSpeed);
    }

    public void disableButton()
    {
        FadeOutAlpha();
        GetComponent<Collider>().enabled = false;
    }

    public void onlyShowIfNeeded(int chapterNumber)
    {
        if (this.chapterNumber != chapterNumber)
        {
            FadeOutAlpha();
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            FadeInAlpha();
            GetComponent<Collider>().enabled = true;
        }
    }
}
