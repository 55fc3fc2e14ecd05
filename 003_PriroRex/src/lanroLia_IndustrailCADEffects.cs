using UnityEngine;

public class lanroLia_IndustrailCADEffects : MonoBehaviour
{
    public GameObject pointLightForReflexion;

    UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion[] oclusionScripts;

    // Use this for initialization
    void Start()
    {
        // The occlusion scripts are collected once here; ones added later are not switched by
        // these methods.
        oclusionScripts = this.GetComponentsInChildren<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    public void activateOnlyLight()
    {
        foreach (var script in oclusionScripts)
        {
            script.enabled = false;
        }

        pointLightForReflexion.SetActive(true);
    }

    /// <summary>
    /// Kept to one parameter so it can be bound to a UnityEvent.
    /// </summary>
    public void activateEffects(bool enable) //function to turn on or off must not have multiple parameters to work with on  update the UnityEvent
    {
        foreach (var script in oclusionScripts)
        {
            script.enabled = enable;
        }
        pointLightForReflexion.SetActive(enable);
    }
}
