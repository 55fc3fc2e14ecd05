using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reloads scene 0 to reset the editor.
/// </summary>
public class lanroLia_RestartEditorSettingsButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void restart()
    {
        Application.LoadLevel(0);
        gameObject.SetActive(false);
    }
}
