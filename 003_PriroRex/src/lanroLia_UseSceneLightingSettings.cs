/// <summary>
/// Keeps a copy of the global RenderSettings values (fog on or off, fog color and density, ambient
/// light, halo and flare strength, skybox) in serialized fields. updateRenderSettings reads the
/// current global values into the fields, and changeRenderToSceneSettings writes the fields back,
/// so a captured lighting setup can be reapplied. With changeOnAwake set, Awake applies it when the
/// object loads.
/// </summary>
public class lanroLia_UseSceneLightingSettings : UnityEngine.MonoBehaviour
{
    public bool fog ;
    public UnityEngine.Color fogColor;
    public float fogDensity ;
    public UnityEngine.Color ambientLight ;
    public float haloStrength ;
    public float flareStrength ;
    public UnityEngine.Material skybox ;

    public bool changeOnAwake = true;

    void Awake()
    {
        // Awake runs before any Start, so other scripts' Start already sees these settings.
        if (changeOnAwake)
        {
            changeRenderToSceneSettings();
        }
    }

    public void updateRenderSettings()
    {
        fog = UnityEngine.RenderSettings.fog;
        fogColor = UnityEngine.RenderSettings.fogColor;
        fogDensity = UnityEngine.RenderSettings.fogDensity;
        ambientLight = UnityEngine.RenderSettings.ambientLight;
        haloStrength = UnityEngine.RenderSettings.haloStrength;
        flareStrength = UnityEngine.RenderSettings.flareStrength;
        skybox = UnityEngine.RenderSettings.skybox;
    }

    public void changeRenderToSceneSettings()
    {
        UnityEngine.RenderSettings.fog = fog;
        UnityEngine.RenderSettings.fogColor = fogColor;
        UnityEngine.RenderSettings.fogDensity = fogDensity;
        UnityEngine.RenderSettings.ambientLight = ambientLight;
        UnityEngine.RenderSettings.haloStrength = haloStrength;
        UnityEngine.RenderSettings.flareStrength = flareStrength;
        UnityEngine.RenderSettings.skybox = skybox;
    }
}
