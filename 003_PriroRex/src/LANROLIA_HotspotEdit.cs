using UnityEngine;

/// <summary>
/// A class that is responsible for editing a hotspot inside the editor mode
/// </summary>
public class lanroLia_HotspotEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// Checks if the renderer should be disabled
    /// </summary>
    private bool disableRendererOnEnd = false;

    /// <summary>
    /// The <see cref="lanroLia_Hotspot"/> script
    /// </summary>
    private lanroLia_Hotspot hotspot;

    /// <summary>
    /// Gets the start rotation Z
    /// </summary>
    private float startRotZ;

    /// <summary>
    /// The scale factor
    /// </summary>
    public float scaleFactor;

    /// <summary>
    /// The original scale
    /// </summary>
    public Vector3 oScale;

    /// <summary>
    /// Instance to XML database
    /// </summary>
    private lanroLia_XML xml;

    /// <summary>
    /// Instance to scene manager
    /// </summary>
    private lanroLia_SceneManager scene;

    /// <summary>
    /// The helper object
    /// </summary>
    private lanroLia_HotspotFactory hotspotFactory;

    /// <summary>
    /// Activated in enterEditMode only when icons are available, and always deactivated in
    /// exitEditMode; it must be assigned.
    /// </summary>
    public GameObject iconChanger;

    private Renderer iconRenderer;

    /// <summary>
    /// Instantiate the script
    /// </summary>
    void Start()
    {
        editor = FindObjectOfType<LANROLIA_Editor>();
        hotspot = GetComponent<lanroLia_Hotspot>();
        xml = FindObjectOfType<lanroLia_XML>();
        scene = FindObjectOfType<lanroLia_SceneManager>();
        hotspotFactory = FindObjectOfType<lanroLia_HotspotFactory>();
        iconRenderer = GetComponentInChildren<Renderer>();
    }

    /// <summary>
    /// Called every <see cref="Frame" />
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Uses the hotspot's own buttonDistance as the radius, so changing the distance below also
        // changes the radius on the next frame.
        lanroLia_Tools.SphericalToCartesian(hotspot.buttonDistance, cameraRot.y, cameraRot.x, out newPos);

        //Moves a parent level (such as the background image) or the actual hotspot to the new position
        if (transform.parent != null)
        {
            // With a parent, the parent is moved but the scale below applies to this transform
            // itself.
            transform.parent.position = newPos;
        }
        else
        {
            transform.position = newPos;
        }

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

        //Scales the asset by a scaleFactor
        transform.localScale = oScale * scaleFactor;

        float zAxisRotation = 0.0f;

        /* Z-OFFSET Rotation */
        if (Input.GetKey(KeyCode.P))
            zAxisRotation = -25.0f;

        if (Input.GetKey(KeyCode.O))
            zAxisRotation = 25.0f;

        // Holding Alt uses the camera roll in place of the O/P keys. Only a roll above 10 or below
        // -10 degrees changes distance and scale.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            zAxisRotation = cameraRot.z;
            Debug.Log("Z: Position: " + cameraRot.z);
        }


        Debug.Log("Distance " + hotspot.buttonDistance + " ; SCALE " + scaleFactor + " zOFFROT" + zAxisRotation);

        float distance = 0.001f;
        float sScale = 0.00005f;

        // Same rule as for POIs. At 25 degrees the distance changes by 0.015 and the scale by
        // 0.00075 per frame. The distance only decreases while it is at least 0.3 and only
        // increases while it is at most 21.
        if (zAxisRotation >= 10.0f && hotspot.buttonDistance >= 0.3f)
        {
            hotspot.buttonDistance -= (zAxisRotation - 10.0f) * distance;

            if (scaleFactor >= 0.1)
            {
                scaleFactor = scaleFactor - (zAxisRotation - 10.0f) * sScale;

            }
        }
        else if (zAxisRotation <= -10.0f && hotspot.buttonDistance <= 21.0f)
        {
            hotspot.buttonDistance -= (zAxisRotation + 10.0f) * distance;

            if (scaleFactor <= 50.0f)
            {
                scaleFactor = scaleFactor - (zAxisRotation + 10.0f) * sScale;

            }
        }

        // Called after the distance and scale change so the text matches this frame's values.
        hotspot.updateTextRatio();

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

        // The distance is saved divided by 1.3, for example 13 is saved as 10; the scale is saved
        // unchanged.
        db.changeHotspotPosition(manager.getCurrentLocationId(), hotspotIndex, -camRotation.y, camRotation.x, scaleFactor, hotspot.buttonDistance / 1.3f /* HOTSPOT KORREKTUR */);
    }

    /// <summary>
    /// Enters the edit mode
    /// </summary>
    public override void enterEditMode()
    {

        if (hotspot == null)
        {
            hotspot = GetComponent<lanroLia_Hotspot>();
        }


        xml = FindObjectOfType<lanroLia_XML>();
        // The icon changer is shown only if the XML defines at least one icon.
        if (xml.getAllIcons().Count != 0)
        {
            iconChanger.SetActive(true);
        }

        Renderer renderer = GetComponentInChildren<Renderer>();
        lanroLia_TextBG textBg = transform.parent.GetComponentInChildren<lanroLia_TextBG>();

        hotspot.isInEditMode = true;

        // Hidden and on-hover hotspots are made partly visible while editing: text background at
        // 0.7, icon alpha at 0.3.
        if (hotspot.visibility == IconVisiblity.Hidden || hotspot.visibility == IconVisiblity.OnHover)
        {
            if (textBg != null)
                textBg.setTransparency(0.7f);

            Color color = renderer.material.color;
            color.a = 0.3f;
            renderer.material.color = color;
        }

        // Remembers that the renderer was forced on.
        if (!renderer.enabled)
        {
            renderer.enabled = true;
            disableRendererOnEnd = true;
        }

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

        if (hotspot == null)
        {
            hotspot = GetComponent<lanroLia_Hotspot>();
        }

        iconChanger.SetActive(false);

        hotspot.isInEditMode = false;

        // Hidden and on-hover hotspots get their renderer switched off again on exit, whether or
        // not it was on before editing.
        if (hotspot.visibility == IconVisiblity.Hidden || hotspot.visibility == IconVisiblity.OnHover)
        {
            // Retail fix
            disableHotspotsRendererTemporaryFix();
        }

        lanroLia_TextBG textBg = transform.parent.GetComponentInChildren<lanroLia_TextBG>();

        if (textBg != null)
        {
            if (hotspot.visibility == IconVisiblity.Hidden || hotspot.visibility == IconVisiblity.OnHover)
            {
                textBg.setTransparency(0.0f);
            }

        }
    }

    /// <summary>
    /// Disables the renderer inside a hotspot if hidden for some reason (retail fix)
    /// </summary>
    private void disableHotspotsRendererTemporaryFix()
    {
        Renderer renderer = GetComponentInChildren<Renderer>();
        renderer.enabled = false;

    }

    /// <summary>
    /// Switches the icon.
    /// </summary>
    public override void switchIcon()
    {
        // After cycling the icon in the XML, the hotspots are respawned so the new icon shows,
        // then editor attributes for the location are reset.
        xml.switchThroughIconDicHotspot(hotspotIndex, scene.getCurrentLocationId());
        scene.respawnHotspots();
        scene.resetCurrentLocationEditorDependendAttributes();
    }

    /// <summary>
    /// Updates the object every frame
    /// </summary>
    void Update()
    {
        if (LANROLIA_Editor.EditorMode)
        {
            customUpdateLoop();
        }
    }

    /// <summary>
    /// Custom update loop function.
    /// Create separately since Update is already implemented in base class.
    /// </summary>
    public void customUpdateLoop()
    {
        // In editor mode the icon renderer is forced back on every frame, overriding anything that
        // hid it.
        if (!iconRenderer.enabled)
            iconRenderer.enabled = true;

    }
}
