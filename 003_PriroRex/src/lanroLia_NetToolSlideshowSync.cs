/*
 * Mirrors the leader's slideshow actions to the other conference participants through legacy Unity
 * RPCs. Start registers this instance on the slideshow manager as NetToolSlideSync. The On…
 * methods send an RPC only while the session is live and this player leads with LeadingMode on.
 * Receivers open a hotspot's slideshow directly when they are at the same location. Otherwise they
 * teleport there first and finish in Open, with tmpLocation and tmpId carrying the request across.
 * Shift toggles LeadingMode locally.
 */
using UnityEngine;

public class lanroLia_NetToolSlideshowSync : lanroLia_NetworkFunction
{
    private lanroLia_SceneManager panoMan;
    private lanroLia_PanelControl slideshowPanel;
    private lanroLia_PanelControlSlideshowCustomizer panelCrtlSlideCustom;
    private lanroLia_SlideshowManager slideshowManager;

    private lanroLia_NetToolPanoTeleport teleportTool;

    private lanroLia_NetworkPlayerManager playerMan;
    /// <summary>
    /// Location and hotspot index kept across a teleport so Open can finish the request after
    /// arrival.
    /// </summary>
    string tmpLocation;
    int tmpId;
    string currentLeader;
    /// <summary>
    /// Needs a lanroLia_PanelControlSlideshowCustomizer in the scene plus teleport and player
    /// manager components on this object. The slideshow manager is reached through the customizer
    /// and receives this instance as its sync target.
    /// </summary>
    void Start()
    {
        panoMan = GameObject.FindObjectOfType<lanroLia_SceneManager>();
        panelCrtlSlideCustom = FindObjectOfType<lanroLia_PanelControlSlideshowCustomizer>();
        slideshowPanel = panelCrtlSlideCustom.GetComponent<lanroLia_PanelControl>();
        teleportTool = GetComponent<lanroLia_NetToolPanoTeleport>();
        playerMan = GetComponent<lanroLia_NetworkPlayerManager>();
        slideshowManager = panelCrtlSlideCustom.SlideManager;
        panelCrtlSlideCustom.SlideManager.NetToolSlideSync = this;

    }

    // Update is called once per frame
    void Update()
    {
        // Either Shift key flips the static LeadingMode, which gates every outgoing slideshow RPC
        // below.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
        {
            lanroLia_XML.LeadingMode = !lanroLia_XML.LeadingMode;
            lanroLia_Notification.Info("Multiuser Sync"+((lanroLia_XML.LeadingMode)?"activated" : "deactivated"));
        }
    }

    public override void playerConnected(string id)
    {

    }

    public override void OnLeaderChanged(string old, string leader)
    {
        currentLeader = leader;
    }

    public override void PlayerDisconnected(string id)
    {

    }

    public override void serverStarted()
    {

    }

    /// <summary>
    /// Runs on receivers. At the sender's location, every lanroLia_EditFunction whose hotspotIndex
    /// equals id has SlideShowsWasForced set and its slideshow button triggered. Elsewhere the
    /// player is teleported with rot, and Open is passed as the completion callback.
    /// </summary>
    [RPC]
    public void OpenSlideshow(string locationID, int id,Quaternion rot)
    {
        if(locationID == panoMan.getCurrentLocationId())
        {
            foreach (lanroLia_EditFunction e in FindObjectsOfType<lanroLia_EditFunction>())
            {
                if (e.hotspotIndex == id)
                {
                    lanroLia_SlideshowManager.SlideShowsWasForced = true;
                    e.GetComponent<lanroLia_btnSlideshow>().Command();
                }
            }
        }
        else
        {
            tmpLocation = locationID;
            tmpId = id;
            teleportTool.teleportMe(locationID, rot,Open);

        }
     }

    /// <summary>
    /// Closes only when the receiver is at the same location; id is not used to choose a panel, and
    /// the one slideshow panel fades out.
    /// </summary>
    [RPC]
    public void CloseSlideshow(string locationID, int id)
    {
        if (locationID == panoMan.getCurrentLocationId())
        {
            slideshowPanel.fadeOut();
            lanroLia_SlideshowManager.SlideShowsWasForced = false;
        }

    }
    /// <summary>
    /// Teleport callback: repeats the same-location check with the stored values, so nothing opens
    /// if the teleport ended somewhere else.
    /// </summary>
    public void Open()
    {

            if (tmpLocation == panoMan.getCurrentLocationId())
            {
                foreach (lanroLia_EditFunction e in FindObjectsOfType<lanroLia_EditFunction>())
                {
                    if (e.hotspotIndex == tmpId)
                    {
                    lanroLia_SlideshowManager.SlideShowsWasForced = true;
                    e.GetComponent<lanroLia_btnSlideshow>().Command();
                }
                }
            }
        
    }


    /// <summary>
    /// Location and id are ignored. When the slideshow object is active, autoSlideshow is called
    /// with false and the given page is loaded; a receiver with no active slideshow drops the
    /// change.
    /// </summary>
    [RPC]
    public void SetSlideshowPage(string locationID, int id,int page)
    {
        if(slideshowManager.gameObject.activeInHierarchy)
        {
            slideshowManager.autoSlideshow(false, true);
            slideshowManager.LoadSlide(page, false);

        }
    }


    /// <summary>
    /// Sends only while lanroLia_NetworkManager.isLife is set, and only from the leader in
    /// LeadingMode. rot goes with the RPC so receivers that must teleport get this rotation.
    /// </summary>
    public void OnSlideshowOpened(string locationID, int id, Quaternion rot)
    {
        if(!lanroLia_NetworkManager.isLife)
        {
            return;
        }
        if (playerMan.IsLeader && lanroLia_XML.LeadingMode)
        {
            GetComponent<NetworkView>().RPC("OpenSlideshow", RPCMode.Others, locationID, id,rot);
        }
    }

    public void OnSlideshowClosed(string locationID, int id)
    {
        if (!lanroLia_NetworkManager.isLife)
        {
            return;
        }
        if (playerMan.IsLeader && lanroLia_XML.LeadingMode)
        {
            GetComponent<NetworkView>().RPC("CloseSlideshow", RPCMode.Others, locationID, id);
        }
    }


    /// <summary>
    /// Same gates as above; page is passed on to LoadSlide at each receiver.
    /// </summary>
    public void OnSlideshowChanged(string location, int id, int page)
    {
        if (!lanroLia_NetworkManager.isLife)
        {
            return;
        }
        if (playerMan.IsLeader && lanroLia_XML.LeadingMode)
        {
            GetComponent<NetworkView>().RPC("SetSlideshowPage", RPCMode.Others, location, id, page);
        }
    }

}
