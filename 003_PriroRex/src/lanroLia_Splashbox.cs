/*
 * Runs the splash sequence once from Start. If an internet connection is found, it first waits for
 * the slideshow download coroutine and then waits secondsWait more. It fades the menu panel in
 * unless an automatic hosting or joining option is set, starts the network server search and
 * finally destroys its own GameObject. It needs a lanroLia_CameraManager, a lanroLia_NetworkMenu
 * and a lanroLia_SlideshowDownloadingTool in the scene.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class lanroLia_Splashbox : MonoBehaviour

{
    double timer;
    public lanroLia_PanelControl panelCrtl;
    private lanroLia_CameraManager pm;
    private lanroLia_NetworkMenu networkMenu;
    /// <summary>
    /// This wait comes after any download, so the splash lasts the download time plus these
    /// seconds.
    /// </summary>
    private float secondsWait = 4;
    private bool go = false;
    private bool hswisdismissed = true;
    private bool once = false;

    private lanroLia_SlideshowDownloadingTool slideDownloadTool;

    // Use this for initialization
    void Start()
    {
        pm = FindObjectOfType<lanroLia_CameraManager>();
        networkMenu = FindObjectOfType<lanroLia_NetworkMenu>();
        slideDownloadTool = FindObjectOfType<lanroLia_SlideshowDownloadingTool>();
        StartCoroutine("SplashActions");
    }

    IEnumerator SplashActions()
    {
        Debug.Log("Splash Screen Actions Started");

        var y = pm.CenterCamera.transform.rotation.eulerAngles.y;

        var startTime = Time.realtimeSinceStartup;

        if(lanroLia_XML.debugOutput)
            lanroLia_Notification.DelayedInfo("Debug Mode is enabled. Press F12 to send a report to our customer services.");

        if (lanroLia_InternetConnectionCheck.HasInternetConnection())
        {
            Debug.Log("Starting Slideshow Download");
            yield return slideDownloadTool.RunDownloadCoroutine();
            
            Debug.Log("Slideshow Download has finished or wasn't needed.");
        }

        var difference = Time.realtimeSinceStartup - startTime;
        Debug.Log("Splash Screen waiting for Seconds: " + secondsWait);

        if (secondsWait > 0)
        {
            
            yield return new WaitForSeconds(secondsWait);
        }

        Debug.Log("Splash Screen Actions has waited and is now switching to Menu");

        if (lanroLia_XML.spectatorMode)
        {
            // Spectator mode blocks hotspots from running; this needs a lanroLia_HotspotExecuter
            // in the scene.
            FindObjectOfType<lanroLia_HotspotExecuter>().AllowExecution = false;
        }

        if (!lanroLia_XML.automaticHostServer && !lanroLia_XML.autoJoin && !lanroLia_XML.ipJoin)
        {
            panelCrtl.fadeIn();
        }
        else
        {
            Debug.Log("In Automatik Mode");
        }
    

        networkMenu = FindObjectOfType<lanroLia_NetworkMenu>();

        // Called in every mode, including the automatic ones where the panel stays hidden.
        networkMenu.StartServerSearchAndSetup();
        
        yield return new WaitForSeconds(0.3f);

        Destroy(gameObject);

        Debug.Log("Splash Screen Actions are done.");
        yield break;
    }


    void Update()
    {
    }
}
