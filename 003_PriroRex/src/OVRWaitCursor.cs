using UnityEngine;


/// <summary>
/// Rotates the passed object so that a standard loading icon appears.
/// </summary>
public class OVRWaitCursor : MonoBehaviour
{
	public Vector3 rotateSpeeds = new Vector3 (0f, 0f, -60f);

	void Update ()
	{
		// Scaled by frame time, so the default of -60 turns the icon 60 degrees per second about
		// z.
		transform.Rotate (rotateSpeeds * Time.smoothDeltaTime);
	}


}
