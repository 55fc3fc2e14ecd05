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
        // DisableOnNotIOS hides the object when not on iOS; DisableOnIOS hides it on iOS.
        bool isIOS = Application.platform == RuntimePlatform.IPhonePlayer;
        if((limitOn == LimitOption.DisableOnNotIOS && !isIOS) || (limitOn == LimitOption.DisableOnIOS && isIOS))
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
