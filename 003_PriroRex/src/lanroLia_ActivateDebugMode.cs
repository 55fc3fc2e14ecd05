/*
 * Sets the static lanroLia_XML.debugForce flag while F12 is held, at Awake or on any later frame.
 * Update beeps only on the first activation, and nothing here ever clears the flag.
 */
using UnityEngine;

public class lanroLia_ActivateDebugMode : MonoBehaviour
{
    void Awake()
    {
        if (Input.GetKeyDown(KeyCode.F12) || Input.GetKey(KeyCode.F12))
        {
            lanroLia_XML.debugForce = true;
            System.Media.SystemSounds.Beep.Play();
            Debug.Log("Debug Mode activated in Awake!");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F12) || Input.GetKey(KeyCode.F12))
        {
            if (lanroLia_XML.debugForce == false)
            {
                System.Media.SystemSounds.Beep.Play();
                Debug.Log("Debug Mode activated in Update!");
            }
            lanroLia_XML.debugForce = true;
        }
    }
}
