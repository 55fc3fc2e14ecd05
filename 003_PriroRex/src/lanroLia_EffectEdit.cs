using UnityEngine;

/// <summary>
/// A class that is responsible for editing a hotspot inside the editor mode
/// </summary>
public class lanroLia_EffectEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// Instantiate the script
    /// </summary>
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

        // A fixed radius of 7 is used only to build a direction; only the parent's rotation
        // changes, not its position.
        lanroLia_Tools.SphericalToCartesian(7.0f, cameraRot.y, cameraRot.x, out newPos);
        transform.parent.LookAt(newPos);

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

        // Only yaw, negated, and pitch are saved; no scale or distance.
        db.changeHotspotPosition(manager.getCurrentLocationId(), hotspotIndex, -camRotation.y, camRotation.x);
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
    /// Updates the script
    /// </summary>
    void Update()
    {
        // Runs every frame even when not editing, keeping the object facing the origin. The extra
        // 90 degrees about X aligns the mesh's up axis with that direction.
        transform.LookAt(Vector3.zero);
        transform.Rotate(90, 0, 0);
        if (editing)
        {
            editing = editUpdate();
        }
    }

    /// <summary>
    /// Enters the edit mode
    /// </summary>
    public override void enterEditMode()
    {
    }

    /// <summary>
    /// Exits the edit mode
    /// </summary>
    public override void exitEditMode()
    {
    }

    /// <summary>
    /// Icon switching is not supported for this edit function
    /// </summary>
    public override void switchIcon()
    {
    }
}
