//
// Purpose: Simple throwing mechanic to test hand Velocity/AngularVelocity
//
//=============================================================================

using UnityEngine;

// This component saves some setup. SteamVR_TrackedObject uses the same default
// that this does, but you can remove this requirement by passing in your own enum.
[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow: MonoBehaviour
{
	public GameObject prefab;
	public Rigidbody attachPoint;

	SteamVR_TrackedObject trackedObj;
	FixedJoint joint;

	void Awake()
	{
		trackedObj = GetComponent<SteamVR_TrackedObject>();
	}

	void FixedUpdate()
	{
		var device = SteamVR_Controller.Input((int)trackedObj.index);

		// Only one held object at a time. Touching the trigger spawns the prefab at the attach
		// point and fixes it there with a joint.
		if (joint == null && (device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger)))
		{
			var go = GameObject.Instantiate(prefab);
			go.transform.position = attachPoint.transform.position;

			joint = go.AddComponent<FixedJoint>();
			joint.connectedBody = attachPoint;
		}
		else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger))
		{
			var go = joint.gameObject;
			var rigidbody = go.GetComponent<Rigidbody>();
			// Removed at once rather than deferred, so it cannot hold the body during the coming
			// physics step.
			Object.DestroyImmediate(joint);
			joint = null;
			// A released object lives 15 seconds.
			Object.Destroy(go, 15.0f);

			// Device velocities are in tracking space and are turned into world space through the
			// origin or parent. Without either, they are used as they are.
			var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
			if (origin != null)
			{
				rigidbody.velocity = origin.TransformVector(device.velocity);
				rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
			}
			else
			{
				rigidbody.velocity = device.velocity;
				rigidbody.angularVelocity = device.angularVelocity;
			}

			// Raising the cap to the current spin keeps Unity's default angular velocity limit
			// from clipping it.
			rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
		}
	}
}
