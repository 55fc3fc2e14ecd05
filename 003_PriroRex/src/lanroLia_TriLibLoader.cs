/*
 * Loads 3D model files at run time through TriLib and keeps each resulting GameObject in a
 * dictionary keyed by file path. Init must run first, because it creates that dictionary and
 * stores the manager whose customShaders ChangeShader reads. LoadObject imports, scales, parents,
 * relayers and hides a model, then caches it and applies the requested shader. GetObject returns
 * the cached object or null.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using TriLib;

public class lanroLia_TriLibLoader : MonoBehaviour, lanroLia_iObjectLoader
{
    private Dictionary<string, GameObject> allModels;
    private lanroLia_ObjectLoaderManager loaderManager;

    public GameObject GetObject(string path)
    {         
        if (allModels.ContainsKey(path)) {
            return allModels[path];
        }
        return null;
    }
    public void LoadObject(string path, int shaderIndex)
    {
        // A live cached model is kept. An entry that compares equal to null, such as a GameObject
        // that Unity has destroyed, is dropped and the file is loaded again.
        if (allModels.ContainsKey(path))
        {
            if (allModels[path] != null)
            {
                return;
            }
            else {
                allModels.Remove(path);
            }         
        }

        Debug.Log("Load 3D Model");

        using (var assetLoader = new AssetLoader())
        {
            try
            {
                Debug.Log("Load: " + path);

                var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
                assetLoaderOptions.AutoPlayAnimations = true;

                var modelPath = path;

                Debug.Log("Load obj: " + modelPath);


                var gameObject = assetLoader.LoadFromFile(modelPath, assetLoaderOptions, null);
                // Needs a lanroLia_ObjectScaler on this same GameObject; without one, GetComponent
                // returns null, the call throws, and the catch below turns that into a warning.
                gameObject = GetComponent<lanroLia_ObjectScaler>().Scale3DObject(gameObject,4.0f);
                gameObject.transform.parent = this.transform;
                SetLayerRecursively(gameObject, 16);
                gameObject.SetActive(false);

                // The model is added only after import and setup succeed, so a failed load leaves
                // nothing cached for that path.
                allModels.Add(path, gameObject);
                ChangeShader(path, shaderIndex);
            }           
            catch (Exception S)
            {
                lanroLia_Notification.DelayedWarning(S.ToString());
                Debug.LogError(S.ToString());
            }
        }
    }
    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }
        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
    public Transform GetLoaderTransform()
    {
        return transform;
    }
    public void Init(lanroLia_ObjectLoaderManager loaderManager)
    {
        Debug.Log("Load: init");
        this.allModels = new Dictionary<string, GameObject>();
        this.loaderManager = loaderManager;
    }
    public void ChangeShader(string path, int index)
    {
        // An index of 0 or below keeps the imported materials. Higher values select from
        // loaderManager.customShaders, and the path must already be cached or the dictionary
        // lookup throws.
        if (index >= 1)
        { // if shader index is >= 1 change to lanrolia shader
            
            Debug.Log("Change Shader");

            GameObject obj = allModels[path];
            Renderer[] renderer = obj.GetComponentsInChildren<Renderer>();

            foreach (Renderer r in renderer)
            {
                Material[] materials = r.materials;
                for (int k = 0; k < materials.Length; k++)
                {
                    materials[k].shader = loaderManager.customShaders[index];
                }
            }
        }
    }
}
