/*
 * Drives a slideshow surface that shows pictures, videos and web pages taken from a folder plus
 * optional browser URLs, with stereo splitting, aspect-fitted scaling and hotspots. setSlideShow
 * resolves the folder into the static logoPath and calls reloadSlides. reloadSlides builds the
 * index-to-path map filePaths and loads slide 0 through LoadSlide. LoadSlide picks a branch by
 * extension: pictures load in the loadTexureLowMemory coroutine, videos go to the movie manager,
 * and anything else is treated as a web page. Every branch ends in applyTexture, which either
 * shows the browser or sets UV halves through asignMaterial, rescales the transform from initScale
 * and respawns hotspots. Autoplay is a flag plus a pending Invoke of next, and any manual step
 * cancels it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Net.Cache;
using CielaSpike;

public class lanroLia_SlideshowManager : MonoBehaviour, lanroLia_iCustomTextureReceiver
{

    /// <summary>
    /// Static, so every instance shares the folder last resolved by setSlideShow. reloadSlides
    /// lists this directory, and the exact value "STREAMINGASSETS" switches to a single packaged
    /// Android image.
    /// </summary>
    public static string logoPath;
    public Texture2D defaultTexture;
    public GameObject SlideSpotPrefab;
    public GameObject playPauseButton, slideSpotParent;
    public UnityEngine.UI.Image playPauseButtonImage;
    public Sprite playTexture, pauseTexture;
    public lanroLia_MovieManager movie;
    public GameObject stereoPanel, videoControls, browser;
    public LANROLIA_BrowserChangeURL changeURLBrowser;
    public GameObject buttonLeft, buttonRight;

    public static bool SlideShowsWasForced = false;
    public lanroLia_PanelControlSlideshowCustomizer PanelControlCustomizer;

    /// <summary>
    /// Hotspot objects from the previous SpawnSlideSpots call; they are destroyed and the list
    /// cleared before each new spawn.
    /// </summary>
    private List<GameObject> spawnedSpots = new List<GameObject>();

    /// <summary>
    /// Hotspot definitions keyed by bare file name without directory, matched against the file name
    /// of currenfile. A setSlideShow call that passes null keeps the previous map.
    /// </summary>
    private Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>> slideSpots;
    public bool r3D;
    public String r3Dpath;
    public static string appPath = null;
    //defines the type of slide currently shown. The scaling depends on it
    private enum slideType { monoPic, monoVid, picStereoH, picStereoV, vidStereoH, vidStereoV, unkownPicStereo, unkownVidStereo, website }
    public string currenfile = string.Empty;

    /// <summary>
    /// Factor on the texture width that applyTexture uses to get the per-eye aspect: 0.5 halves the
    /// width for side-by-side pictures and 2 doubles it for top-bottom ones. asignMaterial
    /// overwrites it from the slide type just before the scaling math runs.
    /// </summary>
    private float ratioAdjust = 1f;
    /// <summary>
    /// Baseline scale, captured once while still zero. Every applyTexture derives the new
    /// localScale from it, so it has to be taken before any slide rescales the transform.
    /// </summary>
    private Vector3 initScale = Vector3.zero;
    /// <summary>
    /// Maps slide index to a local path or URL. Browser URLs keep their own keys and folder files
    /// fill the free keys, so sparse browser keys can leave gaps.
    /// </summary>
    private Dictionary<int, string> filePaths;
    /// <summary>
    /// Index of the slide whose content is actually loaded; -1 before the first load. It differs
    /// from slideIndex, which moves on navigation before a picture finishes loading.
    /// </summary>
    private int textureIndex = -1;
    /// <summary>
    /// Set once init has run, so the movie lookup and renderer registration happen only once even
    /// though both Start and LoadSlide can trigger init.
    /// </summary>
    private bool init_lock = false;
    private Vector3 initScaleMultiplicator;
    private bool autoStart = false;

    private String url = String.Empty;
    private bool showNextAndBackButton = true;

    public lanroLia_NetToolSlideshowSync NetToolSlideSync;
    public GameObject buttonPlayPauseParent;

    /// <summary>
    /// Reports the loaded slide (textureIndex), not the navigation position.
    /// </summary>
    public int CurrentSlideIndex {
        get { return textureIndex; }
    }


    /// <summary>
    /// Seconds each picture stays up during autoplay; passed to Invoke("next", ...).
    /// </summary>
    private float pictureTime;
    public Texture2D localTexture;
    /// <summary>
    /// Navigation position used by next, last and checkButtonColors; reset to 0 by reloadSlides.
    /// </summary>
    private int slideIndex = 0;
    private slideType currentType = slideType.monoPic;
    private lanroLia_CameraManager cameraManager;
    public lanroLia_btnLoadLoc btnLoadLoc;
    public UnityEngine.UI.Image buttonRightImage, buttonLeftImage;
    public lanroLia_ChooseSlideshowCollider chooseSlideShowCollider;
    private lanroLia_btnSlideshow currentSlideshowButton;

    /// <summary>
    /// Searches for the movie manager anywhere under the parent, siblings included. It applies the
    /// current material layout, then registers this surface and the stereo panel with the movie so
    /// video frames render on both. LoadSlide calls it lazily because Start's r3D path reaches
    /// LoadSlide before Start's own init call.
    /// </summary>
    private void init()
    {


        if (init_lock)
        {
            return;
        }

        movie = transform.parent.GetComponentInChildren<lanroLia_MovieManager>();

        if (movie == null)
        {
            Debug.LogError("NO MOVIE PLAYER DEFINED");
        }
        

        init_lock = true;
        asignMaterial();
        if (movie != null)
        {
            movie.AddObjToRenderer(this.gameObject);
            movie.AddObjToRenderer(stereoPanel);
        }
    }

   

    /// <summary>
    /// True while autoplay runs. LoadSlide reads it to schedule the next picture, and
    /// nextPictureOrVideoIfAutoPlayIsOn reads it after a video ends.
    /// </summary>
    bool isCurrentlyPlaying = false;

    /// <summary>
    /// With instantChange the first advance happens at once. setSlideShow passes false so the slide
    /// loaded by reloadSlides shows first and the timer set in LoadSlide does the advancing.
    /// Disabling cancels a pending Invoke of next by its string name, so renaming next would break
    /// both Invoke and CancelInvoke.
    /// </summary>
    public void autoSlideshow(bool active, bool instantChange = true)
    {

        isCurrentlyPlaying = active;

        if (active)
        {
            playPauseButtonImage.sprite = pauseTexture;
            if (instantChange)
            {
                next();
            }
        }
        else
        {
            playPauseButtonImage.sprite = playTexture;
            CancelInvoke("next");
        }
    }

    private void Awake()
    {
        

        // A scale already captured is kept, because applyTexture rewrites localScale and a later
        // capture would take a slide's scale as the baseline.
        if (initScale == Vector3.zero)
        { 
            initScale = transform.localScale;

        }
    }
    private void Start()
    {
        if (r3D)
        {
            // r3D mode loads r3Dpath relative to the data tour folder (local is false), with
            // autoplay off and no hotspots or browser URLs.
            setSlideShow(r3Dpath, false, 0f, null, null, false, false, string.Empty, string.Empty, false, true, null);
        }



        if (!init_lock)
        {
            init();
        }
        cameraManager = FindObjectOfType<lanroLia_CameraManager>();
        
    }

    Dictionary<string, List<lanroLia_SlideshowSpot>> allToggleGroups;

    

    void Update()
    {
           
        // Fires when a playing video lasting at least half a second is in its last 0.5 s and a
        // slideshow button was supplied; for a 10 s video this is from t = 9.5. The duration floor
        // matters because a zero duration would satisfy the time test immediately.
        if (movie != null && currentSlideshowButton != null && movie.isPlaying() && movie.GetDuration() >= 0.5f && movie.GetTime() >= movie.GetDuration() - 0.5f && movie.isPlaying())
        {
            currentSlideshowButton.onVideoEnd();
            nextPictureOrVideoIfAutoPlayIsOn();
        }
    }

    /// <summary>
    /// Greys the left button on the first entry and the right one on the last. With 3 entries, left
    /// is grey at index 0 and right at index 2, since 2 &gt; 3 - 2. It reads filePaths.Count, so
    /// filePaths must exist whenever buttonLeftImage is set.
    /// </summary>
    public void checkButtonColors()
    {
        if (buttonLeftImage != null)
        {
            if (slideIndex == 0)
            {
                buttonLeftImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
            else
            {

                buttonLeftImage.color = new Color(1, 1, 1);
            }

            if (slideIndex > filePaths.Count - 2)
            {
                buttonRightImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
            else
            {

                buttonRightImage.color = new Color(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// A manual step stops autoplay first, cancelling the pending timed advance so it cannot skip a
    /// slide right after the user moves.
    /// </summary>
    public void manuelNext()
    {
        autoSlideshow(false);
        next();
    }

    public void manuelLast()
    {
        autoSlideshow(false);
        last();
    }

    /// <summary>
    /// Wraps past the last index back to 0. With no filePaths it stays at index 0.
    /// </summary>
    private void next()
    {
        slideIndex++;

        if (filePaths == null)
        {
            slideIndex = 0;
        }
        else if (slideIndex > filePaths.Count - 1)
        {
            slideIndex = 0;
        }
        LoadSlide(slideIndex, true);
    }

    /// <summary>
    /// Wraps from 0 to the last index; this needs filePaths to be set.
    /// </summary>
    private void last()
    {
        slideIndex--;
        if (slideIndex < 0)
        {
            slideIndex = filePaths.Count - 1;
        }
        LoadSlide(slideIndex, true);
    }

    /// <summary>
    /// Does a case-insensitive substring match on each stored path and takes the first hit in
    /// enumeration order, so "slide1" also matches "slide10.jpg". With no match nothing changes.
    /// </summary>
    public void LoadSlide(string pictureName)
    {
        foreach (KeyValuePair<int, string> KVP in filePaths)
        {
            Debug.Log("Looking to load specific picture: " + KVP.Value);
            if (KVP.Value.ToLower().Contains(pictureName.ToLower()))
            {
                slideIndex = KVP.Key;
                LoadSlide(slideIndex, true);
                return;
            }
        }
    }


    public void ResetTextures()
    {
        GetComponent<Renderer>().material.mainTexture = defaultTexture;
        stereoPanel.GetComponent<Renderer>().material.mainTexture = defaultTexture;
    }

    /// <summary>
    /// Showing a web page hides both renderers so the browser is the only visible surface; turning
    /// it off restores them.
    /// </summary>
    private void setBrowser(bool activate, string url)
    {
        if (activate)
        {
            GetComponent<Renderer>().enabled = false;
            stereoPanel.GetComponent<Renderer>().enabled = false;
            browser.SetActive(true);
            changeURLBrowser.loadURL(url);
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
            stereoPanel.GetComponent<Renderer>().enabled = true;
            browser.SetActive(false);
        }

    }

    /// <summary>
    /// Reloads only when nothing is loaded, the index changed or forceLoad is set, and every
    /// internal caller passes true. The movie is stopped even when no reload happens, and the
    /// button colours follow slideIndex, which next and last have already moved.
    /// </summary>
    public void LoadSlide(int index, bool forceLoad)
    {

       

        checkButtonColors();
        if (!init_lock)
        {
            init();
        }
        if (movie != null)
        {
            movie.Stop();
        }



        try
        {
            if (localTexture == null || textureIndex != index || forceLoad)
            {

                if (filePaths != null)
                {
                    if (filePaths.ContainsKey(index))
                    {
                        // A missing key leaves url empty, which matches neither extension test and
                        // is therefore handled as a web page.
                        url = filePaths[index];
                    }
                    else
                    {
                        url = String.Empty;
                    }

                    gameObject.layer = 12;
                    stereoPanel.layer = 13;




                    Debug.Log("Im Loading the following: " + url);

                    currenfile = url;

                    // The picture test matches only the listed spellings, while the video test
                    // lowercases the path first for mp4, avi and wmv.
                    if (url.Contains(".jpg") || url.Contains(".png") || url.Contains(".JPG") || url.Contains(".jpeg") || url.Contains(".PNG") || url.Contains(".JPEG") || url.Contains(".bmp"))
                    {

                        GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                        stereoPanel.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");

                        if (!url.Contains("http"))
                        {
                            url = "file://" + filePaths[index];
                        }


                    	
							// Loading continues in the coroutine, which sets textureIndex and
							// calls applyTexture when done, so this method returns before the
							// picture appears.
							StartCoroutine(loadTexureLowMemory(url, index));

                        // The timer starts when loading begins, not when the picture shows. Shows
                        // with a single entry never schedule one.
                        if (isCurrentlyPlaying && filePaths.Count > 1)
                        {
                            Invoke("next", pictureTime);
                        }
                    }
                    else if (url.ToLower().Contains(".mp4") || url.ToLower().Contains(".avi") || url.ToLower().Contains(".wmv") || url.Contains(".ogv") || url.Contains(".OGV"))
                    {

                        // Old textures are destroyed so repeated switches do not hold images in
                        // memory. The video itself renders through the movie manager.
                        Destroy(localTexture);
                        Destroy(stereoPanel.GetComponent<Renderer>().material.mainTexture);
                        Destroy(GetComponent<Renderer>().material.mainTexture);
                        stereoPanel.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
                        movie.Play(url);
                        textureIndex = index;
                        Debug.Log("Loaded Movie: " + url);

                        // "stereoh" and "stereov" must be tested before plain "stereo", which both
                        // contain. A name with only "stereo" becomes an unknown type that
                        // applyTexture resolves from the frame size.
                        if (Path.GetFileName(url).ToLower().Contains("stereoh"))
                        {
                            currentType = slideType.vidStereoH;
                            ratioAdjust = 0.5f;
                        }
                        else if (Path.GetFileName(url).ToLower().Contains("stereov"))
                        {
                            currentType = slideType.vidStereoV;
                            ratioAdjust = 0.5f;
                        }
                        else if (Path.GetFileName(url).ToLower().Contains("stereo"))
                        {
                            currentType = slideType.unkownVidStereo;
                            ratioAdjust = 0.5f;
                        }
                        else
                        {
                            currentType = slideType.monoVid;
                            ratioAdjust = -1f;
                        }

                        applyTexture();

                    }
                    else
                    {
                        currentType = slideType.website;

                        applyTexture();

                    }
                    // Notified for every reloaded slide. For pictures this runs before the texture
                    // has arrived.
                    if (PanelControlCustomizer != null) PanelControlCustomizer.OnSlideChanged(index);
                }
            }

        }
        catch (IOException)
        {
            // Falls back to the default texture and lays it out through applyTexture.
            Debug.LogError("IO EXCEPTION!! FALL BACK TO DEFAULT");
            localTexture = defaultTexture;
            applyTexture();
        }
    }

    /// <summary>
    /// Rebuilds hotspots for currenfile: it destroys the last ones, resets the static
    /// lanroLia_SlideshowSpot.source, and spawns one prefab per info listed under the slide's file
    /// name. It is called at the end of applyTexture, so positions use the freshly computed scale.
    /// </summary>
    public void SpawnSlideSpots()
    {

        string path = currenfile;
        //HotSpot Logic
        foreach (GameObject go in spawnedSpots)
        {
            Destroy(go);
        }
        spawnedSpots.Clear();
        lanroLia_SlideshowSpot.source = null;



        Debug.Log("SlideSpotSpawn Values X Scale: " + transform.localScale.x + " Pos: " + transform.localPosition.x);
        string filename = Path.GetFileName(path);

        if (slideSpots != null && slideSpots.ContainsKey(filename))
        {
         
            List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo> s = slideSpots[filename];
            // Toggle groups are rebuilt only when the slide has hotspots; resetAllToggleButtons
            // looks groups up in this map.
            allToggleGroups = new Dictionary<string, List<lanroLia_SlideshowSpot>>();
            foreach (lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo spotInfo in s)
            {
                GameObject slidingSpot = Instantiate(SlideSpotPrefab);
                spawnedSpots.Add(slidingSpot);
                // Parented to the manager's parent first, so the localPosition computed below is
                // in the same space as this transform's localPosition.
                slidingSpot.transform.SetParent(transform.parent, true);

                if (spotInfo.slideSpotType == lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo.SlideSpotType.sound)
                {
                    // Sound file names are taken as relative to the slide's folder. The combined
                    // path is written back into the info object held in slideSpots.
                    spotInfo.soundFile = Path.Combine(Path.GetDirectoryName(currenfile), spotInfo.soundFile);
                }



                // Spots sharing a toggleID go into one list; an empty ID joins no group.
                if (spotInfo.toggleID != string.Empty)
                {
                    if (allToggleGroups.ContainsKey(spotInfo.toggleID))
                    {
                        allToggleGroups[spotInfo.toggleID].Add(slidingSpot.GetComponent<lanroLia_SlideshowSpot>());
                    }
                    else
                    {
                        List<lanroLia_SlideshowSpot> slideSpotList = new List<lanroLia_SlideshowSpot>();
                        slideSpotList.Add(slidingSpot.GetComponent<lanroLia_SlideshowSpot>());
                        allToggleGroups.Add(spotInfo.toggleID, slideSpotList);
                    }

                }

                spotInfo.slideManager = this;
                slidingSpot.GetComponent<lanroLia_SlideshowSpot>().setSlideShowSpotInfo(spotInfo);
                // Prefab scale is 40 times the info scale on every axis, so 0.5 gives 20.
                slidingSpot.transform.localScale = new Vector3(40 * spotInfo.scale, 40 * spotInfo.scale, 40 * spotInfo.scale);


                // Maps the normalized posX across ten local units times the surface scale. posX 0
                // gives localPosition.x - 5·scale.x and 1 gives +5·scale.x; with scale.x 2 and
                // position 0 these are -10 and 10. Y does the same with scale.z and position.y.
                float posX = transform.localScale.x * -5 + transform.localPosition.x - transform.localScale.x * -10 * spotInfo.posX;
                float posY = transform.localScale.z * -5 + transform.localPosition.y - transform.localScale.z * -10 * spotInfo.posY;
                slidingSpot.transform.localPosition = new Vector3(posX, posY, 230f);
                slidingSpot.transform.localRotation = Quaternion.Euler(90.0f, 0, 0);
                // Then moved under slideSpotParent, keeping its world placement.
                slidingSpot.transform.SetParent(slideSpotParent.transform, true);


            }
        }
        else
        {
            Debug.Log("No Slidespots found for: " + filename);
           
        }
    }

    /// <summary>
    /// toggleID must be a key built by the last SpawnSlideSpots, or the dictionary lookup throws.
    /// Each spot gets its icon texture back, and onlyOnce also makes the spots non-interactive.
    /// </summary>
    public void resetAllToggleButtons(string toggleID, bool onlyOnce)
    {
        foreach (lanroLia_SlideshowSpot toggleGroupslideSpot in allToggleGroups[toggleID])
        {
            if (onlyOnce) toggleGroupslideSpot.isInteractive(false);
            toggleGroupslideSpot.GetComponent<Renderer>().material.mainTexture = lanroLia_SceneManager.Instance.getIcon(toggleGroupslideSpot.sssi.icon).mainTexture;

        }
    }

    /// <summary>
    /// Called after a video ends; it advances only while autoplay is on.
    /// </summary>
    public void nextPictureOrVideoIfAutoPlayIsOn()
    {
        if (isCurrentlyPlaying)
        {
            next();
        }
    }

    /// <summary>
    /// Web pages only show the browser. Otherwise the size comes from a fixed 1920x1080 for video
    /// or from the loaded texture, and unknown stereo types are resolved. Then asignMaterial sets
    /// UV halves and ratioAdjust, localScale is fitted from initScale, the picture goes on both
    /// renderers, and hotspots respawn.
    /// </summary>
    void applyTexture()
    {
        if (currentType == slideType.website)
        {
            setBrowser(true, url);
            videoControls.SetActive(false);
        }
        else
        {

            setBrowser(false, String.Empty);

            float textX = 0;
            float textY = 0;

            int invertX = 1;


            if (currentType == slideType.monoVid || currentType == slideType.unkownVidStereo || currentType == slideType.vidStereoH || currentType == slideType.vidStereoV)
            {
                // Video frames are taken as 1920x1080 whatever their real size.
                textX = 1920;
                textY = 1080;
                videoControls.SetActive(true);

            }
            else
            {
                // Needs localTexture set; the coroutine and the IOException fallbacks assign it
                // before calling.
                textX = localTexture.width;
                textY = localTexture.height;
                videoControls.SetActive(false);

            }





            if (currentType == slideType.unkownPicStereo)
            {
                // A wider-than-tall unknown stereo picture is treated as side-by-side, otherwise
                // as top-bottom.
                if (textX > textY)
                {
                    currentType = slideType.picStereoH;
                }
                else
                {
                    currentType = slideType.picStereoV;
                }
            }else if (currentType == slideType.unkownVidStereo)
            {
                // For video the mapping is reversed. With the fixed 1920x1080 size, an unknown
                // stereo video always resolves to vidStereoV.
                if (textX > textY)
                {
                    currentType = slideType.vidStereoV;
                }
                else
                {
                    currentType = slideType.vidStereoH;
                }

            }

            // Runs after type resolution and resets ratioAdjust to 1 for mono, 0.5 for picStereoH,
            // 2 for picStereoV and 1 for stereo video. This replaces what LoadSlide or the
            // coroutine set.
            asignMaterial();

            // Treated as landscape when the per-eye width textX·|ratioAdjust| reaches the height.
            // For example, a side-by-side 4000x1000 picture with ratioAdjust 0.5 gives 2000 ≥ 1000
            // and ratio 0.5.
            if (textX * Mathf.Abs(ratioAdjust) >= textY)
            {
                float ratio = textY / (textX * Mathf.Abs(ratioAdjust));

                // invertY flips the sign of X only for a negative ratioAdjust.
                bool invertY = ratioAdjust < 0 ? true : false;

                if (ratioAdjust < 0)
                {
                    Debug.Log("Invert on Y!");
                }
                // Keeps the baseline width if the resulting depth initScale.x·ratio·2 stays within
                // |initScale.z|. For example, initScale (16,1,9) and a mono 4000x1000 picture give
                // ratio 0.25 and depth 8 ≤ 9, so the scale becomes (16,1,8).
                if (Mathf.Abs(initScale.z) >= Mathf.Abs(initScale.x * ratio * 2))
                {
                    Debug.Log("Landscape! " + ratio + "big:" + initScale.x);
                    transform.localScale = new Vector3(initScale.x * (invertY ? -1 : 1) * invertX, 1, initScale.x * ratio * 2);
                   
                }
                else
                {
                    // Otherwise depth is capped at initScale.z and width follows from the aspect.
                    // A mono 2000x1000 picture with initScale (16,1,9) fails 9 ≥ 16, so ratio
                    // becomes 2 and the scale (-18,1,-9).
                    ratio = (textX * ratioAdjust) / textY;
                    Debug.Log("Landscape, but with max height! " + ratio);
                    transform.localScale = new Vector3(initScale.z * -ratio * invertX, 1, -initScale.z * (invertY ? -1 : 1));
                    
                }
            }
            else
            {
                // In the portrait path, ratio is width over height. A mono 1000x2000 picture gives
                // 0.5; with initScale (16,1,9) the check 16 ≥ 2.25 holds and the scale becomes
                // (-4.5,1,-9).
                float ratio = (textX * ratioAdjust) / textY;
                if (Mathf.Abs(initScale.x) >= Mathf.Abs(initScale.z * -ratio / 2.0f))
                {
                    Debug.Log("Upright! " + ratio);
                    transform.localScale = new Vector3(initScale.z * -ratio * invertX, 1, -initScale.z);
                    
                }
                else
                {
                    // If that width would exceed the baseline, width is capped at initScale.x and
                    // depth follows from height over width.
                    ratio = textY / (textX * ratioAdjust);

                    Debug.Log("Upright but with max width! " + ratio + "big:" + initScale.x);
                    transform.localScale = new Vector3(initScale.x * invertX, 1, initScale.x * ratio * 2);
              
                }
            }



            // Only pictures set textures here; video frames reach the renderers through the movie
            // manager's material mapper.
            if (currentType == slideType.monoPic || currentType == slideType.unkownPicStereo || currentType == slideType.picStereoH || currentType == slideType.picStereoV)
            {
                GetComponent<Renderer>().material.mainTexture = localTexture;
                stereoPanel.GetComponent<Renderer>().material.mainTexture = localTexture;
            }
            SpawnSlideSpots();
        }
    }

    /// <summary>
    /// For video types it switches the movie's material mapper on and resumes playback; otherwise
    /// it switches the mapper off. It then sets each renderer's UV window: mono shows the whole
    /// image on both. Side-by-side gives the main surface the left half and the stereo panel the
    /// right half. Top-bottom gives the main surface the upper half and the panel the lower. The
    /// unknown and website types match no branch and leave UVs and ratioAdjust as they were.
    /// </summary>
    void asignMaterial()
    {

        if (movie != null)
        {
            if (currentType == slideType.monoVid || currentType == slideType.unkownVidStereo || currentType == slideType.vidStereoH || currentType == slideType.vidStereoV)
            {
                movie.ActivateMaterialMapper(true);
                movie.Play();
            }
            else
            {
                movie.ActivateMaterialMapper(false);
            }
        }



        // UV offsets: (0,0) starts the left or lower half, (0.5,0) the right half and (0,0.5) the
        // upper half.
        Vector2 positionOne = new Vector2(0, 0);
        Vector2 positionTwo = new Vector2(0.5f, 0);
        Vector2 positionThree = new Vector2(0, 0.5f);
        Vector2 positionFour = new Vector2(0, 0);

        if (currentType == slideType.monoPic || currentType == slideType.monoVid)
        {
            Debug.Log("Assigning mono Picture or Video");

            GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);

            stereoPanel.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
            stereoPanel.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);

            ratioAdjust = 1;

        }
        else if (currentType == slideType.picStereoH || currentType == slideType.vidStereoH)
        {
            Debug.Log("Assigning stereoH Picture or Video");
            GetComponent<Renderer>().material.mainTextureOffset = positionOne;
            stereoPanel.GetComponent<Renderer>().material.mainTextureOffset = positionTwo;

            GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.5f, 1);
            stereoPanel.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.5f, 1);


            if (currentType == slideType.picStereoH)
            {
                ratioAdjust = 0.5f;
            }
            else
            {
                ratioAdjust = 1f;

            }
        }
        else if (currentType == slideType.picStereoV || currentType == slideType.vidStereoV)
        {
            Debug.Log("Assigning stereoV Picture or Video");

            GetComponent<Renderer>().material.mainTextureOffset = positionThree;
            stereoPanel.GetComponent<Renderer>().material.mainTextureOffset = positionFour;

            GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 0.5f);
            stereoPanel.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 0.5f);



            if (currentType == slideType.picStereoV)
            {
                ratioAdjust = 2f;
            }
            else
            {
                ratioAdjust = 1f;

            }

        }




    }

    /// <summary>
    /// Reads the whole file into memory; a missing path logs a warning and returns null.
    /// </summary>
    private byte[] loadImagefile(string url)
    {

        if (File.Exists(url))
        {
            byte[] content = File.ReadAllBytes(url);

            return content;
        }
        else
        {
            Debug.LogWarning("File not found " + url);
            return null;
        }
    }

    /// <summary>
    /// Jumps to the main thread, where the WWW request and texture work run. After the download it
    /// replaces the stored texture, records textureIndex, classifies the slide by file name and
    /// lays it out with applyTexture.
    /// </summary>
    private IEnumerator loadTexureLowMemory(string path, int index)
    {

        yield return Ninja.JumpToUnity;
        WWW www = new WWW(path);
        yield return www;

        while (!www.isDone)
        {
        }

        
        // Textures created at runtime are freed only through Destroy, so the previous picture is
        // released before being replaced.
        Destroy(localTexture);

        Destroy(stereoPanel.GetComponent<Renderer>().material.mainTexture);
        Destroy(GetComponent<Renderer>().material.mainTexture);
        localTexture = www.texture;
        textureIndex = index;

        // Classification reads the url field, which LoadSlide set to this same path. The
        // ratioAdjust values here are later replaced by asignMaterial.
        if (Path.GetFileName(url).ToLower().Contains("stereoh"))
        {
            currentType = slideType.picStereoH;
            ratioAdjust = 0.5f;
        }
        else if (Path.GetFileName(url).ToLower().Contains("stereov"))
        {
            currentType = slideType.picStereoV;
            ratioAdjust = 0.5f;
        }
        else if (Path.GetFileName(url).ToLower().Contains("stereo"))
        {
            currentType = slideType.unkownPicStereo;
            ratioAdjust = 0.5f;
        }
        else
        {
            currentType = slideType.monoPic;
            ratioAdjust = 1f;
        }
        
        applyTexture();

    }

    

    /// <summary>
    /// Configures and starts a show. The autoplay flag is set before reloadSlides so that the first
    /// picture's LoadSlide schedules the timed advance. When the global XML time flag is set, the
    /// pictureTime argument is ignored and the global string is parsed with float.Parse, which
    /// throws on a malformed value.
    /// </summary>
    public void setSlideShow(string path, bool automaticSlideshow, float pictureTime, Dictionary<int, string> currentBrowserURLS, Dictionary<string, List<lanroLia_HotSpotInfoSlideshow.SlideShowSpotInfo>> slideSpots, bool autoStart, bool showLoadLocButtons, string loadLocID, string loadLocButtonText,bool local, bool showNextAndBackButton = true, lanroLia_btnSlideshow currentSlideshowButton = null)
    {




        this.showNextAndBackButton = showNextAndBackButton;
        this.currentSlideshowButton = currentSlideshowButton;

        if (initScale == Vector3.zero)
        {
         
            initScale = transform.localScale;
        }




        // Shows the load-location button with its text and ID, or hides it.
        if (showLoadLocButtons)
        {
            if (btnLoadLoc != null)
            {
                btnLoadLoc.activateButton(true, loadLocButtonText);
                btnLoadLoc.locID = loadLocID;
            }
        }
        else
        {
            if (btnLoadLoc != null)
            {
                btnLoadLoc.activateButton(false, string.Empty);
            }
        }

        // Non-local paths are resolved under the scene manager's data folder and tour folder,
        // while local paths are used as given. Both write the static logoPath shared by all
        // instances.
        if (!local)
        {
        appPath = lanroLia_SceneManager.DataFilePath;
        logoPath = appPath + "/" + lanroLia_SceneManager.DataTourPath + "/" + path;

        }
        else
        {
            logoPath = path;
        }


       
        if (automaticSlideshow)
        {
            if (!lanroLia_XML.useGlobalPictureTime)
            {
                this.pictureTime = pictureTime;
            }
            else
            {
                this.pictureTime = float.Parse(lanroLia_XML.globalPictureTimeString);
            }

            gameObject.SetActive(true);
           
                autoSlideshow(true, false);
            
        }
        Debug.Log("AutomaticSlideshow: " + automaticSlideshow);
        // The play/pause parent is visible only for automatic shows; reloadSlides may still hide
        // playPauseButton inside it.
        buttonPlayPauseParent.SetActive(automaticSlideshow);

        // Passing null keeps the previous hotspot map.
        if (slideSpots != null)
        {
            this.slideSpots = slideSpots;
        }

        // Collider choice needs both buttonRight and btnLoadLoc. It reads buttonRight as it stands
        // now, before reloadSlides below sets its visibility for the new show.
        if (buttonRight != null && btnLoadLoc != null)
        {
            decideWhichSlideshowColliderIsNeeded();
        }

        reloadSlides(currentBrowserURLS);

      

    }

    /// <summary>
    /// Maps the four combinations of right-button and load-location-button visibility to collider 0
    /// (neither), 1 (right only), 2 (both) and 3 (load-location only).
    /// </summary>
    public void decideWhichSlideshowColliderIsNeeded()
    {
        if (!buttonRight.activeSelf && !btnLoadLoc.getActiveSelf())
        {
            chooseSlideShowCollider.setSlideshowCollider(0);
        }
        else if (buttonRight.activeSelf && !btnLoadLoc.getActiveSelf())
        {
            chooseSlideShowCollider.setSlideshowCollider(1);
        }
        else if (buttonRight.activeSelf && btnLoadLoc.getActiveSelf())
        {
            chooseSlideShowCollider.setSlideshowCollider(2);
        }
        else if (!buttonRight.activeSelf && btnLoadLoc.getActiveSelf())
        {
            chooseSlideShowCollider.setSlideshowCollider(3);
        }


    }

    /// <summary>
    /// Does nothing when logoPath is null or empty. Otherwise it rebuilds filePaths from the folder
    /// and browser URLs, loads index 0, and sets navigation button visibility from the entry count.
    /// </summary>
    public void reloadSlides(Dictionary<int, string> currentBrowserURLS)
    {

        if (logoPath != null && logoPath.Length > 0)
        {
            
            slideIndex = 0;
            try
            {
                if (logoPath != "STREAMINGASSETS")
                {
                    List<string> allImages = Directory.GetFiles(logoPath).ToList();
                    List<string> removeImages = new List<string>();


                    foreach (string image in allImages)
                    {
                        string filename = Path.GetFileName(image);

                        // Database files, dot-prefixed hidden files and Unity .meta files are left
                        // out of the show.
                        if (filename.EndsWith(".db") || filename.StartsWith(".") || filename.EndsWith(".meta"))
                        {
                            Debug.Log("Removed from Slideshow: " + image);
                            removeImages.Add(image);
                        }
                    }

                    foreach (string image in removeImages)
                    {
                        allImages.Remove(image);
                    }

                    // Slides play in sorted file name order, so "slide10" comes before "slide2".
                    allImages.Sort();
                    string[] files = Directory.GetDirectories(logoPath);

                    if (filePaths != null)
                    {
                        // Browser URLs are inserted first at their own keys.
                        filePaths.Clear();

                        if (currentBrowserURLS != null)
                        {
                            foreach (KeyValuePair<int, string> browsingKVP in currentBrowserURLS)
                            {
                                filePaths.Add(browsingKVP.Key, browsingKVP.Value);
                            }

                        }

                    }
					
					else
                    {
                        filePaths = new Dictionary<int, string>();

                        if (currentBrowserURLS != null)
                        {
                            foreach (KeyValuePair<int, string> browsingKVP in currentBrowserURLS)
                            {
                                filePaths.Add(browsingKVP.Key, browsingKVP.Value);
                            }

                        }

                    }



                    // Each file goes to the first free key at or after its list position. With a
                    // browser URL at key 1 and files a, b, c, the result is a→0, b→2 and c→3.
                    int startIndex = 0;

                    for (int i = 0; i < allImages.Count; i++)
                    {
                        startIndex = i;
                        while (filePaths.ContainsKey(startIndex))
                        {
                            startIndex++;
                        }
                        Debug.Log("Filepath: " + allImages[i] + " : " + allImages.Count);
                        filePaths.Add(startIndex, allImages[i]);
                    }

                }
                else
                {
                    filePaths = new Dictionary<int, string>();
                    // A single image packaged inside the Android APK, addressed with the jar:file
                    // scheme.
                    filePaths.Add(0, "jar:file://" + Application.dataPath + "!/assets/AdvertisementAndroid/VRSUITEDEMO.jpg");
                }



                if (filePaths == null || filePaths.Count <= 0)
                {
                    Destroy(this.gameObject);
                }
                LoadSlide(slideIndex, true);
            }
            catch (IOException)
            {
                localTexture = defaultTexture;
                applyTexture();
            }


            if (filePaths != null)
            {
                // Navigation is hidden when there is at most one entry or when the caller turned
                // it off.
                if (filePaths.Count <= 1 || !showNextAndBackButton)
                {

                    buttonLeft.SetActive(false);
                    buttonRight.SetActive(false);
                    playPauseButton.SetActive(false);
                }
                else
                {

                    buttonLeft.SetActive(true);
                    buttonRight.SetActive(true);
                    playPauseButton.SetActive(true);
                }
            }
            else
            {
                // Reached when listing failed before filePaths was ever created; visibility then
                // follows showNextAndBackButton alone.
                if (showNextAndBackButton)
                {
                    buttonLeft.SetActive(true);
                    buttonRight.SetActive(true);
                    playPauseButton.SetActive(true);
                }
                else
                {

                    buttonLeft.SetActive(false);
                    buttonRight.SetActive(false);
                    playPauseButton.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Toggles autoplay. Resuming advances immediately because instantChange defaults to true.
    /// </summary>
    internal void playPause()
    {
        autoSlideshow(!isCurrentlyPlaying);
    }

    /// <summary>
    /// Expects at least two sprites: index 0 for play and index 1 for pause. The button image picks
    /// them up on the next autoSlideshow call.
    /// </summary>
    public void setCustomSprites(Sprite[] allSprites)
    {
        playTexture = allSprites[0];
        pauseTexture = allSprites[1];
    }
}
