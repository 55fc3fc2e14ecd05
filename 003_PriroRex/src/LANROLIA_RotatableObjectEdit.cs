using UnityEngine;

public class lanroLia_RotatableObjectEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// Checks if the renderer should be disabled
    /// </summary>
    private bool disableRendererOnEnd = false;

    public Texture2D gameTexture;

    public Texture2D editorTexture;

    private bool invisible = false;

    public bool Invisible
    {
        set { invisible = value; }
    }

    // Use this for initialization
    void Start()
    {
        editor = FindObjectOfType<LANROLIA_Editor>();
    }

    /// <summary>
    /// Called every <see cref="Frame" />
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Fixed radius of 8.
        lanroLia_Tools.SphericalToCartesian(8.0f, cameraRot.y, cameraRot.x, out newPos);
        if (transform.parent != null)
        {
            transform.parent.position = newPos;
        }
        else
        {
            transform.position = newPos;
        }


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
        db.changeHotspotPosition(manager.getCurrentLocationId(), hotspotIndex, -camRotation.y, camRotation.x);
    }

    /// <summary>
    /// Marks the object invisible and runs the exit path at once, so the game texture is restored
    /// and the renderer hidden.
    /// </summary>
    public void setObjectInvisible()
    {
        this.invisible = true;
        this.disableRendererOnEnd = true;
        this.exitEditMode();
    }

    /// <summary>
    /// Enters the edit mode
    /// </summary>
    public override void enterEditMode()
    {
        Renderer renderer = GetComponentInChildren<Renderer>();
        renderer.material.mainTexture = editorTexture;
        // A renderer that was off is switched on and tinted gray so it can be seen while editing,
        // and the state is remembered for exit.
        if (!renderer.enabled)
        {
            renderer.enabled = true;
            renderer.material.color = Color.gray;
            disableRendererOnEnd = true;
        }
    }

    /// <summary>
    /// Exits the edit mode
    /// </summary>
    public override void exitEditMode()
    {
        Renderer renderer = GetComponentInChildren<Renderer>();

        Debug.Log("Insivisble = " + invisible);
        if (disableRendererOnEnd)
        {
            // The renderer is only hidden again on exit once Invisible has been set; otherwise it
            // stays shown.
            if (!invisible)
                return;

            renderer.material.mainTexture = gameTexture;
            renderer.material.color = new Color(1, 1, 1, 0);
            renderer.enabled = false;
        }
    }

    /// <summary>
    /// Icon switching is not supported for this edit function
    /// </summary>
    public override void switchIcon()
    {
    }
}
