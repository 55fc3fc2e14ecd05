/*
 * Loads logo.png from the scene manager's data folder and shows it as the sprite of this object's
 * UI Image. A missing file, or an image under 32 pixels on either side, uses invalidTexture
 * instead, re-enables disableOnCustom and moves the logo to postionDefault. A valid image hides
 * disableOnCustom and moves the logo to postionOnCustom.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// LANROLIA_ logo loader.
/// </summary>
public class lanroLia_LogoLoader : MonoBehaviour

{
	[SerializeField] private Texture2D invalidTexture;

	[SerializeField] private GameObject disableOnCustom;


	[SerializeField] private Vector3 postionOnCustom = new Vector3(0, -177.4999f, 0);
	/// <summary>
	/// Position used whenever the fallback texture is shown.
	/// </summary>
	private Vector3 postionDefault = new Vector3(-692, -162f, 0);



	void Start()
	{
		Init();
	}
	void Update()
	{

	}

	public void Init()
	{
		Debug.Log("lanroLia_LogoLoader:: Init() ");
		StartCoroutine(loadLogoImage(lanroLia_SceneManager.DataFilePath + "/logo.png"));


	}

	private IEnumerator loadLogoImage(string path)
	{

		// Init returns at once; the file check and the load run 0.2 seconds later.
		yield return new WaitForSeconds(0.2f);

		Debug.Log("lanroLia_LogoLoader:: Try to load logo.png in path: " + path);

		Texture2D localTexture = null;


		if (!File.Exists(path))
		{
			Debug.LogError("lanroLia_LogoLoader:: Couldn't find logo.png in path: " + path);
			localTexture = invalidTexture;
			transform.localPosition = postionDefault;
			disableOnCustom.SetActive(true);
			transform.localPosition = postionDefault;
		}
		string url = string.Empty;
		string error = string.Empty;
		// localTexture is still null only when the file exists, so the download runs only in that
		// case.
		if (localTexture == null)
		{
			url = "file://" + path;
			Debug.Log(url);

			WWW www = new WWW(url); // Start a download of the given URL

			yield return www;
			// A 16 by 64 image fails this check because its height is under 32.
			if (www.texture.height < 32 || www.texture.width < 32)
			{
				localTexture = invalidTexture;
				disableOnCustom.SetActive(true);
				transform.localPosition = postionDefault;

			}
			else
			{
				localTexture = www.texture;
				disableOnCustom.SetActive(false);
				transform.localPosition = postionOnCustom;
			}

		}

		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogError("lanroLia_LogoLoader:: Couldn't Load Logo for Launcher: " + error);
			localTexture = invalidTexture;
			disableOnCustom.SetActive(true);
			transform.localPosition = postionDefault;
		}
		// The sprite covers the whole texture, with its pivot at the centre.
		Sprite logo = Sprite.Create(localTexture, new Rect(0, 0, localTexture.width, localTexture.height), new Vector2(0.5f, 0.5f));

		GetComponent<Image>().sprite = logo;

	}




}
