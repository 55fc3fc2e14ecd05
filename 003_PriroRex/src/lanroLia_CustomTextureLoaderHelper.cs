/*
 * Loads image files from local disk as Texture2D objects and caches them by path in a static
 * dictionary, so a repeated path returns the same texture.
 */
using System.Collections.Generic;
using UnityEngine;


public class lanroLia_CustomTextureLoaderHelper
{
    private static Dictionary<string, Texture2D> textureBufferDict = new Dictionary<string, Texture2D>();

    public static Texture2D loadTextureAndBuffer(string path)
    {
        // The key is the exact path string, so two differently written paths to one file each load
        // separately.
        if (textureBufferDict.ContainsKey(path))
        {
            Debug.Log("Texture already loaded: " + path);
            return textureBufferDict[path];
        }
        WWW www = new WWW("file://" + path);
        www.threadPriority = ThreadPriority.High; //https://docs.unity3d.com/ScriptReference/WWW.html
        // Loops until loading finishes, so the texture is ready before the method returns.
        while (!www.isDone) { }
        Texture2D tex = www.texture;
        tex.wrapMode = TextureWrapMode.Clamp;
        textureBufferDict.Add(path, tex);
        return tex;
    }
}
