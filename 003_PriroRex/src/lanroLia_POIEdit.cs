using UnityEngine;

/// <summary>
/// A class that is responsible for editing a POI inside the editor mode
/// </summary>
public class lanroLia_POIEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// The POI
    /// </summary>
    private lanroLia_PointOfInterest poi;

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
        this.editor = FindObjectOfType<LANROLIA_Editor>();
        // The POI script sits on the parent, which this editor moves, scales and rotates.
        this.poi = transform.parent.GetComponent<lanroLia_PointOfInterest>();
    }

    /// <summary>
    /// The <see cref="Editor"/> editor update function
    /// </summary>
    public override bool editUpdate()
    {

        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Same placement as the advanced POI, using PoiDistance as the radius.
        lanroLia_Tools.SphericalToCartesian(poi.PoiDistance, cameraRot.y, cameraRot.x, out newPos);
        transform.parent.position = newPos;

        if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Equals))
        {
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

        // Scaling is applied to the parent, so the POI and its label scale together.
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

        // At 25 degrees the distance changes by 0.015 and the scale by 0.00075 per frame. The
        // distance only decreases while at least 0.3 and only increases while at most 21.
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

        poi.updateTextRatio();

        transform.parent.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        // After facing the player, an extra 90 degrees about X aligns the flat mesh with the view.
        transform.parent.Rotate(90f, 0, 0);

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

        // The distance is saved divided by 1.3; unlike the advanced POI, the scale is saved
        // without the 1.2 division.
        db.changeHotspotPosition(manager.getCurrentLocationId(), hotspotIndex, -camRotation.y, camRotation.x, scaleFactor, poi.PoiDistance / 1.3f /* POI KORREKTUR */);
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
            editing = true;
        }
    }

    /// <summary>
    /// Updates the script every frame
    /// </summary>
    void Update()
    {
        if (LANROLIA_Editor.EditorMode)
        {
            // Like the other edit functions, this runs editUpdate only while editing; editing
            // becomes false once the save input has been seen.
            if (editing)
                editing = editUpdate();
        }
        else
        {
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
    /// The Switch icon function. Not supported
    /// </summary>
    public override void switchIcon()
    {
    }
}
