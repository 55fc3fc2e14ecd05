using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// We need this for WebGL, since there we get no value for Input.allowInput
/// </summary>
public class lanroLia_DeactivateInputIfInputfieldHasFocus : MonoBehaviour
{
    private InputField inputField;

    // Use this for initialization
    private void Start()
    {
        inputField = GetComponent<InputField>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs every frame, so focus changes take effect one frame later at most.
        if (inputField.isFocused)
        {
            // Input.allowInput is static and global, so focus in this one field blocks keyboard
            // input for the whole application.
            if (Input.allowInput)
            {
                Input.allowInput = false;
            }
        }
        else
        {
            if (!Input.allowInput)
            {
                Input.allowInput = true;
            }
        }
    }

    /// <summary>
    /// Restores input when the object is disabled, otherwise a focused field being hidden would
    /// leave input blocked.
    /// </summary>
    private void OnDisable()
    {
        if (!Input.allowInput)
        {
            Input.allowInput = true;
        }
    }
}
