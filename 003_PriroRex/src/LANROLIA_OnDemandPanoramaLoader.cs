/*
 * Classifies each panorama id listed by the lanroLia_XML component by what its folder under the
 * tour data path holds (six cube-face images, mono or stereo; a video; an equirect image; or a
 * platform asset bundle with a props manifest), then loads its content on request. Init must run
 * first, since it finds the XML component, creates the dictionaries and fixes the paths, and then
 * PreparePanoramaList fills locationTypes. Loading runs through LoadPanoramaFiles, either as a
 * coroutine from prepareMaterial or stepped synchronously from getMaterial and
 * getLocationParameter. Each of these three callers destroys the cached materials before it loads.
 * Icons are loaded separately into their own dictionary and are never cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Panotour/Loader/OnDemand Panorama Loader")]
public class lanroLia_OnDemandPanoramaLoader : MonoBehaviour, lanroLia_iPanoramaLoader {
    private lanroLia_XML xml;
    private string appPath;
    private string setPath;
    private Dictionary<string, Material> materials;
    private Dictionary<string, string> movies;
    private Dictionary<string, Material> icons;
    private Dictionary<string, LocationType> locationTypes;
    private long beforeCleanUpHeapSize = 99999999999;

    public void Init() {
        xml = FindObjectOfType<lanroLia_XML>();
        if (xml == null) {
            Debug.LogError("No lanroLia_XML Component Found!");
        }

        materials = new Dictionary<string, Material>();
        movies = new Dictionary<string, string>();
        icons = new Dictionary<string, Material>();
        locationTypes = new Dictionary<string, LocationType>();
        // The paths are set only on the first Init; a later Init keeps them but replaces all four
        // dictionaries with empty ones.
        if (appPath == null) {
            appPath = lanroLia_SceneManager.DataFilePath;
            setPath = appPath + "/" + lanroLia_SceneManager.DataTourPath;
        }
    }

    public void PreparePanoramaList() {
        string[] ids = xml.getIdList();
        foreach (string id in ids) {
            saveLocationType(id);
        }
    }

    private void saveLocationType(string id) {
        string dir = setPath + "/" + id + string.Empty;


        // is no cubemap
        if (GetCubefaceFile(dir) == null) {


            // Cube faces are tested first because they are .jpg files too and would otherwise be
            // taken for an equirect image. After that, videos take precedence over images.
            string[] filePaths = GetPanoramaVideos(dir);


            // Stereo or mono is decided by whether the first returned file name contains "stereo"
            // in any case. Directory.GetFiles does not guarantee order, so a folder with several
            // candidates may be classified from any of them.
            if (filePaths.Length > 0) {
                // video found
                if (Path.GetFileName(filePaths[0]).ToLower().Contains("stereo")) {
                    locationTypes.Add(id, LocationType.panoramaVideoStereo);

                }
                else {
                    locationTypes.Add(id, LocationType.panoramaVideo);

                }
            }
            else {




                filePaths = GetPanoramaGraphics(dir);
                if (filePaths.Length > 0) {

                    // equirect graphics panorama found
                    if (Path.GetFileName(filePaths[0]).ToLower().Contains("stereo")) {
                        locationTypes.Add(id, LocationType.panoramaEquirectStereo);
                    }
                    else {
                        locationTypes.Add(id, LocationType.panoramaEquirect);
                    }
                }
                else {

                    string[] allDirectories;
                    // A missing folder leaves an empty directory list, so no type is recorded for
                    // the id, and getLocationType later warns and rethrows for it.
                    if (Directory.Exists(dir))
                        allDirectories = Directory.GetDirectories(dir);
                    else
                        allDirectories = new string[] { };

                    foreach (string assetbundleDirectory in allDirectories) {
                        if (assetbundleDirectory.Contains("AssetBundle")) {
                            string[] platformDirectories = Directory.GetDirectories(assetbundleDirectory);

                            foreach (string platformDirectory in platformDirectories) {
                                // A platform folder matches when its path contains the name from
                                // AssetBundles.Utility.GetPlatformName() anywhere.
                                if (platformDirectory.Contains(AssetBundles.Utility.GetPlatformName())) {
                                    string[] possibleManifests = Directory.GetFiles(platformDirectory);

                                    foreach (string possibleManifest in possibleManifests) {
                                        if (possibleManifest.Contains("props") && possibleManifest.Contains("manifest")) {
                                            Debug.Log("Found Realtime: " + id);
                                            locationTypes.Add(id, LocationType.realtime);
                                        }
                                    }
                                }

                            }

                        }
                    }
                }

            }

        }
        else {
            // A stereo cube is recognised by a sibling folder named after the id plus "S", for
            // example "12" and "12S".
            if (!Directory.Exists(dir + "S"))
                locationTypes.Add(id, LocationType.panoramaMono);
            else
                locationTypes.Add(id, LocationType.panoramaStereo);
        }
    }

    /// <summary>
    /// Coroutine that mirrors the classification in saveLocationType and stores the result under
    /// the folder's last path segment. It adds nothing if the folder is missing or holds nothing it
    /// recognises, as with realtime content.
    /// </summary>
    private System.Collections.IEnumerator LoadPanoramaFiles(string id) {
        // is equirect  panorama?

        string dir = setPath + "/" + id + string.Empty;
        if (Directory.Exists(dir)) {
            if (GetCubefaceFile(dir) == null) {
                // Search for Video Panoramas
                string[] filePaths = GetPanoramaVideos(dir);

                if (filePaths.Length > 0) {
                    // video found
                    string path = filePaths[0];
                    if (Path.GetFileName(path).ToLower().Contains("stereo")) {
                        // For video, only the file path is kept, not a loaded object, and both
                        // branches store it the same way.
                        movies.Add(new DirectoryInfo(dir).Name, path);
                    }

                    else {
                        movies.Add(new DirectoryInfo(dir).Name, path);
                    }
                }
                else {




                    filePaths = GetPanoramaGraphics(dir);
                    if (filePaths.Length > 0) {

                        // equirect graphics panorama found
                        string pathG = filePaths[0];
                        if (Path.GetFileName(pathG).ToLower().Contains("stereo")) {

                            Material tmpG = new Material(Shader.Find("Unlit/Texture"));
                            lanroLia_WWW wwwG = new lanroLia_WWW("file://" + pathG);
                            wwwG.threadPriority = ThreadPriority.High;
                            yield return wwwG;
                            tmpG.mainTexture = wwwG.textureNoMipMapsNonReadable;
                            tmpG.mainTexture.wrapMode = TextureWrapMode.Clamp;
                            materials.Add(new DirectoryInfo(dir).Name, tmpG);
                            // A stereo equirect keeps one material under two keys, id and id plus
                            // "S", so both eyes share one texture.
                            materials.Add(new DirectoryInfo(dir).Name + "S", tmpG);
                            Debug.Log("PANORAMA: EQUIRECT STEREO WAS FOUND!!");
                        }
                        else {

                            Material tmpG = new Material(Shader.Find("Unlit/Texture"));
                            lanroLia_WWW wwwG = new lanroLia_WWW("file://" + pathG);
                            wwwG.threadPriority = ThreadPriority.High;
                            yield return wwwG;
                            // A failed load is only logged, and the material still receives
                            // whatever texture the request returns.
                            if (!string.IsNullOrEmpty(wwwG.error))
                                Debug.LogError("Couldn't load Equirect: " + wwwG.error);

                            Texture2D loadedTex = wwwG.textureNoMipMapsNonReadable;


                            tmpG.mainTexture = loadedTex;
                            tmpG.mainTexture.wrapMode = TextureWrapMode.Clamp;
                            materials.Add(new DirectoryInfo(dir).Name, tmpG);

                        }
                    }
                }




            }
            else {
                Material tmp = new Material(Shader.Find("RenderFX/Skybox"));


                Texture2D[] textures = new Texture2D[6];

                // The extension comes from face 2, so all twelve faces must use that spelling. For
                // example, 2.JPG leads to loading 1.JPG through 6.JPG.
                string extension = Path.GetExtension(GetCubefaceFile(dir));
                for (int i = 0; i < textures.Length; i++) {
                    string path = "file://" + dir + "/" + (i + 1) + extension;
                    lanroLia_WWW www = new lanroLia_WWW(path);
                    www.threadPriority = ThreadPriority.High;
                    yield return www;
                    Texture2D loadedTex = www.textureNoMipMapsNonReadable;
                    textures[i] = loadedTex;
                    textures[i].wrapMode = TextureWrapMode.Clamp;
                }

                // Face files map as 1 front, 2 left, 3 back, 4 right, 5 up and 6 down, so
                // textures[1] is the left face and textures[2] the back.
                tmp.SetTexture("_FrontTex", textures[0]);
                tmp.SetTexture("_BackTex", textures[2]);
                tmp.SetTexture("_LeftTex", textures[1]);
                tmp.SetTexture("_RightTex", textures[3]);
                tmp.SetTexture("_UpTex", textures[4]);
                tmp.SetTexture("_DownTex", textures[5]);


                materials.Add(new DirectoryInfo(dir).Name, tmp);





                if (Directory.Exists(dir + "S")) {
                    Material tmpS = new Material(Shader.Find("RenderFX/Skybox"));

                    Texture2D[] texturesS = new Texture2D[6];

                    for (int i = 0; i < texturesS.Length; i++) {
                        string path = "file://" + dir + "S/" + (i + 1) + extension;
                        lanroLia_WWW www = new lanroLia_WWW(path);
                        www.threadPriority = ThreadPriority.High;
                        yield return www;
                        Texture2D loadedTex = www.textureNoMipMapsNonReadable;
                        texturesS[i] = loadedTex;
                        texturesS[i].wrapMode = TextureWrapMode.Clamp;
                    }

                    tmpS.SetTexture("_FrontTex", texturesS[0]);
                    tmpS.SetTexture("_BackTex", texturesS[2]);
                    tmpS.SetTexture("_LeftTex", texturesS[1]);
                    tmpS.SetTexture("_RightTex", texturesS[3]);
                    tmpS.SetTexture("_UpTex", texturesS[4]);
                    tmpS.SetTexture("_DownTex", texturesS[5]);
                    materials.Add(new DirectoryInfo(dir).Name + "S", tmpS);
                }
            }
        }
    }

    /// <summary>
    /// Rethrows after a user-visible warning, so callers must still handle KeyNotFoundException for
    /// ids that were never classified.
    /// </summary>
    public LocationType getLocationType(string id) {
        try {
            return locationTypes[id];
        }
        catch (System.Collections.Generic.KeyNotFoundException e) {
            lanroLia_Notification.Warning("Location " + id + " has no valid content");
            throw e;
        }
    }

    public void DebugFreeMemory() {
        Debug.Log("MEMORY ALLOC -- Mono Memory: " + GC.GetTotalMemory(false) + " --- Unity Memory: " + lanroLia_HardwareUtility.GetUsedMemory());
    }

    /// <summary>
    /// Does nothing when urgent is false. Otherwise it destroys every cached material, including
    /// one already loaded for this id, and then waits for LoadPanoramaFiles to finish.
    /// </summary>
    public System.Collections.IEnumerator prepareMaterial(string id, bool urgent = true) {
        if (urgent) {
            // Clean memory, unfortunately
            if (IsCleanUpPossible()) {
                ClearTextureMemory();
            }
            yield return StartCoroutine(LoadPanoramaFiles(id));
        }
    }

    private bool IsCleanUpPossible() {
        return materials.Count > 0;
    }

    /// <summary>
    /// Only materials with _MainTex (the equirect Unlit/Texture ones) have their texture destroyed
    /// directly. Skybox face textures are left to Resources.UnloadUnusedAssets once their material
    /// is gone. Movie paths are not touched.
    /// </summary>
    private void ClearTextureMemory() {
        foreach (var entry in materials) {


            if (entry.Value.HasProperty("_MainTex")) {
                Destroy(entry.Value.mainTexture);
            }
            Destroy(entry.Value);
        }
        materials.Clear();

        Resources.UnloadUnusedAssets();
    }

    public Material getMaterial(string id) {
        if (!materials.ContainsKey(id)) {
            ClearTextureMemory();
            // Runs the loader's steps here and waits on each file, as loadAllIcons does.
            for (var load = LoadPanoramaFiles(id); load.MoveNext(); ) while (load.Current is CustomYieldInstruction && ((CustomYieldInstruction)load.Current).keepWaiting) ;
        }

        // This throws KeyNotFoundException when loading produced no material under this key, for
        // example for a video or realtime id.
        return materials[id];

    }
    /// <summary>
    /// Returns the stored video file path. A miss clears the cached materials first, like
    /// getMaterial, and an id without a video still ends in KeyNotFoundException.
    /// </summary>
    public string getLocationParameter(string id) {
        if (!movies.ContainsKey(id)) {
            ClearTextureMemory();
            for (var load = LoadPanoramaFiles(id); load.MoveNext(); ) while (load.Current is CustomYieldInstruction && ((CustomYieldInstruction)load.Current).keepWaiting) ;
        }
        return movies[id];
    }




    /// <summary>
    /// Loads every icon named by the XML component synchronously, busy-waiting on isDone on the
    /// calling thread. Icon file names are resolved relative to the tour folder, and a repeated
    /// name makes Dictionary.Add throw.
    /// </summary>
    public void loadAllIcons() {
        Dictionary<string, string> allIconFilenames = xml.getAllIcons();

        foreach (string name in allIconFilenames.Keys) {
            string iconFilename = allIconFilenames[name];
            string path = ("file://" + setPath + "/" + iconFilename);
            lanroLia_WWW www = new lanroLia_WWW(path);
            www.threadPriority = ThreadPriority.High;
            while (!www.isDone)
                ;
            Texture2D loadedTex = www.textureNoMipMapsNonReadable;
            Texture2D tmpT = loadedTex;
            Material tmpM = new Material(Shader.Find("Sprites/Default"));
            // Icons are drawn at 70 percent opacity with a fixed grey emission.
            tmpM.color = new Color(1, 1, 1, .7f);
            tmpM.SetColor("_Emission", new Color(0.5803f, 0.5803f, 0.5803f));
            tmpM.mainTexture = tmpT;

            icons.Add(name, tmpM);

        }
    }
    public Material getIcon(string iconName) {
        return icons[iconName];
    }

    /// <summary>
    /// Stereo equirect and stereo cube halves are stored under id plus "S", so they must be checked
    /// with that key separately.
    /// </summary>
    public bool IsPanoramaPrepared(string id) {
        return materials.ContainsKey(id) || movies.ContainsKey(id);
    }

    /// <summary>
    /// Detects a cube set by faces 2 and 6 only, trying four spellings of the extension. It returns
    /// the path of face 2, which the loader uses just for its extension. Mixed spellings such as
    /// 2.jpg with 6.JPG return null.
    /// </summary>
    private string GetCubefaceFile(string dir) {
        dir = dir + "/";
        if (Directory.Exists(dir)) {
            if (File.Exists(dir + "2.jpg") && File.Exists(dir + "6.jpg")) {
                return dir + "2.jpg";
            }
            else if (File.Exists(dir + "2.JPG") && File.Exists(dir + "6.JPG")) {
                return dir + "2.JPG";
            }
            else if (File.Exists(dir + "2.jpeg") && File.Exists(dir + "6.jpeg")) {
                return dir + "2.jpeg";
            }
            else if (File.Exists(dir + "2.JPEG") && File.Exists(dir + "6.JPEG")) {
                return dir + "2.JPEG";
            }

            else {
                return null;
            }
        }
        else {
            return null;
        }
    }


    /// <summary>
    /// Matches .jpg and .png in any case in the top folder only, skipping hidden files whose names
    /// start with a dot. A .jpeg equirect is not matched.
    /// </summary>
    private string[] GetPanoramaGraphics(string dir) {

        if (Directory.Exists(dir)) {
            return Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly).Where(s => (s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".png")) && !Path.GetFileName(s).StartsWith(".")).ToArray();
        }
        else
            return new string[] { };
    }

    /// <summary>
    /// Matches .avi, .mp4 and .m3u in any case in the top folder, also skipping dot-prefixed files.
    /// </summary>
    private string[] GetPanoramaVideos(string dir) {

        if (Directory.Exists(dir)) {
            return Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly).Where(s => (s.ToLower().EndsWith(".avi") || s.ToLower().EndsWith(".mp4") || s.ToLower().EndsWith(".m3u")) && !Path.GetFileName(s).StartsWith(".")).ToArray();
        }
        else
            return new string[] { };
    }
}
