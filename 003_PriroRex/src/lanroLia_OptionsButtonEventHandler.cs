/*
 * Shows and hides the options panel held as this object's first child. The panel starts hidden
 * each time the component is enabled, ToggleOptions flips it, and HideDelayed hides it after the
 * next physics step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class lanroLia_OptionsButtonEventHandler : MonoBehaviour {
    GameObject optionParentGameObject;
	// Use this for initialization
    void Awake()
    {
        // Requires at least one child; Awake runs before the first OnEnable, so the cached
        // reference is ready there.
        optionParentGameObject = transform.GetChild(0).gameObject;
    }
    void OnEnable()
    {
        optionParentGameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void ToggleOptions()
    {
        if (optionParentGameObject.activeInHierarchy)
            optionParentGameObject.SetActive(false);
        else
            optionParentGameObject.SetActive(true);

    }

    public void HideDelayed()
    {
        StartCoroutine(HideDelayedCR());
    }

    IEnumerator HideDelayedCR()
    {
        yield return new WaitForFixedUpdate();
        if(optionParentGameObject != null)
        {
            optionParentGameObject.gameObject.SetActive(false);
        }
    }
}
