using UnityEngine;

/// <summary>
/// Simple interface for different manipulation types
/// </summary>
public interface lanroLia_iGesture   {

    /// <summary>
    /// update per frame
    /// </summary>
    /// <returns></returns>
    bool update();
}
