using UnityEngine;

/// <summary>
/// A class that is responsible for editing a advanced POI inside the editor mode
/// </summary>
public class lanroLia_advPOIEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// The POI
    /// </summary>
    private lanroLia_AdvancedPOI poi;

    /// <summary>
    /// Gets the start rotation Z
    /// </summary>
    private float startRotZ;

    /// <summary>
    /// The original scale
    /// </summary>
    public Vector3 oScale = Vector3.one;

    /// <summary>
    /// Scale factor for Object
    /// </summary>
    public float scaleFactor = 1.0f;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        // Looked up once here; enterEditMode looks it up again if it is still null, because it may
        // run before Start.
        this.editor = FindObjectOfType<LANROLIA_Editor>();
        this.poi = transform.parent.GetComponent<lanroLia_AdvancedPOI>();
    }

    /// <summary>
    /// The <see cref="Editor"/> editor update function
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Places the POI on a sphere of radius PoiDistance around the origin in the direction the
        // camera is looking.
        lanroLia_Tools.SphericalToCartesian(poi.PoiDistance, cameraRot.y, cameraRot.x, out newPos);
        transform.parent.position = newPos;

        if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Equals))
        {
            // Holding a key adds 0.01 per frame, so the rate depends on frame rate; the factor
            // stays clamped to 0.1 to 50.
            scaleFactor += 0.01f;
            if (scaleFactor > 50.0f)
                scaleFactor = 50.0f;
        }

        if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus))
        {
            scaleFactor -= 0.01f;
            if (scaleFactor < 0.1f)
                scaleFactor = 0.1f;
        }

        // The parent is scaled, not this object, so the POI and its children grow together.
        transform.parent.localScale = oScale * scaleFactor;

        float zAxisRotation = 0.0f;

        /* Z-OFFSET Rotation */
        if (Input.GetKey(KeyCode.P))
            zAxisRotation = -25.0f;

        if (Input.GetKey(KeyCode.O))
            zAxisRotation = 25.0f;

        Debug.Log("Distance " + poi.PoiDistance + " ; SCALE " + scaleFactor);

        float distance = 0.001f;
        float sScale = 0.00005f;

        // Only |zAxisRotation| above 10 has an effect. At 25 the distance changes by 15 * 0.001 =
        // 0.015 and the scale by 15 * 0.00005 = 0.00075 per frame. O moves the POI closer and
        // shrinks it; P moves it farther away and enlarges it.
        if (zAxisRotation >= 10.0f && poi.PoiDistance >= 0.3f)
        {
            poi.PoiDistance -= (zAxisRotation - 10.0f) * distance;

            if (scaleFactor >= 0.1)
            {
                scaleFactor = scaleFactor - (zAxisRotation - 10.0f) * sScale;

            }
        }
        else if (zAxisRotation <= -10.0f && poi.PoiDistance <= 21.0f)
        {
            poi.PoiDistance -= (zAxisRotation + 10.0f) * distance;

            if (scaleFactor <= 50.0f)
            {
                scaleFactor = scaleFactor - (zAxisRotation + 10.0f) * sScale;

            }
        }

        // Turns the POI to face the object tagged "Player", which must exist or this throws.
        transform.parent.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);

        // Editing ends on button release, so the press that started editing in Execute is not also
        // taken as the save.
        if (Input.GetButtonUp("Submit") ||
            OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active) ||
            Input.GetAxisUp("TriggerSubmit"))
        {
            saveChanges();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves changes to the XML file
    /// </summary>
    public override void saveChanges()
    {
        lanroLia_XML db = FindObjectOfType<lanroLia_XML>();
        lanroLia_SceneManager manager = FindObjectOfType<lanroLia_SceneManager>();

        Vector3 camRotation = editor.CameraRotation;

        // Yaw is stored negated. Scale is divided by 1.2 unless in single line mode, and distance
        // by 1.3. For example, a scale of 1.2 is saved as 1.0 and a distance of 13 is saved as 10.
        db.changeHotspotPosition(manager.getCurrentLocationId(), hotspotIndex, -camRotation.y, camRotation.x, scaleFactor / (poi.SingleLineMode ? 1.0f : 1.2f), poi.PoiDistance / 1.3f /* POI KORREKTUR */);
    }

    /// <summary>
    /// Executes this script
    /// </summary>
    public override void Execute()
    {
        if (Input.GetButtonDown("Submit") ||
            OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) ||
            lanroLia_CardboardAndPCTriggerBoolean.IsTriggered ||
            Input.GetAxisDown("TriggerSubmit"))
        {
            // Only starts editing; the per-frame work happens in Update through editUpdate.
            editing = true;
        }
    }

    /// <summary>
    /// Updates the object every frame
    /// </summary>
    void Update()
    {
        if (editing)
        {
            // Leaving editor mode drops editing without saving.
            if (LANROLIA_Editor.EditorMode)
                editing = editUpdate();
            else
                editing = false;
        }
    }

    /// <summary>
    /// Enters the edit mode
    /// </summary>
    public override void enterEditMode()
    {
        this.GetComponent<Collider>().enabled = true;

        if (editor == null)
        {
            editor = FindObjectOfType<LANROLIA_Editor>();
        }

        startRotZ = editor.CameraRotation.z;

    }

    /// <summary>
    /// Exits the edit mode
    /// </summary>
    public override void exitEditMode()
    {
        this.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Icon switching is not supported for this edit function
    /// </summary>
    public override void switchIcon()
    {
    }
}
