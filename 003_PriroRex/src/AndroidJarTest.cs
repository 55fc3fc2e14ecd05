/*
 * On each left mouse press, calls the current Unity Android activity's shareText with a fixed
 * subject and body, so that activity class must provide a shareText(String, String) method.
 */
using UnityEngine;

public class AndroidJarTest : MonoBehaviour {

    private string subject = "WORD-O-MAZE";
    private string body = "PLAY THIS AWESOME. GET IT ON THE PLAYSTORE";

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            callShareApp();

        }

    }


    public void callShareApp(){
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        currentActivity.Call("shareText", subject, body);

    }

}
