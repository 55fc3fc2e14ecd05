/*
 * Loads the image files named in textureNames from the tour's textures folder and applies them to
 * a target on the same object, but only when custom textures are enabled. A
 * lanroLia_iCustomTextureReceiver wins over an Image, and an Image wins over a Renderer. Every
 * file is loaded before any target is touched.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;

public class lanroLia_CustomTextureLoader : MonoBehaviour {

	public string[] textureNames;

	Image image;
	private lanroLia_iCustomTextureReceiver customTexReceiver;
	private Renderer classicRenderer;

	void Start() {
		
	}

	/// <summary>
	/// Awake runs before Start, so the textures are in place early. Nothing loads when
	/// lanroLia_XML.useCustomTextures is false.
	/// </summary>
	void Awake () {
		if (lanroLia_XML.useCustomTextures) {
			loadCustomTextures ();
		}
	}

	/// <summary>
	/// Builds a texture list from every name in textureNames and hands it to the first target
	/// found: a lanroLia_iCustomTextureReceiver gets all of them as sprites, otherwise an Image or
	/// Renderer gets only the first.
	/// </summary>
	public void loadCustomTextures() {
		image = GetComponent<Image> ();
		classicRenderer = GetComponent<Renderer> ();
		customTexReceiver = GetComponent<lanroLia_iCustomTextureReceiver> ();

		List<Texture2D> texturesToBeSet = new List<Texture2D> ();

		foreach (var item in textureNames) {
			// For an entry "wall.png" the file read is
			// DataFilePath/DataTourPath/textures/wall.png.
			string path = 	lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/textures/" + item;

			if (File.Exists (path) == false) {
				Debug.Log ("File doesn't exist: " + item + " , for transform: " + transform.name);
				// One missing file ends the whole call, so no target gets any texture, not even
				// the ones already loaded.
				return;
			}
			texturesToBeSet.Add (lanroLia_CustomTextureLoaderHelper.loadTextureAndBuffer (path));
		}

		if (customTexReceiver != null) {
			Debug.Log("Custom texture receiver on: " + transform.name);
			List<Sprite> spritesNew = new List<Sprite> ();
			foreach (var item in texturesToBeSet) {
				spritesNew.Add (convertTextureToSprite (item));
			}
			customTexReceiver.setCustomSprites(spritesNew.ToArray());
		} else if (image != null) {
			// The Image and Renderer branches read only entry 0, so they need textureNames to hold
			// at least one name.
			image.sprite = convertTextureToSprite (texturesToBeSet [0]);
		} else if (classicRenderer != null) {
			Debug.Log("Custom Texture: " + textureNames[0] + " set renderer material ");
			classicRenderer.material.SetTexture("_MainTex", (Texture) texturesToBeSet[0]);
		}
	}

	Sprite convertTextureToSprite(Texture2D texture) {
		// The sprite covers the whole texture with a centred pivot, for example Rect(0,0,512,256)
		// for a 512×256 image.
		Sprite newSprite = Sprite.Create(texture,new Rect(Vector2.zero,new Vector2(texture.width,texture.height)), new Vector2(0.5f, 0.5f));
		return newSprite;
	}
}
