/*
 * Moves this object below the world origin and textures it with groundLogo.png from the tour's
 * data folder, scaled to the image's proportions. If the image can't be read or is empty, the
 * object is deactivated instead.
 */
using UnityEngine;

public class LANROLIA_LoadGroundLogo : MonoBehaviour {

	public float distance = 10f;

	// Use this for initialization
	void Start () {
		transform.position = new Vector3 (0, -distance, 0);
		loadLogoImage ("/" + lanroLia_SceneManager.DataTourPath + "/groundLogo.png");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void loadLogoImage(string path){

		string fileLoc = null;
		string pathToLoad=string.Empty;
		Texture logoTexture = null;




		if (fileLoc == null) {
			fileLoc = lanroLia_SceneManager.DataFilePath;
			pathToLoad = fileLoc + path;
		}

		if (logoTexture == null) {
			string fileString = "file://" + pathToLoad;
			WWW www = new WWW (fileString);
			if(!string.IsNullOrEmpty(www.error) || www.size <= 1 || www.bytes.Length <= 0) {
				this.gameObject.SetActive(false);
			}else{
				logoTexture = www.texture;
				float newLogoWidth;
				float newLogoHeight;
				// The longer side is scaled to 1 and the other keeps the image ratio: a 400x200
				// image gives width 1 and height 0.5, and a 200x400 image gives width 0.5 and
				// height 1.
				if (logoTexture.height <= logoTexture.width) {
					newLogoHeight = ((float)logoTexture.height / (float)logoTexture.width);
					newLogoWidth = 1.0f;
				} else {
					newLogoWidth = ((float)logoTexture.width / (float)logoTexture.height);
					newLogoHeight = 1.0f;
				}
				this.transform.localScale = new Vector3 (newLogoWidth, 100, newLogoHeight);
				this.GetComponent<Renderer>().material.mainTexture = logoTexture;
			}
		}



	}
}
