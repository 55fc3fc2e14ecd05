/*
 * Finds and loads an asset-bundle scene for a location folder under the tour data path.
 * loadScene(locID) works out the bundle folder and scene name from the files on disk. The props
 * bundle is then read through the WWW cache, AssetBundleManager is pointed at the folder, and the
 * scene is loaded additively. isLoading is set when a load begins and cleared only after the scene
 * load completes, and AssetBundleLoaded reports it to callers.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using AssetBundles;

public class lanroLia_loadAssetbundleR3DScene : MonoBehaviour
{

    private string dataPath;
    private bool isLoading;

    private void Start()
    {
        // Clearing the cache at start makes LoadFromCacheOrDownload, with its fixed version 1,
        // read the current files rather than an earlier cached copy.
        Caching.ClearCache();
    }
    void Awake()
    {
        dataPath = "file://" + lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/";
        Debug.Log("Assetbundle data path: " + dataPath);
    }

    private void Update() {
    }
    public void loadScene(string locID)
    {
        isLoading = true;

        Debug.Log("load r3D Scene");

        string folderPath =  lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + locID + "/";
        string assetFolderName = string.Empty;

        string[] folders  = Directory.GetDirectories(folderPath);
        foreach (string fPath in folders)
        {
            Debug.Log("Folder content: " + fPath);
            // The last subfolder whose path contains AssetBundle wins. If there is none,
            // assetFolderName stays empty and the platform folder is looked up directly under the
            // location.
            if (fPath.Contains("AssetBundle"))
            {
                assetFolderName = Path.GetFileName(fPath);                
            }
            
        }
        string platform = assetFolderName + "/" + Utility.GetPlatformName() + "/";

        string[] files = Directory.Exists(folderPath + platform) ? Directory.GetFiles(folderPath + platform) : new string[0];

        string sceneName = string.Empty;
        foreach (string str in files)
        {
            // The props bundle file gives the scene name, e.g. a file named harborprops yields
            // harbor; .manifest files are skipped.
            if (str.Contains("props") && !str.Contains("manifest")) {
                string name = Path.GetFileName(str);
                sceneName = name.Replace("props", string.Empty);
            }            
        }
        
        // Returns without clearing isLoading, so AssetBundleLoaded keeps returning false after
        // this.
        if (sceneName == string.Empty) {
            Debug.LogError("AssetBundle not named correctly or not found");
            return;
        }
        loadScene(locID, sceneName, assetFolderName);
    }


    public void loadScene(string locID, string sceneName, string assetFolderName)
    {
        StartCoroutine(loadLevelPropsAndScene(locID, sceneName, assetFolderName));
    }
    IEnumerator loadLevelPropsAndScene(string locID, string sceneName, string assetFolderName)
    {
        string propsPath = dataPath + locID + "/"+ assetFolderName +"/" + Utility.GetPlatformName() + "/" + sceneName + "props";
        Debug.Log("Propspathtest: " + propsPath);
        WWW bundleWWW = WWW.LoadFromCacheOrDownload(propsPath, 1);

        yield return bundleWWW;

        // Both branches go on to initialize the manifest and load the scene, so a missing props
        // bundle is logged but does not stop the level load.
        if (bundleWWW.error != null)
        {
            Debug.Log("WWW download had an error:" + bundleWWW.error);
            yield return StartCoroutine(Initialize(locID, assetFolderName));
            yield return StartCoroutine(InitializeLevelAsync(sceneName, true));
        }
        else
        {
            AssetBundle myLoadedAssetBundle = bundleWWW.assetBundle;
            if (myLoadedAssetBundle != null)
            {
                myLoadedAssetBundle.LoadAllAssets();
                // Unload(false) releases the bundle but keeps the objects already loaded from it
                // in memory.
                myLoadedAssetBundle.Unload(false);
            }

            Debug.Log("Download Completed now load level");
            if (myLoadedAssetBundle == null)
            {
                Debug.LogError("Error with Asser Bundle");
            }
            yield return StartCoroutine(Initialize(locID, assetFolderName));
            yield return StartCoroutine(InitializeLevelAsync(sceneName, true));
        }
    }

    protected IEnumerator Initialize(string locID, string assetFolderName)
    {
        // Don't destroy this gameObject as we depend on it to run the loading script.
        DontDestroyOnLoad(gameObject);

        string assetPath = dataPath + locID + "/" + assetFolderName + "/";

        Debug.Log("assetpath: " + assetPath);
        AssetBundleManager.SetSourceAssetBundleURL(assetPath);


        // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
        var request = AssetBundleManager.Initialize();
        if (request != null) { 	yield return StartCoroutine(request);  }
    }

    protected IEnumerator InitializeLevelAsync(string sceneName, bool isAdditive)
    {
        // This is simply to get the elapsed time for this phase of AssetLoading.
        float startTime = Time.realtimeSinceStartup;

        // Load level from assetBundle.
        AssetBundleLoadOperation request = null;
        Debug.Log("Load Scene: " + sceneName);        
        // The scene name doubles as the bundle name, so each bundle must hold a scene of the same
        // name; a null request ends the coroutine with isLoading still set.
        request = AssetBundleManager.LoadLevelAsync(sceneName , sceneName , isAdditive);
        if (request == null) {Debug.Log("Asset not loaded"); yield break;}

        yield return StartCoroutine(request);

        // Calculate and display the elapsed time.
        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.Log("Finished loading scene " + sceneName + " in " + elapsedTime + " seconds");

        isLoading = false;

    }

    public bool AssetBundleLoaded() {

      
        // Returns true before any load starts, because isLoading defaults to false.
        return !isLoading;

    }
   
}
