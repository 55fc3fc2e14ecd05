/*
 * Screen fade overlay driven through two static calls that reach the one live instance. Awake
 * starts it invisible, with its renderer off and the text mesh, images and texts hidden. FadeOut
 * raises the material alpha to 1, shows those items, runs an optional callback and, with refade,
 * chains into FadeIn. FadeIn hides the items first, then lowers alpha to 0 and turns the renderer
 * off again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DK_GearVRFade : MonoBehaviour {
    public GameObject fadeObject;

    Renderer mr;

    public TextMesh textMesh;
    public Image[] images;
    public Text[] texts;
    public Text message;

    System.Action methodAfterFadeOut;
	// Use this for initialization

	void Awake ()
	{
        // A newer instance replaces an older one, and Destroy here removes only the old component,
        // not its GameObject.
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;

        mr = fadeObject.GetComponent<Renderer>();
        Color c = mr.material.color;
        c.a = 0;
        mr.material.color = c;
        mr.enabled = false;

        textMesh.gameObject.SetActive(false);
        foreach (Image image in images)
        {
            image.gameObject.SetActive(false);
        }
        foreach (Text text in texts)
        {
            text.gameObject.SetActive(false);
        }
    }

    void Start ()
    {
    }

    void Update()
    {

    }

    static DK_GearVRFade instance;


    /// <summary>
    /// Needs an instance whose Awake has run, since instance is null until then.
    /// </summary>
    public static void FadeOut(System.Action methodAfterFadeOut = null, string textToShow = "", bool refade = false)
    {
        instance.StartCoroutine( instance.fadeOut(methodAfterFadeOut, textToShow, refade));
    }

    public static void FadeIn()
    {

        Debug.Log("DKGearFade In ");
        instance.StartCoroutine(instance.fadeIn());
    }

    IEnumerator fadeOut(System.Action methodAfterFadeOut = null, string textToShow = "", bool refade = false)
    {
        mr.enabled = true;
        textMesh.text = textToShow;
        message.text = textToShow;

        Debug.Log("COU: fade out and show load scene");
        Color c = mr.material.color;
        // Alpha grows by 2 per second from its current value, so a fade from 0 takes about half a
        // second, roughly 30 frames at 60 fps.
        for (float i = c.a; i <= 1; i += Time.deltaTime * 2)
        {
            c.a = i;
            mr.material.color = c;
            yield return new WaitForEndOfFrame();
        }
        // The loop stops on the first value above 1, so alpha is set to exactly 1 here.
        c.a = 1;
        mr.material.color = c;

        textMesh.gameObject.SetActive(true);
        foreach (Image image in images)
        {
            image.gameObject.SetActive(true);
        }
        foreach (Text text in texts)
        {
            text.gameObject.SetActive(true);
        }

        yield return null;

        
        // The callback runs only once the overlay is fully opaque and its items are visible.
        if (methodAfterFadeOut != null)
        {
            Debug.Log("COU: start method after fade out");
            methodAfterFadeOut();
        }


        Debug.Log("COU: Finished GearVR fadeOut");
        yield return null;

        if(refade)
            StartCoroutine(fadeIn());
    }

    IEnumerator fadeIn()
    {
        Debug.Log("COU: fade in GearVR");
        textMesh.gameObject.SetActive(false);
        foreach (Image image in images)
        {
            image.gameObject.SetActive(false);
        }
        foreach (Text text in texts)
        {
            text.gameObject.SetActive(false);
        }
        yield return null;

        Color c = mr.material.color;
        for (float i = c.a; i > 0; i -= Time.deltaTime * 2)
        {
            c.a = i;
            mr.material.color = c;
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("COU: Fade in Gear VR finished");
        c.a = 0;
        mr.material.color = c;
        mr.enabled = false;

    }





}
