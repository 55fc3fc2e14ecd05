using UnityEngine;

/// <summary>
/// Appends two texts to the helper camera of the editor to show the current rotation in angles
/// Used for debugging purposes
/// </summary>
public class lanroLia_EditorPosition : MonoBehaviour
{
    /// <summary>
    /// The text of the editor
    /// </summary>
    private Transform editorText;

    /// <summary>
    /// The helper camera
    /// </summary>
    private GameObject t_camera;

    /// <summary>
    /// The text mesh
    /// </summary>
    private TextMesh text;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        editorText = transform.Find("EditorText");
        t_camera = transform.parent.gameObject;
        text = editorText.GetComponent<TextMesh>();
    }

    /// <summary>
    /// Updates the script
    /// </summary>
    void Update()
    {
        text.text = "Pan: " + calculatePan() + " , Tilt: " + calculateTilt();
    }

    /// <summary>
    /// Calculates the pan
    /// </summary>
    /// <returns>Returns the pan</returns>
    private int calculatePan()
    {
        // The euler angle is truncated to whole degrees. Example: a yaw of 90 gives (90 - 360) *
        // -1 - 270 = 0, and 0 gives 90.
        int pan = (int)t_camera.transform.eulerAngles.y;
        pan = (pan - 360) * -1;
        pan -= 270;
        return pan;
    }

    /// <summary>
    /// Calculates the tilt.
    /// </summary>
    /// <returns>Returns the tilt.</returns>
    private int calculateTilt()
    {
        int tilt = (int)t_camera.transform.eulerAngles.x;

        // Unity reports pitch as 0 to 360; values at 90 or above are taken as upward tilt.
        // Example: 350 gives 10, and 30 gives -30, so looking up is positive.
        if (tilt >= 90)
            tilt = (tilt - 360) * -1;
        else
            tilt = tilt * -1;

        return tilt;
    }

}
