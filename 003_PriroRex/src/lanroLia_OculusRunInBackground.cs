using UnityEngine;

//works only in Build not in editor
public class lanroLia_OculusRunInBackground : MonoBehaviour
{


    // Use this for initialization
    void Awake()
    {
        // Keeps the app updating when the window loses focus.
        Application.runInBackground = true;
    }
}
