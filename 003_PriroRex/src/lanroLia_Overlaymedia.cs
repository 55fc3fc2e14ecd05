/*
 * Shows an image or video on a flat quad spanned by four corner points in the scene, fading it in
 * and out whenever Enabled changes. Start takes the movie manager and replaces corners with an
 * empty list, so four corners must be added after Start and before Init. Init builds the mesh and
 * renderer, resolves the media path under the tour folder, starts loading, and raises onLoad
 * through the global event handler. Update watches video playback and hides the overlay shortly
 * before the end, raising onVideoEnd.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class lanroLia_Overlaymedia : MonoBehaviour, lanroLia_iSpot, lanroLia_ObservableCustomEvent, lanroLia_Observable {
    

    public lanroLia_MovieManager movieManger;
    public Material material;
    public List<Vector3> corners;
    public Texture2D defaultTexture;
    private string fullpath;
    private bool isEnabled;
    private bool inited;
    private MeshRenderer mr;
    private float fadeTime = .5f;
    private int id;

    public string mediaPath;
    public List<lanroLia_CustomEvent> allCustomEvents;

    public bool Enabled {
        get {
            return isEnabled;
        }

        set {
            Debug.Log("OVERLAY: Changed enabled: " + value);
            // The fade is started by name, so it can be stopped by name here, and a new fade
            // always replaces one still running.
            StopCoroutine("FadePlane");

            isEnabled = value;
            if(!isEnabled) {
                StartCoroutine("FadePlane", false);
                movieManger.Stop();
            } else {
                StartCoroutine("FadePlane", true);
                // don't play pictures as videos clips
                if (mediaPath.Contains(".mp4") || mediaPath.Contains(".avi") || mediaPath.Contains(".wmv")) {
                    // Before Init, fullpath is not set, so enabling only fades and the video is
                    // started later by LoadMedia.
                    if (inited) {
                        movieManger.Loop(false);
                        movieManger.Play(fullpath);
                    }
                }
            }
        }
    }

    public int GlobalSpotID
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    void Start () {
	    movieManger = GetComponent<lanroLia_MovieManager>();
	    corners = new List<Vector3>();
    }

    public void Init () {
	
	 // corners[0] becomes the object's position, and the mesh is built relative to it.
	 Mesh mesh = CreateMesh(corners[0], corners[1], corners[2], corners[3]);
		AdjustGameObject(corners[0], mesh);
		movieManger.AddObjToRenderer(this.gameObject);

        string appPath = lanroLia_SceneManager.DataFilePath;
        fullpath = appPath + "/" + lanroLia_SceneManager.DataTourPath + "/" +mediaPath;
        LoadMedia();
        
        // Subscribing before the first raise ensures the event has a handler when onLoad fires.
        OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
        OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
        inited = true;
    }

    IEnumerator FadePlane(bool fadeIn) {
        if (mr != null) {
            mr.enabled = true;
            // Starting from the current color lets a fade reverse halfway without jumping.
            Color c = mr.material.color;
            float alpha = c.a;
            float usedFadeTime = fadeTime;
            if (fadeIn)
                usedFadeTime *= (1 - alpha);
            else
                usedFadeTime *= alpha;
            Color targetColor;

            if (fadeIn)
                targetColor = new Color(1, 1, 1, 1);
            else
                targetColor = new Color(1, 1, 1, 0);

            // The step is a share of fadeTime, so every fade lasts about 0.5 s. At 60 fps, t grows
            // by about 0.033 per frame, which is roughly 30 frames.
            for (float t = 0.0f; t <= 1.0f; t += Time.deltaTime / fadeTime) {
                mr.material.color = Color.Lerp(c, targetColor, t);
                if (mr.material.HasProperty("Main Color")) {
                    mr.material.SetColor("Main Color", Color.Lerp(c, targetColor, t));
                }
                yield return new WaitForEndOfFrame();
            }
            // The renderer is switched off only after a fade-out completes, so the transparent
            // quad stops drawing.
            if (!fadeIn)
                mr.enabled = false;
        }
    }

    // Update is called once per frame
    private void Update () {
	
	    // Fires once the current time is within 1 s of a duration of at least 0.5 s. For example,
	    // a 10 s clip triggers at 9 s.
	    if (movieManger.GetDuration() >= 0.5f && movieManger.GetTime() >= movieManger.GetDuration()-1f && movieManger.isPlaying()) {
            Enabled = false;
            movieManger.Stop();
            OnBtnEvents(this, lanroLia_CustomEvent.EventType.onVideoEnd);
        }
	}



	void AdjustGameObject(Vector3 postion, Mesh m) {
		MeshFilter filter = (MeshFilter)this.gameObject.AddComponent(typeof(MeshFilter));
		filter.mesh = m;
		mr = this.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		mr.material = material;
	    // A name containing "alphav", or "alpha" without "alphah", selects top-bottom packing
	    // (AlphaPack 1). A name containing "alphah" selects left-right packing (2), and any other
	    // name selects none (0).
	    if (mediaPath.ToLower().Contains("alphav") || (mediaPath.ToLower().Contains("alpha")  && !mediaPath.ToLower().Contains("alphah"))) {
	        Debug.Log("Media uses vertical Alphapacking: " + mediaPath);
	        mr.material.SetFloat("AlphaPack", 1);
	        mr.material.DisableKeyword("ALPHAPACK_LEFT_RIGHT");
	        mr.material.EnableKeyword("ALPHAPACK_TOP_BOTTOM");
	    }
	    else if (mediaPath.ToLower().Contains("alphah")) {
	        Debug.Log("Media uses vertical Alphapacking: " + mediaPath);
	        mr.material.SetFloat("AlphaPack", 2);
	        mr.material.DisableKeyword("ALPHAPACK_TOP_BOTTOM");
	        mr.material.EnableKeyword("ALPHAPACK_LEFT_RIGHT");
	    }
	    else {
	        Debug.Log("No Alphapacking: " + mediaPath);
	        mr.material.DisableKeyword("ALPHAPACK_TOP_BOTTOM");
	        mr.material.DisableKeyword("ALPHAPACK_LEFT_RIGHT");
	        mr.material.SetFloat("AlphaPack", 0);
	    }

        mr.material.mainTexture = defaultTexture;
		transform.position = postion;
        mr.enabled = isEnabled;
        mr.material.color = isEnabled? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);


        
      

        // Reading mr.material gives the renderer its own material instance, and storing it back
        // makes later changes through this field reach the visible quad.
        material = mr.material;

	}
    
	void LoadMedia() {
		// A video starts playing at load only when the overlay is already enabled. Otherwise the
		// path goes to the texture loader.
		if(isEnabled) {
			if (mediaPath.Contains(".mp4") || mediaPath.Contains(".avi") || mediaPath.Contains(".wmv") ) {
				movieManger.Play(fullpath);
			}
			
			else{
				StartCoroutine(loadTexureLowMemory(fullpath));
			}
		}

		else
			StartCoroutine(loadTexureLowMemory(fullpath)); 
	}
	private IEnumerator loadTexureLowMemory(string path) {
        if (!path.Contains("http")) {
            Debug.Log("OVERLAY: " + path);
            path = "file://" + path;
        }
        WWW www = new WWW(path);
		yield return www;


        do {
        } while (!www.isDone);

        GetComponent<Renderer>().material.mainTexture = www.texture;


    } 
	Mesh CreateMesh(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
	    Mesh m = new Mesh();
		m.name = "ScriptedMesh";
		// Vertices are relative to v1, and the first one is lifted 0.01 on z. For example, corners
		// (0,0,0), (0,1,0), (1,1,0) and (1,0,0) give a unit square.
		m.vertices = new Vector3[] {
			new Vector3(0, 0, 0.01f),
			v2-v1,
			v3-v1,
			v4-v1
		};
		// UVs map v1 to the bottom-left, v2 to the top-left, v3 to the top-right and v4 to the
		// bottom-right of the texture.
		m.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2(1, 1),
			new Vector2 (1, 0)
		};
		// The two triangles 0-1-2 and 0-2-3 split the quad along the v1 to v3 diagonal.
		m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		m.RecalculateNormals();
		
		Debug.Log("######################## OVERLAYMEDIA CORNER########### ");
		Debug.Log("OVERLAYMEDIA CORNER p1: " + v1);
		Debug.Log("OVERLAYMEDIA CORNER p2: " + v2);
		Debug.Log("OVERLAYMEDIA CORNER p3: " + v3);
		Debug.Log("OVERLAYMEDIA CORNER p4: " + v4);
		
	    return m;
	} 

    public void ExecuteSpot()
    {
    }

    public List<lanroLia_CustomEvent> getAllCustomEvents() {
        return allCustomEvents;
    }

    public void enableExecution(bool enable) {
    }

    public void changeVisibility(IconVisiblity visibility) {
    }

    public void isInteractive(bool enable) {
    }

    public void setText(string text, string addInfo = "") {
    }

    /// <summary>
    /// The spot action just enables the overlay, which starts the fade-in and, after Init, the
    /// video.
    /// </summary>
    public void executeSpot() {
        Enabled = true;
    }

    public void changeIcon(string iconName) {
    }

    public event OnBtnEvents OnBtnEvents;

  
	
}
