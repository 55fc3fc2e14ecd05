using UnityEngine;


/// <summary>
/// Recenters the tracked pose of the display
/// when the configured button is pressed.
/// </summary>
public class OVRResetOrientation : MonoBehaviour
{

	public OVRInput.RawButton resetButton = OVRInput.RawButton.Y;

	void Update ()
	{
		// GetDown fires once per press, so holding the button recenters only once.
		if (OVRInput.GetDown (resetButton, OVRInput.Controller.Active)) {
			OVRManager.display.RecenterPose ();
		}

	}


}
