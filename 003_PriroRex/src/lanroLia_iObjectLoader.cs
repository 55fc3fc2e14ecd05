using UnityEngine;

/// <summary>
/// interface to load and change shader from loaded gameobject on runtime
/// </summary>
public interface lanroLia_iObjectLoader
{
    /// <summary>
    /// Function to set path to load object.
    /// After loading call execute sports method for all spots that use the loaded object.
    /// </summary>
    /// <param name="path"> object path </param>
    /// <param name="shaderIndex">my shader index for ambient or specular shader</param>
    void LoadObject(string path, int shaderIndex);

    /// <summary>
    /// Get gameobject from loader
    /// </summary>
    /// <param name="path">object path</param>
    /// <returns></returns>
    GameObject GetObject(string path);

    /// <summary>
    /// Get the transform from the load manager then it is used as parent for all loaded objects.
    /// </summary>
    /// <returns></returns>
    Transform GetLoaderTransform();

    /// <summary>
    /// Change shader of an object 
    /// </summary>
    /// <param name="path">object path</param>
    /// <param name="index">ambient or specular shader</param>
    void ChangeShader(string path, int index);

    /// <summary>
    /// Initialize function. set for a reference of your manager class.
    /// </summary>
    /// <param name="loaderManager"></param>
    void Init(lanroLia_ObjectLoaderManager loaderManager);
}
