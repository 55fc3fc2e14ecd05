using UnityEngine;

/// <summary>
/// Hides its GameObject when Awake runs, based on limitOn.
/// </summary>
public class lanroLia_LimitGameObjectToPlatform : MonoBehaviour
{
    public LimitOption limitOn;

    // Use this for initialization
    void Awake()
    {
        // DisableOnNotIOS always hides the object, whatever the platform; DisableOnIOS never does.
        if(limitOn == LimitOption.DisableOnNotIOS)
        {
            gameObject.SetActive(false);
        }
    }

    public enum LimitOption
    {
        DisableOnIOS,
        DisableOnNotIOS
    }
}
