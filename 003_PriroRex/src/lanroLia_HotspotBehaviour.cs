/*
 * Turns a hotspot toward the world origin, tilts it 90 degrees, then spins it about its own Y
 * axis.
 */
using UnityEngine;

public class lanroLia_HotspotBehaviour : MonoBehaviour {
	private Transform playerObject;
	public float rotate = 1.0f;
	private Vector3 vector;
	public Vector3 offset = Vector3.zero;

	void Start () {
		// vector is fixed here, so changing rotate after Start has no effect. LateUpdate turns by
		// it in local space each frame.
		vector = new Vector3 (0, rotate, 0);
		transform.LookAt (Vector3.zero);
		transform.Rotate (90, 0, 0, Space.Self);
	}

	void LateUpdate() {
		transform.Rotate (vector);
	}
}
