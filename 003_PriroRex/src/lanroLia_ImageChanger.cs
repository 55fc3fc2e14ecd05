/*
 * Switches a UI Image between state 0 and state 1. It picks a sprite from images or, when images
 * is empty, tints the Image white or blue. Child lanroLia_ColorChanger components are switched off
 * for state 0 and on for any other state.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ImageChanger : MonoBehaviour {
	public Sprite[] images;
	private Image imageComponent;
	private lanroLia_ColorChanger[] allColorChangerDependableObjects;


	void Awake() {
		allColorChangerDependableObjects = GetComponentsInChildren<lanroLia_ColorChanger> ();
		imageComponent = this.GetComponent<Image> ();
	}

	void Start(){

	}

	void Update () {
		
	}

	public void turnOnImage(int imageID) {
		// The lookups repeat here because turnOnImage can be called before Awake has run, such as
		// on an object not yet activated.
		if (allColorChangerDependableObjects == null) {
			allColorChangerDependableObjects = GetComponentsInChildren<lanroLia_ColorChanger> ();
		}
		if (imageComponent == null) {
			imageComponent = this.GetComponent<Image> ();
		}

		if (imageID == 0) {
			foreach (var item in allColorChangerDependableObjects) {
				item.active = false;
			}
		}else{
			foreach (var item in allColorChangerDependableObjects) {
				item.active = true;
			}
		}

		// With sprites, imageID indexes images directly. Without sprites only 0 and 1 change the
		// tint, keeping the alpha, and other IDs leave the colour unchanged.
		if (images.Length > 0) {
			this.GetComponent<Image>().sprite = images[imageID];
		} else {
			if (imageID == 0) {
				var col = imageComponent.color;
				col.r = 1;
				col.g = 1;
				col.b = 1;
				GetComponent<Image>().color = col;
			}
			if (imageID == 1) {
				var col = imageComponent.color;
				col.r = 0;
				col.g = 0.35f;
				col.b = 0.55f;
				GetComponent<Image>().color = col;
			}
		}
	}
	public void turnOnImage(bool active) {
		// false maps to 0 and true to 1. Unlike the int overload, this one skips the child
		// toggling when Awake has not filled the list.
		int imageID = System.Convert.ToInt32 (active);

		if (allColorChangerDependableObjects != null) {
			if (imageID == 0) {
				foreach (var item in allColorChangerDependableObjects) {
					item.active = false;
				}
			}else{
				foreach (var item in allColorChangerDependableObjects) {
					item.active = true;
				}
			}
		}

		if (imageComponent == null) {
			imageComponent = this.GetComponent<Image> ();
		}
		if (images.Length > 0) {
			imageComponent.sprite = images[imageID];
		} else {
			if (imageID == 0) {
				var col = imageComponent.color;
				col.r = 1;
				col.g = 1;
				col.b = 1;
				imageComponent.color = col;
			}
			if (imageID == 1) {
				var col = imageComponent.color;
				col.r = 0;
				col.g = 0.35f;
				col.b = 0.55f;
				imageComponent.color = col;
			}
		}
	}
}
