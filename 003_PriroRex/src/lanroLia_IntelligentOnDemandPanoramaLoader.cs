/*
 * Sorts each tour id into a location kind from the files on disk, then caches what that kind
 * needs: six-face skybox materials for still panoramas, a movie file path for videos, and icon
 * materials. Init must run first, because it finds the XML component and creates the caches;
 * PreparePanoramaList then classifies every id that the XML lists. prepareMaterial loads the faces
 * asynchronously and waits on the shared isLoading flag, while getMaterial clears the cache and
 * loads synchronously. A stereo panorama reads a sibling folder named with a trailing "S" and is
 * cached under the id plus "S".
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class lanroLia_IntelligentOnDemandPanoramaLoader : MonoBehaviour, lanroLia_iPanoramaLoader
{
	private lanroLia_XML xml;

	private string appPath;

	private string setPath;

	private Dictionary<string, Material> materials;

	private Dictionary<string, string> movies;

	private Dictionary<string, Material> icons;

	private Dictionary<string, LocationType> locationTypes;

	/// <summary>
	/// Raised by prepareMaterial when the requested material is not cached, and lowered at the end
	/// of loadMaterialAsync or for non-panorama types; getMaterial skips its synchronous reload
	/// while it is set.
	/// </summary>
	private bool isLoading;

	public string CurrentyLoading;

	public void Init()
	{
		xml = FindObjectOfType<lanroLia_XML>();
		if (xml == null)
		{
			Debug.LogError("No lanroLia_XML Component Found!");
		}
		materials = new Dictionary<string, Material>();
		movies = new Dictionary<string, string>();
		icons = new Dictionary<string, Material>();
		locationTypes = new Dictionary<string, LocationType>();
		// The paths are resolved only on the first call, so a later Init call keeps the earlier
		// paths but still resets all four caches.
		if (appPath == null)
		{
			appPath = lanroLia_SceneManager.DataFilePath;
			setPath = appPath + "/" + lanroLia_SceneManager.DataTourPath;
		}
	}

	public void PreparePanoramaList()
	{
		string[] idList = xml.getIdList();
		string[] array = idList;
		foreach (string id in array)
		{
			saveLocationType(id);
		}
	}

	/// <summary>
	/// A missing folder means realtime. A 1.jpg means a still panorama, which is stereo when a
	/// sibling folder with "S" appended exists: id "hall" checks "hall/1.jpg" and "hallS".
	/// Otherwise the first mp4, or failing that the first avi, decides the kind, and the location
	/// is stereo video when that file name contains "stereo". A folder with neither gets no entry.
	/// </summary>
	private void saveLocationType(string id)
	{
		string locationDir = setPath + "/" + id;
		if (!Directory.Exists(locationDir))
		{
			locationTypes.Add(id, LocationType.realtime);
			return;
		}
		if (!File.Exists(locationDir + "/1.jpg"))
		{
			string[] files = Directory.GetFiles(locationDir, "*.mp4");
			if (files.Length > 0)
			{
				if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
				{
					locationTypes.Add(id, LocationType.panoramaVideoStereo);
				}
				else
				{
					locationTypes.Add(id, LocationType.panoramaVideo);
				}
			}
			else
			{
				files = Directory.GetFiles(locationDir, "*.avi");
				if (files.Length > 0)
				{
					if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
					{
						locationTypes.Add(id, LocationType.panoramaVideoStereo);
					}
					else
					{
						locationTypes.Add(id, LocationType.panoramaVideo);
					}
				}
			}
		}
		else if (!Directory.Exists(locationDir + "S"))
		{
			locationTypes.Add(id, LocationType.panoramaMono);
		}
		else
		{
			locationTypes.Add(id, LocationType.panoramaStereo);
		}
	}

	private void LoadPanoramaFiles(string id)
	{
		string locationDir = setPath + "/" + id;
		if (!Directory.Exists(locationDir))
		{
			Debug.Log("No directory found, assuming its realtime 3d");
			return;
		}
		if (!File.Exists(locationDir + "/1.jpg"))
		{
			string[] files = Directory.GetFiles(locationDir, "*.mp4");
			if (files.Length > 0)
			{
				if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
				{
					movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
				}
				else
				{
					movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
				}
			}
			else
			{
				files = Directory.GetFiles(locationDir, "*.avi");
				if (files.Length > 0)
				{
					if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
					{
						movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
					}
					else
					{
						movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
					}
				}
			}
		}
		else
		{
			StartCoroutine(loadMaterialAsync(id, locationDir));
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for any id that PreparePanoramaList did not classify.
	/// </summary>
	public LocationType getLocationType(string id)
	{
		return locationTypes[id];
	}

	public IEnumerator prepareMaterial(string id, bool urgent = true)
	{
		if (isLoading && CurrentyLoading == id)
		{
			yield return null;
		}
		// Iterates over a copy of the keys so that removal is allowed, and drops entries until
		// five or fewer remain; with eight cached materials, three are removed.
		foreach (string key in new List<string>(materials.Keys))
		{
			if (materials.Count > 5)
			{
				materials.Remove(key);
			}
		}
		Resources.UnloadUnusedAssets();
		// Counts as loading only when the id has no cached material yet.
		isLoading = !materials.ContainsKey(id);
		if (getLocationType(id) == LocationType.panoramaMono)
		{
			if (!materials.ContainsKey(id))
			{
				Debug.Log("PREPARE MONO PANORAMA " + id);
				LoadPanoramaFiles(id);
			}
		}
		else if (getLocationType(id) == LocationType.panoramaStereo)
		{
			if (!materials.ContainsKey(id))
			{
				LoadPanoramaFiles(id);
			}
		}
		else
		{
			isLoading = false;
		}
		while (isLoading) yield return null;
	}

	/// <summary>
	/// Loads the six face images one at a time through WWW at low thread priority, yielding on each
	/// request so that the frame is not blocked.
	/// </summary>
	private IEnumerator loadMaterialAsync(string id, string dir)
	{
		Debug.Log("A SYNC STUFF");
		Material tmp = new Material(Shader.Find("RenderFX/Skybox"));
		Texture2D[] textures = new Texture2D[6];
		for (int i = 0; i < textures.Length; i++)
		{
			WWW www = new WWW("file://" + dir + "/" + (i + 1) + ".jpg");
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			textures[i] = www.texture;
			textures[i].wrapMode = TextureWrapMode.Clamp;
		}
		// The face mapping is 1.jpg front, 2.jpg left, 3.jpg back, 4.jpg right, 5.jpg up and 6.jpg
		// down.
		tmp.SetTexture("_FrontTex", textures[0]);
		tmp.SetTexture("_BackTex", textures[2]);
		tmp.SetTexture("_LeftTex", textures[1]);
		tmp.SetTexture("_RightTex", textures[3]);
		tmp.SetTexture("_UpTex", textures[4]);
		tmp.SetTexture("_DownTex", textures[5]);
		// Keyed by the folder's own name, which equals the id because the folder is setPath plus
		// "/" plus id.
		materials.Add(new DirectoryInfo(dir).Name, tmp);
		if (Directory.Exists(dir + "S"))
		{
			Material tmpS = new Material(Shader.Find("RenderFX/Skybox"));
			Texture2D[] texturesS = new Texture2D[6];
			for (int j = 0; j < texturesS.Length; j++)
			{
				WWW www2 = new WWW("file://" + dir + "S/" + (j + 1) + ".jpg");
				www2.threadPriority = ThreadPriority.Low;
				yield return www2;
				texturesS[j] = www2.texture;
				texturesS[j].wrapMode = TextureWrapMode.Clamp;
			}
			tmpS.SetTexture("_FrontTex", texturesS[0]);
			tmpS.SetTexture("_BackTex", texturesS[2]);
			tmpS.SetTexture("_LeftTex", texturesS[1]);
			tmpS.SetTexture("_RightTex", texturesS[3]);
			tmpS.SetTexture("_UpTex", texturesS[4]);
			tmpS.SetTexture("_DownTex", texturesS[5]);
			materials[new DirectoryInfo(dir).Name + "S"] = tmpS;
		}
		Debug.Log("A SYNC STUFF IS DONE!!");
		// Cleared only after the stereo material is stored as well, so a waiting prepareMaterial
		// sees both entries.
		isLoading = false;
	}

	public Material getMaterial(string id)
	{
		// A miss while no async load is running empties the whole material cache and loads this id
		// synchronously; a miss during a load goes straight to the lookup and throws
		// KeyNotFoundException.
		if (!materials.ContainsKey(id) && !isLoading)
		{
			Resources.UnloadUnusedAssets();
			materials.Clear();
			forceLoadPanoramaFilesNow(id);
		}
		return materials[id];
	}

	public string getLocationParameter(string id)
	{
		// On a miss, fills movies by scanning the location folder for its first mp4 or avi file.
		if (!movies.ContainsKey(id))
		{
			LoadPanoramaFiles(id);
		}
		return movies[id];
	}

	public void loadAllIcons()
	{
		Dictionary<string, string> allIcons = xml.getAllIcons();
		foreach (string key in allIcons.Keys)
		{
			string iconFile = allIcons[key];
			WWW iconRequest = new WWW("file://" + setPath + "/" + iconFile);
			iconRequest.threadPriority = ThreadPriority.High;
			while (!iconRequest.isDone)
			{
			}
			Texture2D texture = iconRequest.texture;
			Material material = new Material(Shader.Find("Transparent/VertexLit"));
			// Icons get a white tint at 70 percent opacity and a fixed grey emission color.
			material.color = new Color(1f, 1f, 1f, 0.7f);
			material.SetColor("_Emission", new Color(0.5803f, 0.5803f, 0.5803f));
			material.mainTexture = texture;
			icons.Add(key, material);
		}
	}

	public Material getIcon(string iconName)
	{
		return icons[iconName];
	}

	public bool IsPanoramaPrepared(string id)
	{
		// Returns true when either a movie path or a material is cached under the id; a stereo
		// material stored under the id plus "S" does not count on its own.
		return movies.ContainsKey(id) || materials.ContainsKey(id);
	}

	/// <summary>
	/// The synchronous form of LoadPanoramaFiles reads each WWW request's texture at once, without
	/// yielding, at high thread priority. getMaterial clears the material cache before calling it,
	/// so these Add calls do not meet an existing key on that path.
	/// </summary>
	private void forceLoadPanoramaFilesNow(string id)
	{
		string locationDir = setPath + "/" + id;
		if (!Directory.Exists(locationDir))
		{
			return;
		}
		if (!File.Exists(locationDir + "/1.jpg"))
		{
			string[] files = Directory.GetFiles(locationDir, "*.mp4");
			if (files.Length > 0)
			{
				if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
				{
					movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
				}
				else
				{
					movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
				}
			}
			else
			{
				files = Directory.GetFiles(locationDir, "*.avi");
				if (files.Length > 0)
				{
					if (Path.GetFileName(files[0]).ToLower().Contains("stereo"))
					{
						movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
					}
					else
					{
						movies.Add(new DirectoryInfo(locationDir).Name, files[0]);
					}
				}
			}
		}
		else
		{
			Material material = new Material(Shader.Find("RenderFX/Skybox"));
			Texture2D[] faceTextures = new Texture2D[6];
			for (int i = 0; i < faceTextures.Length; i++)
			{
				WWW faceRequest = new WWW("file://" + locationDir + "/" + (i + 1) + ".jpg");
				faceRequest.threadPriority = ThreadPriority.High;
				faceTextures[i] = faceRequest.texture;
				faceTextures[i].wrapMode = TextureWrapMode.Clamp;
			}
			material.SetTexture("_FrontTex", faceTextures[0]);
			material.SetTexture("_BackTex", faceTextures[2]);
			material.SetTexture("_LeftTex", faceTextures[1]);
			material.SetTexture("_RightTex", faceTextures[3]);
			material.SetTexture("_UpTex", faceTextures[4]);
			material.SetTexture("_DownTex", faceTextures[5]);
			materials.Add(new DirectoryInfo(locationDir).Name, material);
			if (Directory.Exists(locationDir + "S"))
			{
				Material stereoMaterial = new Material(Shader.Find("RenderFX/Skybox"));
				Texture2D[] stereoFaceTextures = new Texture2D[6];
				for (int j = 0; j < stereoFaceTextures.Length; j++)
				{
					WWW stereoFaceRequest = new WWW("file://" + locationDir + "S/" + (j + 1) + ".jpg");
					stereoFaceRequest.threadPriority = ThreadPriority.High;
					stereoFaceTextures[j] = stereoFaceRequest.texture;
					stereoFaceTextures[j].wrapMode = TextureWrapMode.Clamp;
				}
				stereoMaterial.SetTexture("_FrontTex", stereoFaceTextures[0]);
				stereoMaterial.SetTexture("_BackTex", stereoFaceTextures[2]);
				stereoMaterial.SetTexture("_LeftTex", stereoFaceTextures[1]);
				stereoMaterial.SetTexture("_RightTex", stereoFaceTextures[3]);
				stereoMaterial.SetTexture("_UpTex", stereoFaceTextures[4]);
				stereoMaterial.SetTexture("_DownTex", stereoFaceTextures[5]);
				materials.Add(new DirectoryInfo(locationDir).Name + "S", stereoMaterial);
			}
		}
	}
}
