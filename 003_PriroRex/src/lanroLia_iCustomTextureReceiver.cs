using UnityEngine;


/// INTERFACE -> all gameobject with custom texture must use this interface

/// <summary>
/// Interface to load all custom textures. This textures must be preloaded.
/// </summary>
public interface lanroLia_iCustomTextureReceiver
{

    /// <summary>
    /// Set all necessary sprites in single sprite variables.
    /// </summary>
    /// <param name="allSprites"></param>
    void setCustomSprites(Sprite[] allSprites); 
}
