using UnityEngine;

/// <summary>
/// make it possible to change the color by eventsystem
/// </summary>
public interface lanroLia_iCustomColorReceiver
{
    /// <summary>
    /// set a new color for texture
    /// </summary>
    /// <param name="textureName"></param>
    /// <param name="color"></param>
    void SetCustomColor(string textureName, Color color);
}
