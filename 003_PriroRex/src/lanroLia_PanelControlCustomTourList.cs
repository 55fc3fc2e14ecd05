/*
 * Plugs lanroLia_TourList into the panel customizer hooks. Fading in starts its picture switching
 * and fading out stops it; there is no position offset, fade-out is always allowed, and the other
 * hooks do nothing.
 */
using UnityEngine;

public class lanroLia_PanelControlCustomTourList : lanroLia_iPanoControlCustomizer {

    public lanroLia_TourList tourList;

    public override void customFadeIn() {
        // tourList must be assigned in the inspector, because nothing here sets it.
        tourList.startSwitchingPictures();
    }

    public override void customFadeOut() {
        tourList.stopSwitchingPictures();
    }

    public override Vector3 customPositionAdjustment() {
        return Vector3.zero; ;
    }

    public override void customStart(lanroLia_PanelControl pc) {
    }

    public override void customUpdate() {
    }

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    public override void customFadeInBeforePanelControl() {
    }

    public override bool allowFadeOut() {
        return true;
    }

    public override void customFadedIn() {
    }
}
