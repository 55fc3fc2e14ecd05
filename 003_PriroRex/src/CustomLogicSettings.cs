using UnityEngine;

/// <summary>
/// Settings for custom logic
/// </summary>
public class CustomLogicSettings
{

    public CustomLogicSettings()
    {

    }

    /// <summary>
    /// Defaults to false until set explicitly.
    /// </summary>
    public bool saveAllValues;

}
