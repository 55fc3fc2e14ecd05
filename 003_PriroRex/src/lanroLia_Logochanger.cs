/*
 * Cycles a logo texture across the cube materials with I (next) and U (previous). It uses the list
 * owned by LANROLIA_LoadAllRealtime3DLogos, fetched in OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_LogoChanger: MonoBehaviour {
	
	public Material[] cubeMaterials;
	private int currentShownLogo;
	
	private List<Texture> logoTextures	= 	new List <Texture>();

	void OnEnable (){
		logoTextures = FindObjectOfType<LANROLIA_LoadAllRealtime3DLogos>().LogoTextures;
	}
	void Start () {
		changeLogo (0);
	}
	
	
	void Update () {

		if (Input.GetKeyDown(KeyCode.I)) {
			next ();
		}

		if (Input.GetKeyDown(KeyCode.U)) {
			last ();
		}
	}
		
	void next () {
		currentShownLogo ++;
		// With three logos, next from 2 wraps to 0, and last from 0 wraps to 2.
		if (currentShownLogo > logoTextures.Count - 1) {
			currentShownLogo = 0; 
		}
		changeLogo (currentShownLogo);
	}
	
	void last () {
		currentShownLogo --;
		if (currentShownLogo < 0){
			currentShownLogo = logoTextures.Count-1; 
		}
		changeLogo (currentShownLogo);
	}


	void changeLogo (int index) {
		currentShownLogo = index;
		foreach(Material cubeMaterial in cubeMaterials){
			// An index at or past the list end leaves the textures unchanged but still logs.
			if(logoTextures.Count > index){
				cubeMaterial.mainTexture = logoTextures[index];		
			}
			Debug.Log ("REALTIME 3D Currentlog" + index + " of " + (logoTextures.Count - 1));
		}
	}
}
