using UnityEngine;

/// <summary>
/// A script to edit the north correction
/// </summary>
public class lanroLia_NorthCorrectionEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// Reference to the scene manager
    /// </summary>
    private lanroLia_SceneManager scene;

    /// <summary>
    /// Use this for initialization
    /// </summary>
	void Awake()
    {
        this.editor = FindObjectOfType<LANROLIA_Editor>();
        this.scene = FindObjectOfType<lanroLia_SceneManager>();
        Vector3 startPos;
        // Starts at yaw 0 and pitch 0, radius 20; saveChanges puts it back here after every save.
        lanroLia_Tools.SphericalToCartesian(20f, 0, 0, out startPos);
        this.transform.position = startPos;
    }

    /// <summary>
    /// The <see cref="Editor"/> called update method
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Pitch is fixed at 0, so the marker only moves around the horizon.
        lanroLia_Tools.SphericalToCartesian(20f, cameraRot.y, 0, out newPos);
        transform.position = newPos;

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

        Vector3 camRotation = editor.CameraRotation;

        // The camera yaw is subtracted from the old correction. Example: a correction of 10 and a
        // yaw of 40 gives -30. C# % keeps the sign, so the result lies in the open range -360 to
        // 360.
        float newNorthCorrection = (scene.NorthCorrection - camRotation.y) % 360;
        scene.NorthCorrection = newNorthCorrection;

        Vector3 startPos;
        lanroLia_Tools.SphericalToCartesian(20f, 0, 0, out startPos);
        this.transform.position = startPos;

        lanroLia_UserMovement user = FindObjectOfType<lanroLia_UserMovement>();
        // The user's yaw is reset to 90 and initRotation is called, so the new correction applies
        // from a known heading.
        user.transform.rotation = Quaternion.Euler(new Vector3(user.transform.rotation.eulerAngles.x, 90.0f, user.transform.rotation.eulerAngles.z));
        user.initRotation();

        // Respawning happens after the XML update so the hotspots and helpers are rebuilt with the
        // new correction.
        db.changeNorthCorrection(scene.getCurrentLocationId(), newNorthCorrection);
        scene.respawnHotspots();
        editor.respawnHelperObjects();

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
            transform.LookAt(Vector3.zero);
            transform.Rotate(90, 0, 0);
            if (editing)
            {
                editing = editUpdate();
            }
        }
        else
        {
            //Do nothing
        }
    }

    /// <summary>
    /// Called when the script is starte
    /// </summary>
    public override void enterEditMode()
    {
        //Do nothing here
    }

    /// <summary>
    /// Called when the script ends
    /// </summary>
    public override void exitEditMode()
    {
        //Do nothing here
    }

    /// <summary>
    /// The switch icon function. Not supported.
    /// </summary>
    public override void switchIcon()
    {
    }
}
