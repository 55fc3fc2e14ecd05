/*
 * Shows a menu object when the crosshair reaches this object. OnCrosshairIncoming activates MUMenu
 * if it is inactive, then fadeIn enables the colliders on MUMenu and on every button and starts a
 * coroutine that raises the menu material's alpha from 0. fadeOut lowers the alpha and deactivates
 * MUMenu once it reaches 0. Every activation goes through setMUMenuActive, which changes nothing
 * while lanroLia_NetworkMenu.isSingle is true, but the fade still runs in that case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LANROLIA_MUMenu : lanroLia_OnCrosshairIncoming {

    //Menu button
    public GameObject MUMenu;
    public GameObject[] buttons;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {

    }

    public void fadeIn() {
        foreach (GameObject item in buttons) {
            item.GetComponent<Collider>().enabled = true;
        }

        MUMenu.GetComponent<Collider>().enabled = true;

        // The argument is a rate, not a duration: alpha climbs by 2.5 per second, so it passes 1
        // after about 0.4 s.
        StartCoroutine(FadeIn(2.5f));
    }

    public void fadeOut() {
        StartCoroutine(FadeOut(2.5f));
    }

    private bool alreadyFadedIn = false;

    public bool getMUMenuIsActive() {
        return MUMenu.activeSelf;
    }

    public void setMUMenuActive(bool active) {
        // Skipped when isSingle is set, so the menu then keeps whatever active state it already
        // has.
        if (!lanroLia_NetworkMenu.isSingle) {
            MUMenu.SetActive(active);
        }
    }

    private IEnumerator FadeIn(float time) {
        float index = 0;
        while (index <= 1) {
            index += Time.deltaTime * time;
            Material menuMaterial = MUMenu.GetComponent<Renderer>().material;
            Color newColor = menuMaterial.color;
            newColor.a = index;
            menuMaterial.color = newColor;
            yield return null;
        }
    }

    private IEnumerator FadeOut(float time) {
        float index = 1;
        while (index >= 0) {
            index -= Time.deltaTime * time;

            //Fade
            Material menuMaterial = MUMenu.GetComponent<Renderer>().material;
            Color newColor = menuMaterial.color;
            newColor.a = index;
            menuMaterial.color = newColor;

            // Deactivation happens on the frame the alpha reaches or passes 0, just before the
            // loop ends.
            if (index <= 0) {
                setMUMenuActive(false);
            }
            yield return null;
        }
    }

    public override void OnCrosshairIncoming() {
        if (!getMUMenuIsActive()) {
            setMUMenuActive(true);
            fadeIn();
        }
    }

    public override void OnCrosshairLeaving() {
    }
}
