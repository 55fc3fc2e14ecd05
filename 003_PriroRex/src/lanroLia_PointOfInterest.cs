/*
 * Sets up a hotspot marker and, for temporary hotspots, shows it only during a time window of the
 * scene's movie. init runs once: it applies an optional material and passes it to the hotspot
 * factory, turns the object toward the Player-tagged object, and writes hotSpotID into a child
 * TextMesh. Update then reads the movie time every frame and drives the show/hide state.
 */
using UnityEngine;

public class lanroLia_PointOfInterest : MonoBehaviour {

	public Material customMaterial;
	public float defaultScale = 0.08184379f;
	
	private TextMesh textMesh;
	public string hotSpotID;
	public bool onlyShowOnHover;
	public float startTime = 0f;
	public float endTime;
	public bool temporaryHotspot = false;
	private int state = 0;
	
	public float PoiDistance; //Zu wissen wie au00dfen der Hotspot sein soll
	public lanroLia_HotspotFactory hotSpotFactory;

	Renderer myrenderer;
	lanroLia_SceneManager scene;

	private bool initialized;

	void Start ()
	{
		if (!initialized)
			init ();
	}

	public void init ()
	{

		if (initialized)
			return;
		if (customMaterial != null) {
			gameObject.GetComponent<Renderer> ().material = customMaterial;
			hotSpotFactory.addCustomMaterialAfterWards (gameObject.GetComponent<Renderer> ().material);
		}
        transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        transform.Rotate(90, 0, 0);

        gameObject.name = "POI "+hotSpotID;
        if (transform.childCount > 0) {
            textMesh = gameObject.GetComponentInChildren<TextMesh>();
            textMesh.text = hotSpotID;
        }

		// Temporary hotspots start hidden, and hiding uses textMesh, so such a hotspot needs a
		// child with a TextMesh.
		if (temporaryHotspot) {

			scene = FindObjectOfType<lanroLia_SceneManager> ();
			myrenderer = gameObject.GetComponent<Renderer> ();
			Hidden = true;
		}
        initialized = true;
    }

	bool Hidden {
		get {
			return myrenderer.enabled;
		}

		set {
			myrenderer.enabled = !value;
			textMesh.gameObject.SetActive (!value);
		}
	}

	void Update ()
	{
		if (!temporaryHotspot)
			return;

		float time = scene.MovieComponent.GetTime ();
		if (time >= startTime) {
			// state 0 means not yet shown, 1 means shown, and 2 means past endTime. With startTime
			// 5 and endTime 10: time 7 shows the marker (state 1); time 12 hides it (state 2);
			// seeking back to 8 shows it again (state 1); seeking to 3 hides it and resets to
			// state 0.
			switch (state) {
			case 0://Zustandsmaschine, gut zu erkennen
				Hidden = false;
				state++;
				break;
			case 1:
				if (time > endTime) {
					Hidden = true;
					state++;
				}
				break;
			case 2:
				if (time <= endTime) {
					state = 1;
					Hidden = false;
				}
				break;
			}
		} else if (state > 0) {
			state = 0;
			Hidden = true;
		}
	}

	public void updateTextRatio(){
        
    }
}
