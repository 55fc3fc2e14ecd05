/*
 * Decides per panorama whether all features in use are licensed and whether an advertisement is
 * due, and finds a file on disk that represents a location. Validation reads license states from
 * lanroLia_SceneManager.ST and feature grants from LCL, adding a readable reason for each
 * restricted feature to brandingreasons. BrandingReason hands out that list as a new array. Info
 * and purchase requests go to the cpymngr found in Awake along with the caller's handler. Awake
 * must run before the other methods, because they use the objects it looks up.
 */
using System;
using System.Collections.Generic;

using System.IO;

using UnityEngine;
using System.Linq;

public class PanoramaLicenseGate : MonoBehaviour
{
	private cpymngr mngr;
    /// <summary>
    /// Counts only the calls made while ads apply and the hotspot factory is active. With
    /// showAdvRate 2, every second counted call returns true.
    /// </summary>
    int panoChangeCounter = 0;
    int showAdvRate = 2;
    private lanroLia_HotspotFactory hotspotFactory;
    private lanroLia_SceneManager scene;
    /// <summary>
    /// Cleared at the start of each validation that passes the early return. After an early return,
    /// it still holds the reasons from the previous validation.
    /// </summary>
    private List<string> brandingreasons;
    // Use this for initialization
    void Awake()
    {
        mngr = FindObjectOfType<cpymngr>();
        hotspotFactory = FindObjectOfType<lanroLia_HotspotFactory>();
        scene = FindObjectOfType<lanroLia_SceneManager>();
        brandingreasons = new List<string>();
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
    public string[] BrandingReason
    {
        get
        {
            return brandingreasons.ToArray();
        }
    }
    public bool ValidatePanorama(string id)
    {
        return validatePanorama(id);
    }
    /// <summary>
    /// Returns true straight away when Unrestricted, or when there is no valid license at all. In
    /// both cases no reasons are collected.
    /// </summary>
    private bool validatePanorama(string id)
    {
        if(cpymngr.Get(lanroLia_SceneManager.ST,(int)MTS.Unrestricted) || !cpymngr.Get(lanroLia_SceneManager.ST, (int)MTS.HasValidLicense))
            return true;

        brandingreasons.Clear();
        bool validatePano = true;

        // Conference mode applies while in any networked session. Each feature check below is
        // restricted when the state is Locked or when the named feature is not granted.
        if (Network.isServer || Network.isClient)
        {
            bool restricted = cpymngr.Get(lanroLia_SceneManager.ST, (int)MTS.Locked) || !lanroLia_SceneManager.LCL("MULTIUSER");
            if (restricted)
            {
                brandingreasons.Add("Conference Mode");
                validatePano = false;
            }
        }

        //groups
        if (lanroLia_XML.LeadingMode)
        {
            bool restricted = cpymngr.Get(lanroLia_SceneManager.ST, (int)MTS.Locked) || !lanroLia_SceneManager.LCL("MU_SYNC");
            if (restricted)
            {
                brandingreasons.Add("WebMirror Mode");
                validatePano = false;
            }
        }

        if (lanroLia_XML.showGuidedTourArrow)
        {
            bool restricted = cpymngr.Get(lanroLia_SceneManager.ST, (int)MTS.Locked) || !lanroLia_SceneManager.LCL("TOUR_ARROW");
            if (restricted)
            {
                brandingreasons.Add("Guided Tour");
                validatePano = false;
            }
        }

        // All three stereo location types count as stereoscopic content.
        if(scene.getCurrentLocationType() == LocationType.panoramaEquirectStereo || scene.getCurrentLocationType() == LocationType.panoramaStereo || scene.getCurrentLocationType() == LocationType.panoramaVideoStereo)
        {
            bool restricted = cpymngr.Get(lanroLia_SceneManager.ST, (int)MTS.Locked) || !lanroLia_SceneManager.LCL("STEREOSCOPIC");
            if (restricted)
            {
                brandingreasons.Add("Stereoscopic Content");
                validatePano = false;
            }
        }
        // The per-location check always runs, even after earlier failures, so every reason is
        // listed. Example: a guided tour without TOUR_ARROW and an unlicensed location "a1" give
        // false with reasons "Guided Tour" and "Location a1".
        bool checkVis = mngr.validatePanorama(id);
        if (!checkVis)
        {
            brandingreasons.Add("Location " + id);
            validatePano = false;
        }

        return validatePano;

    }
    public bool CheckIfAdvShouldBeShown()
    {
        return checkIfAdvShouldBeShown();
    }

    /// <summary>
    /// Ads apply when Locked, when NOADVERTISMENTS is not granted, or in demo mode. The counter
    /// then advances only while the hotspot factory is active and enabled: counted calls 1, 2 and 3
    /// return false, true and false.
    /// </summary>
    private bool checkIfAdvShouldBeShown()
    {
			if(cpymngr.Get(lanroLia_SceneManager.ST,(int)MTS.Locked)  || !lanroLia_SceneManager.LCL("NOADVERTISMENTS") || lanroLia_SceneManager.DemoMode)
			{
                if(hotspotFactory.isActiveAndEnabled)
                {
                    panoChangeCounter++;

                    if(panoChangeCounter % showAdvRate == 0)
                    {
                        return true;

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
			}
			else
			{
				return false;
			}
    }
    public void RequestPanoramaInformation(IResponseHandler rspnshndlr)
    {
        mngr.GetLicensingInformations(rspnshndlr);
    }
    public string GetAssocitatedFile(string id)
    {
        return getAssocitatedFile(id);
    }
    public void BuyCurrentLocation(IResponseHandler rspnshdnlr)
    {
        mngr.buyCurrentLocationLicense(rspnshdnlr);
    }
    public void BuyAllLocations(IResponseHandler rspnshdnlr)
    {
        mngr.buyAllLocationLicenses(rspnshdnlr);
    }

    /// <summary>
    /// Searches DataFilePath/DataTourPath/id/ in this order: a cube face named 1 with a jpg or jpeg
    /// extension, the first video, the first jpg or png, then the first file under an AssetBundle
    /// folder. Returns null when none is found. "First" follows Directory.GetFiles order, which is
    /// not sorted.
    /// </summary>
    private string getAssocitatedFile(string id)
    {
        string dataPath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath;
        string dir = dataPath + "/" + id + "/";
        string filepath = GetCubefaceFile(dir);
        if(filepath == null)
        {
            string[] videoFiles = GetPanoramaVideos(dir);
            if (videoFiles.Length > 0)
            {
                filepath = videoFiles[0];
            }
            else
            {
                string[] panoramaFiles = GetPanoramaGraphics(dir);
                if (panoramaFiles.Length > 0)
                {
                    filepath = panoramaFiles[0];
                }
                else
                {
                   string[] panoramaFilesZooming = GetAssetBundleFile(dir);
                   if (panoramaFilesZooming.Length > 0)
                   {
                      filepath = panoramaFilesZooming[0];
                   }
                }
            }
        }
        return filepath;
    }
    /// <summary>
    /// Contains is tested on the full path that GetDirectories returns. When several folders match,
    /// the last one wins, and its first subfolder must exist, because GetDirectories(d)[0] is
    /// indexed without a check.
    /// </summary>
    private string[] GetAssetBundleFile(string dir)
    {
        string[] files = new string[0];
        if (Directory.Exists(dir))
        {
            string[] directories = Directory.GetDirectories(dir);

           
            foreach (var d in directories)
            {
                Debug.Log("Looking for asset bundle: " + d);
                if (d.Contains("AssetBundle"))
                    files = Directory.GetFiles(Directory.GetDirectories(d)[0]);                 
            }
        }
       
        return files;
    }
    /// <summary>
    /// The four spellings are tried in order and the first match is returned. On a case-insensitive
    /// file system the first check already matches any spelling.
    /// </summary>
    private string GetCubefaceFile(string dir)
    {
        if (Directory.Exists(dir))
        {
            if (File.Exists(dir + "1.jpg"))
            {
                return dir + "1.jpg";
            }
            else if (File.Exists(dir + "1.JPG"))
            {
                return dir + "1.JPG";
            }
            else if (File.Exists(dir + "1.jpeg"))
            {
                return dir + "1.jpeg";
            }
            else if (File.Exists(dir + "1.JPEG"))
            {
                return dir + "1.JPEG";
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
    private string[] GetPanoramaGraphics(string dir) 
	{
		if (Directory.Exists(dir)) 
		{

			// Extensions are compared in lower case, so "PANO.JPG" counts. Names beginning with a
			// dot are skipped. .jpeg is not matched here, although the cube face lookup accepts
			// it.
			return Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly).Where (s => (s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".png")) && !Path.GetFileName(s).StartsWith(".")).ToArray();
		} 
		else 
		{
			return new string[0];
		}
	}
    private string[] GetPanoramaVideos(string dir)
    {
        if (Directory.Exists(dir))
        {

            // Matches .avi, .mp4 and .m3u in any case and skips names that begin with a dot.
            return Directory.GetFiles(dir, "*.*", SearchOption.TopDirectoryOnly).Where(s => (s.ToLower().EndsWith(".avi") || s.ToLower().EndsWith(".mp4") || s.ToLower().EndsWith(".m3u")) && !Path.GetFileName(s).StartsWith(".")).ToArray();
        }
        else
        {
            return new string[0];
        }
    }
}
