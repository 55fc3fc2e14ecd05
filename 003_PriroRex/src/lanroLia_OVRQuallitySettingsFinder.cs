/*
 * Keypad-driven debug HUD for changing XR eye texture scale and Unity anti-aliasing at runtime.
 * Keypad5 toggles the HUD, which starts hidden. The other keys act only while it is shown, and the
 * text is refreshed on each of those frames.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

public class lanroLia_OVRQuallitySettingsFinder : MonoBehaviour
{
    private int aa;

    private float RenderScale
    {
        get
        {
            return XRSettings.eyeTextureResolutionScale;
        }
        set
        {
            Debug.Log("RenderScale: " + value);
            XRSettings.eyeTextureResolutionScale = value;
        }
    }

    private int UnityAntiAliasing
    {
        get
        {
            return QualitySettings.antiAliasing;
        }
        set
        {
            // Only even values from 0 to 8 are accepted and others are ignored; each accepted
            // change also resets RenderScale to 1.
            if (value%2 == 0 && value <= 8 && value >= 0)
            {
                Debug.Log("AnitAiliasing: " + value);
                QualitySettings.antiAliasing = value;
                RenderScale = 1;
            }
        }
    }

    public Text hud;

    void Start()
    {
        aa = QualitySettings.antiAliasing;
        updateHud();
		hud.enabled = false;
    }


	// Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad5))
        {
            hud.enabled = !hud.enabled;
        }
		
        if(hud.enabled)
        {
            if (Input.GetKeyDown(KeyCode.Keypad2) && RenderScale >= 0.2f)
            {
                RenderScale -= 0.2f;
            }
            if (Input.GetKeyDown(KeyCode.Keypad8))
            {
                RenderScale += 0.2f;
            }

            // Steps AA upward through 0, 2, 4 and 8; at 8 nothing happens.
            if (Input.GetKeyDown(KeyCode.Keypad6))
            {
                if (UnityAntiAliasing < 4) { UnityAntiAliasing += 2; }
                else if(UnityAntiAliasing == 4) { UnityAntiAliasing += 4; }
            }

            // Steps AA down from 8 to 4, 4 to 2 and 2 to 0.
            if (Input.GetKeyDown(KeyCode.Keypad4))
            {
                if (UnityAntiAliasing == 8) { UnityAntiAliasing -= 4; }
                else if (UnityAntiAliasing >= 2) { UnityAntiAliasing -= 2; }
            }

			// Toggles only when the scale is exactly 1 or 4; any other value, such as 1.2 after
			// Keypad8, is left as it is.
			if (Input.GetKeyDown(KeyCode.Keypad7))
			{
				if (RenderScale == 4) { RenderScale = 1; }
				else if(RenderScale == 1) { RenderScale = 4; }
			}

            updateHud();
        }
		
    }

    void updateHud()
    {
        if (hud != null)
        {
            hud.text = "RS: " + RenderScale + " AA:" + UnityAntiAliasing;
        }
    }

}
