//
// Purpose: Simple example of displaying the tracked camera in 3D
//
//=============================================================================

using UnityEngine;

public class SteamVR_TestTrackedCamera : MonoBehaviour
{
	public Material material;
	public Transform target;
	public bool undistorted = true;
	public bool cropped = true;

	private void OnEnable()
	{
		var source = SteamVR_TrackedCamera.Source(undistorted);
		// Paired with Release in OnDisable. The source is looked up by undistorted each time, so
		// changing it while enabled releases a different source.
		source.Acquire();

		// Disabling here runs OnDisable, which releases the source again.
		if (!source.hasCamera)
			enabled = false;
	}

	private void OnDisable()
	{
		material.mainTexture = null;

		var source = SteamVR_TrackedCamera.Source(undistorted);
		source.Release();
	}

	void Update()
	{
		var source = SteamVR_TrackedCamera.Source(undistorted);

		var texture = source.texture;
		if (texture == null)
			return; // not yet initialized
		
		var texelAspect = (float)texture.width / (float)texture.height;

		material.mainTexture = texture;

		if (cropped)
		{
			var frameBounds = source.frameBounds;

			material.mainTextureOffset = new Vector2(frameBounds.uMin, frameBounds.vMin);

			var uScale = (frameBounds.uMax - frameBounds.uMin);
			var vScale = (frameBounds.vMax - frameBounds.vMin);
			material.mainTextureScale = new Vector2(uScale, vScale);

			// Uses the visible UV region's aspect. For example, 640x480 with uScale 0.5 and vScale
			// 1 gives 1.333 × 0.5 = 0.667.
			texelAspect *= Mathf.Abs(uScale / vScale);
		}
		else
		{
			// Known distortion when using a custom texture with direct mode lens undistortion.
			// Flip y instead of x, and sample the other half the image.
			material.mainTextureOffset = Vector2.zero;
			material.mainTextureScale = new Vector2(1, -1);
		}

		// Width stays 1 and height is 1/aspect, e.g. aspect 1.333 gives 0.75.
		target.localScale = new Vector3(1, 1 / texelAspect, 1);

		if (source.hasTracking)
		{
			var pose = source.transform;
			target.localPosition = pose.pos;
			target.localRotation = pose.rot;
		}
	}
}
