/*
 * A UI button that asks an Android plugin to add a home-screen shortcut for the app; it
 * deactivates itself on Oculus Go at start. On success the button becomes non-interactive, its
 * collider is disabled and its label reads Done!. An exception from the Java calls is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_NativeAddLauncherIcon : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		if (lanroLia_OVRHelper.IsOculusGo)
		{
			gameObject.SetActive(false);
		}
		
	}

	public void AddLauncerIcon()
	{
        Debug.Log("AndroidNativeNotification :: Building Notification");
        try
        {
        	AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaClass iconAdder = new AndroidJavaClass("com.mitetra.vrsandroidplugin.VRSIconAdder");
			// Passes the current activity together with the package and activity names for the
			// shortcut.
			iconAdder.CallStatic("addShortcut", new object[]{activity, "de.miteTra.VRSuiteGearVR", "com.unity3d.player.UnityPlayerActivity"});
			
			Button b = GetComponent<Button>();
			b.interactable = false;
			GetComponent<BoxCollider>().enabled = false;
			
			GetComponentInChildren<Text>().text = "Done!";
        }
        catch (System.Exception e)
        {
            Debug.LogError("AndroidNativeNotification :: ERROR IN METHOD SHOW");
            Debug.LogException(e);
        }
	}
    
}
