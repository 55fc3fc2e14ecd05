/*
 * During Awake, builds a list of textures from every file in the tour's Realtime3DLogos folder.
 * The list is exposed through LogoTextures, which lanroLia_LogoChanger reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class LANROLIA_LoadAllRealtime3DLogos : MonoBehaviour{	

	private List <Texture> logoTextures	= 	new List <Texture>();
	private int numberOfPictures;
	private int currentLoadLogo;
	private string[]  filePaths;
	

	/// <summary>
	/// Runs in Awake so the list is filled before lanroLia_LogoChanger reads it in OnEnable.
	/// </summary>
	void Awake () {
		detectFilePaths();
		loadLogoTextures();
	}		
		
	void Start () {
	
	
	}
	
	void Update () {
	
	}

	void loadLogoTextures () {
		// Loads files in the order Directory.GetFiles returned them. When the folder is missing,
		// numberOfPictures is 0 and the loop never touches filePaths.
		while(currentLoadLogo <= numberOfPictures-1){
			logoTextures.Add(loadLogoImage(filePaths[currentLoadLogo]));
			currentLoadLogo++;
		}
	}

	Texture loadLogoImage (string url) {
		Texture logoTexture = null;
		if (logoTexture == null) {
			url = "file://" + url;
			WWW www = new WWW (url);
			logoTexture = www.texture;
		}
		return logoTexture;
	}

	public List<Texture> LogoTextures{
		get{ return logoTextures;}
		set{ logoTextures = value;}
	}

	public void detectFilePaths () {
		string folderPath = lanroLia_SceneManager.DataFilePath;   
		// The folder is DataFilePath/DataTourPath/Realtime3DLogos/, and every file in it is
		// loaded, whatever its extension.
		folderPath = folderPath+"/"+ lanroLia_SceneManager.DataTourPath +"/" + "Realtime3DLogos/";
		if(System.IO.Directory.Exists(folderPath)){
			filePaths = System.IO.Directory.GetFiles(folderPath);
			numberOfPictures = filePaths.Length;
		}else {
			numberOfPictures = 0;
		}
	}
}
