using UnityEngine;

/// <summary>
/// A class that is responsible for editing the center point of a <see cref="lanroLia_Overlaymedia"/> in the editor mode
/// </summary>
public class lanroLia_OverlaymediaPointEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// The <see cref="Editor"/> update method
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // A radius of 275 puts the point far out, in front of the overlay media.
        lanroLia_Tools.SphericalToCartesian(275f, cameraRot.y, cameraRot.x, out newPos);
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
    /// Called when the script starts
    /// </summary>
    public override void enterEditMode()
    {

    }

    /// <summary>
    /// Called when the script ends
    /// </summary>
    public override void exitEditMode()
    {

    }

    /// <summary>
    /// Saving is not supported for this edit function
    /// </summary>
    public override void saveChanges()
    {
    }

    /// <summary>
    /// Executes this script
    /// </summary>
    public override void Execute()
    {
        // Logs every time Execute is called while this point is hovered.
        Debug.Log("Hover: " + gameObject.name);
        if (Input.GetButtonDown("Submit") ||
            OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active) ||
            lanroLia_CardboardAndPCTriggerBoolean.IsTriggered ||
            Input.GetAxisDown("TriggerSubmit"))
        {
            editing = true;
        }
    }

    /// <summary>
    /// Called before the first frame updates
    /// </summary>
    void Start()
    {
        // Looked up in Start; editUpdate assumes this has run.
        editor = FindObjectOfType<LANROLIA_Editor>();
    }

    /// <summary>
    /// Updates this script every frame
    /// </summary>
    void Update()
    {
        transform.LookAt(Vector3.zero);
        transform.Rotate(90, 0, 0);
        if (editing)
        {
            editing = editUpdate();
        }
    }

    /// <summary>
    /// The switch icon function. Not implemented.
    /// </summary>
    public override void switchIcon()
    {
        //Do nothing
    }

}
