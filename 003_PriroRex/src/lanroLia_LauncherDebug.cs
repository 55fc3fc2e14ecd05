/*
 * While F12 is pressed or held, the static lanroLia_XML.debugForce flag is set every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Media;

public class lanroLia_LauncherDebug : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F12) || Input.GetKey(KeyCode.F12))
        {
            // The beep and log happen only on the frame the flag first turns on.
            if (!lanroLia_XML.debugForce)
            {
                SystemSounds.Beep.Play();
                Debug.Log("Debug Mode activated in Update!");
            }

            lanroLia_XML.debugForce = true;
        }
    }
}
