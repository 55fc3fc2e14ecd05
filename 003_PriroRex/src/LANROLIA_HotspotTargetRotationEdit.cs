using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A script inside the location list that is responsible to edit the target rotation of a hotspot if it is a location target
/// </summary>
public class lanroLia_HotspotTargetRotationEdit : lanroLia_EditFunction
{
    /// <summary>
    /// Reference to the editor to accces the camera rotation
    /// </summary>
    private LANROLIA_Editor editor;

    /// <summary>
    /// The text mesh to show
    /// </summary>
    private TextMesh text;

    /// <summary>
    /// The source id of the hotspot
    /// </summary>
    public string sourceId;

    /// <summary>
    /// The name of the target location
    /// </summary>
    public string locationName;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    IEnumerator Start()
    {
        editor = FindObjectOfType<LANROLIA_Editor>();
        text = this.GetComponentInChildren<TextMesh>();
        // Waits until the end of the first frame so sourceId and locationName can be set by
        // whoever spawned this object before the label is built.
        yield return new WaitForEndOfFrame();
        // Label text has the form "<sourceId>: <locationName>".
        text.text = sourceId + ": " + locationName;
    }

    /// <summary>
    /// Updates this script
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
    /// The <see cref="Editor"/> called editUpdate method
    /// </summary>
    public override bool editUpdate()
    {
        Vector3 cameraRot = editor.CameraRotation;
        Vector3 newPos;

        // Fixed radius of 19.75 for the marker.
        lanroLia_Tools.SphericalToCartesian(19.75f, cameraRot.y, cameraRot.x, out newPos);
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
    /// Saves chanes to the XML file
    /// </summary>
    public override void saveChanges()
    {
        lanroLia_XML db = FindObjectOfType<lanroLia_XML>();
        lanroLia_SceneManager manager = FindObjectOfType<lanroLia_SceneManager>();

        Vector3 camRotation = editor.CameraRotation;

        // Saved against the sourceId location rather than the current one, with yaw negated like
        // the other edit functions.
        db.changeLocationHotspotTargetRotation(sourceId, hotspotIndex, -camRotation.y, camRotation.x);
    }

    /// <summary>
    /// Called when the script is starte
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
    /// Called when mouse executes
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
    /// The switch icon function. Not supported.
    /// </summary>
    public override void switchIcon()
    {
    }
}
