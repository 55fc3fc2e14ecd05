/*
 * Loads every tour location at startup from folders under the data path. Each location becomes
 * either a movie path or a skybox material built from six JPGs, with a second material when a
 * sibling folder with an "S" suffix exists. Init must run first: it finds the XML component and
 * creates the dictionaries. PreparePanoramaList then walks the XML id list, and later
 * getLocationType, getMaterial and getLocationParameter answer lookups from those dictionaries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
/// <summary>
/// Lanrolia preload panorama loader. Panoramas are Loaded at Start up.
/// </summary>
public class lanroLia_PreloadPanoramaLoader : MonoBehaviour, lanroLia_iPanoramaLoader
{
	private lanroLia_XML xml;
	private String appPath;
    private string setPath;
    private Dictionary<string, Material> materials;
	private Dictionary<string,string> movies;
	private Dictionary<string, Material> icons;


	/// <summary>
	/// Each call replaces all three dictionaries, which drops anything loaded before. The paths are
	/// set only on the first call, while appPath is still null.
	/// </summary>
	public void Init ()
	{
		xml = FindObjectOfType<lanroLia_XML> ();
		if (xml == null) {	
			Debug.LogError ("No lanroLia_XML Component Found!");
		}

		materials = new Dictionary<string, Material> ();
		movies = new Dictionary<string, string> ();
        icons = new Dictionary<string, Material>();
		if (appPath == null) {
            appPath = lanroLia_SceneManager.DataFilePath;
            setPath = appPath +"/"+ lanroLia_SceneManager.DataTourPath;
        }
    }



    public void PreparePanoramaList() {
        string[] idList = xml.getIdList();
        foreach (string id in idList)
        {
            LoadPanoramaFiles(id);
        }
    }

    public void LoadBackgroundMusic(string id){
    }

    /// <summary>
    /// The key stored is the folder's last path segment, which is the id itself when the id has no
    /// slash. Dictionary.Add throws if the same id is loaded twice.
    /// </summary>
    public void LoadPanoramaFiles(string id)
    {
        String directory = setPath + "/" + id + "";
        if (Directory.Exists(directory))
        {
            // A folder without 1.jpg is treated as a movie location: the first .mp4 is used, or
            // else the first .avi. If neither exists, nothing is stored and the id later resolves
            // to realtime.
            if (!File.Exists(directory + "/1.jpg"))
            {
                string[] files = System.IO.Directory.GetFiles(directory, "*.mp4", SearchOption.TopDirectoryOnly);
                if (files.Length > 0)
                {
                    if (Path.GetFileName(files[0]).Contains("stereo"))
                    {
                        movies.Add(new DirectoryInfo(directory).Name, files[0]);
                    }
                    else {
                        movies.Add(new DirectoryInfo(directory).Name, files[0]);
                    }
                }
                else
                {
                    files = System.IO.Directory.GetFiles(directory, "*.avi", SearchOption.TopDirectoryOnly);
                    if (files.Length > 0)
                    {
                        if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
                        {
                            movies.Add(new DirectoryInfo(directory).Name, files[0]);
                        }
                        else {
                            movies.Add(new DirectoryInfo(directory).Name, files[0]);
                        }
                    }
                }
            }
            else
            {
                // Files 1 to 6 map to the faces front, left, back, right, up and down, in that
                // order. Each texture is clamped so that the cube edges do not sample across
                // seams.
                Material mat = new Material(Shader.Find("RenderFX/Skybox"));
                Texture2D[] tex = new Texture2D[6];

                for (int i = 0; i < tex.Length; i++)
                {
                    WWW www = new WWW("file://" + directory + "/" + (i + 1) + ".jpg");
                    www.threadPriority = ThreadPriority.High;
                    tex[i] = www.texture;
                    tex[i].wrapMode = TextureWrapMode.Clamp;
                }
                mat.SetTexture("_FrontTex", tex[0]);
                mat.SetTexture("_BackTex", tex[2]);
                mat.SetTexture("_LeftTex", tex[1]);
                mat.SetTexture("_RightTex", tex[3]);
                mat.SetTexture("_UpTex", tex[4]);
                mat.SetTexture("_DownTex", tex[5]);

                materials.Add(new DirectoryInfo(directory).Name, mat);


                var postfix = "S";
                // A sibling folder named id plus "S" holds the second eye's six faces. For id
                // "12", folder "12S" is stored under key "12S" next to "12".
                if (Directory.Exists(directory + "S"))
                {
                    Material mat2 = new Material(Shader.Find("RenderFX/Skybox"));
                    Texture2D[] tex2 = new Texture2D[6];

                    for (int i = 0; i < tex2.Length; i++)
                    {
                        WWW www = new WWW("file://" + directory + "" + postfix + "/" + (i + 1) + ".jpg");
                        www.threadPriority = ThreadPriority.High;
                        tex2[i] = www.texture;
                        tex2[i].wrapMode = TextureWrapMode.Clamp;
                    }
                    mat2.SetTexture("_FrontTex", tex2[0]);
                    mat2.SetTexture("_BackTex", tex2[2]);
                    mat2.SetTexture("_LeftTex", tex2[1]);
                    mat2.SetTexture("_RightTex", tex2[3]);
                    mat2.SetTexture("_UpTex", tex2[4]);
                    mat2.SetTexture("_DownTex", tex2[5]);

                    materials.Add(new DirectoryInfo(directory).Name + postfix, mat2);
                }
            }
        }
    }

	/// <summary>
	/// Stereo is checked first because a stereo location also has its mono key. For id "12" with
	/// both "12" and "12S" loaded, the result is panoramaStereo. A movie counts as stereo when its
	/// file name contains "stereo" in any case, and any id that is not found falls back to
	/// realtime.
	/// </summary>
	public LocationType getLocationType(string id){

		if (materials.ContainsKey (id + "S")) {
			return LocationType.panoramaStereo;
		} 
		if (materials.ContainsKey (id)) {
			return LocationType.panoramaMono;
		} 
		if (movies.ContainsKey (id)) {
			if (Path.GetFileName(movies[id]).ToLower().Contains("stereo"))
			{
				return LocationType.panoramaVideoStereo;
			}
			else{
				return LocationType.panoramaVideo;
			}
		}
		return LocationType.realtime;
	}

    /// <summary>
    /// Everything is loaded up front, so this ends after one frame without doing any work.
    /// </summary>
    public IEnumerator prepareMaterial(string id, bool urgent = true) { yield return null; }


	/// <summary>
	/// Both lookups throw KeyNotFoundException for an id that was not loaded, so check
	/// getLocationType or IsPanoramaPrepared first.
	/// </summary>
	public Material getMaterial(string id){
		return materials[id];
	}

	public string getLocationParameter(string id){
		return movies[id];
	}

    /// <summary>
    /// Icon paths from the XML are relative to the tour folder. The loop spins until each download
    /// finishes, which blocks the calling frame for as long as the file read takes.
    /// </summary>
    public void loadAllIcons()
    {
        Dictionary<string, string> iconList = xml.getAllIcons();
        foreach (string iconId in iconList.Keys)
        {
            string iconSrc = iconList[iconId];

            WWW www = new WWW("file://" + setPath + "/" + iconSrc);
            www.threadPriority = ThreadPriority.High;
            while (!www.isDone) { }
            Texture2D bild = www.texture;

            // The icon is drawn at 70% opacity with a mid-grey emission, so it stays visible
            // without full lighting.
            Material myIconMat = new Material(Shader.Find("Transparent/VertexLit"));
            myIconMat.color = new Color(1f, 1f, 1f, 0.7f);
            myIconMat.SetColor("_Emission", new Color(0.5803f, 0.5803f, 0.5803f));

            myIconMat.mainTexture = bild;
            icons.Add(iconId, myIconMat);
        }
    }

    public Material getIcon(string iconName)
    {
        return icons[iconName];
    }

    /// <summary>
    /// Besides loaded ids, the literal id "1_0" is always reported as prepared.
    /// </summary>
    public bool IsPanoramaPrepared(string id)
    {
        return (movies.ContainsKey(id) || materials.ContainsKey(id) || id == "1_0");
    }
}
