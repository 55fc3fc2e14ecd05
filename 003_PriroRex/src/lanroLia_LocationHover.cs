/*
 * A menu row for a location or a category. In Awake it instantiates the EditorAttributes and
 * runtimeID prefabs from Resources as children, keeps their components and registers the
 * attributes manager with menuMan. While hovered, and while the menu is not scrolling, it moves
 * the shared marker onto itself, and a VR tap then calls lanroLia_HoverLoadLocation.Execute. The
 * reset methods restore the normal colour of the text and the runtime ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_LocationHover : lanroLia_iSelectable{


	private lanroLia_MarkerControl marker;
	private lanroLia_HoverLoadLocation run;
	private lanroLia_VRTap vrTap;
	/// <summary>
	/// instantiateAllAttributes uses this in Awake, so it must be assigned before this object
	/// awakes.
	/// </summary>
	public lanroLia_MenuManager menuMan;


	/// <summary>
	/// Passed to the marker for ordinary rows. Category rows pass categoryName instead.
	/// </summary>
	public string id;
	public string path;
	public bool noControls;
	public bool isCategory;
	public string categoryName;
    public lanroLia_MenuEditorAttributesManager menuEditorAttributesManager;

	//EditorAttributes
	public lanroLia_MenuEditorAttributesForLocation menuEditorAttributesForLocation;
	public lanroLia_MenuEditorAttributesForHotspots menuEditorAttributesForHotspots;
	public lanroLia_MenuEditorAttributesForSlideshow menuEditorAttributesForSlideshow;
	public lanroLia_MenuEditorAttributesForSettings menuEditorAttributesForSettings;
	public lanroLia_MenuEditorAttributesForDropLocation menuEditorAttributesForDropLocation;
	public lanroLia_MenuEditorAttributesForShareTour menuEditorAttributesForShareTour;
	public lanroLia_iHoverableAttrbute currentHoverableAttribute;

	private lanroLia_EditorMenuGlobalUI menuGlobalUI;
	private Text textMesh;
	private lanroLia_RuntimeLocationID runtimeLocationID;

	// Use this for initialization
	void Awake () {
		marker = FindObjectOfType<lanroLia_MarkerControl>();
		instantiateAllAttributes ();
		textMesh = GetComponent<Text> ();
	}

	void Start() {
		run = FindObjectOfType<lanroLia_HoverLoadLocation>();
		vrTap = FindObjectOfType<lanroLia_VRTap> ();
	}

	private void instantiateAllAttributes() {
		var menuToInstantiate = (GameObject)Instantiate(Resources.Load("EditorAttributes", typeof(GameObject)));
		menuToInstantiate.SetActive (true);
		// SetParent with false keeps local values, and position, scale and rotation are then set
		// explicitly. The attributes sit 240 units to the right of the row.
		menuToInstantiate.GetComponent<RectTransform>().SetParent(transform,false);
		menuToInstantiate.GetComponent<RectTransform>().localPosition = new Vector3(240f, 3f, 0f);
		menuToInstantiate.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		menuToInstantiate.GetComponent<RectTransform>().localRotation = Quaternion. identity;

		var runtimeID = (GameObject)Instantiate(Resources.Load("runtimeID", typeof(GameObject)));
		runtimeID.SetActive (true);
		runtimeID.GetComponent<RectTransform>().SetParent(transform,false);
		// The runtime ID sits 196.3 units to the left of the row.
		runtimeID.GetComponent<RectTransform>().localPosition = new Vector3(-196.3f, 4f, 0f);
		runtimeID.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		runtimeID.GetComponent<RectTransform>().localRotation = Quaternion. identity;
		runtimeLocationID = runtimeID.GetComponent<lanroLia_RuntimeLocationID> ();

		menuEditorAttributesManager = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesManager>();
		// Each row adds its own manager to menuMan's shared list.
		menuMan.allMenuEditorAttributesManager.Add (menuEditorAttributesManager);
		menuEditorAttributesForLocation = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForLocation>();
		menuEditorAttributesForHotspots = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForHotspots>();
		menuEditorAttributesForSlideshow = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForSlideshow> ();
		menuEditorAttributesForSettings = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForSettings> ();
		menuEditorAttributesForDropLocation = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForDropLocation>();
		menuEditorAttributesForShareTour = menuToInstantiate.GetComponent<lanroLia_MenuEditorAttributesForShareTour> ();
		menuGlobalUI = menuToInstantiate.GetComponent<lanroLia_EditorMenuGlobalUI> ();
	}

	// Update is called once per frame
	void Update () {
	}

	public void showControls(bool active) {
		noControls = !active;
	}

	public void setRuntimeID(int id) {
		runtimeLocationID.setRuntimeID (id);
	}

	public void setRuntimeID(string id) {
		// The colour is reset before the ID is set. The int overload leaves the colour unchanged.
		if (lanroLia_XML.useCustomColors == true) {
			runtimeLocationID.changeColor (marker.normalCustomColor.colorLoaded, false);
		} else {
			runtimeLocationID.changeColor (Color.black, false);
		}
		runtimeLocationID.setRuntimeID (id);
	}

	public void setRuntimeID(string id, bool showFolderOpen) {
		runtimeLocationID.setRuntimeID (id, showFolderOpen);
	}

	public void enableEditorAttributes(bool active) {
		// Child 0 is the EditorAttributes instance only when the row had no children before Awake,
		// because SetParent adds instances after existing children.
		transform.GetChild (0).gameObject.SetActive (active);
	}

	public void resetColor() {
		// The text and the runtime ID share the marker's normal custom colour, or black when
		// custom colours are off.
		if (lanroLia_XML.useCustomColors == true) {
			runtimeLocationID.changeColor (marker.normalCustomColor.colorLoaded, false);
			textMesh.color = marker.normalCustomColor.colorLoaded;
		} else {
			runtimeLocationID.changeColor (Color.black, false);
			textMesh.color = new Color (0, 0, 0);
		}
	}

	public override void OnHoverStay () {
		// Nothing happens while the menu scrolls, so rows passing under the pointer do not move
		// the marker.
		if (menuMan.IsScrolling == false) {
			if (isCategory == true) {
				marker.setMarker (transform.localPosition, GetComponent<Text> ().text, isCategory, categoryName, true, noControls,textMesh,currentHoverableAttribute, runtimeLocationID, transform.position);
			} else {
				marker.setMarker (transform.localPosition, GetComponent <Text>().text, isCategory, id, true, noControls,textMesh,currentHoverableAttribute, runtimeLocationID, transform.position);
			}
			// vrTap may be missing from the scene. A tap loads the location only while the row is
			// hovered and the menu is not scrolling.
			if (vrTap != null && vrTap.Tapped == true) {
				vrTap.taken ();
				run.Execute ();
			}
		}
	}

	public override void OnHoverLeave () {
	}

	public void resetLocationHover() {
		resetColor ();

		// currentHoverableAttribute is told to leave only when one is set. The global editor UI
		// image is hidden either way.
		if (currentHoverableAttribute != null) {
			currentHoverableAttribute.onHoverLeave ();
		}
		menuGlobalUI.init ();
	}

	public void initGlobalMenuUI() {
		menuGlobalUI.init ();
	}
}
