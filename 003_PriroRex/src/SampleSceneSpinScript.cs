/*
 * Each frame, moves the object on a circle of the given radius in its parent's XZ plane, then
 * faces the world origin or spins by rotateXYZ degrees per second.
 */
using UnityEngine;

public class SampleSceneSpinScript : MonoBehaviour {
  public float speed = 0.1f;
  public float radius = 1.5f;
  public Vector3 rotateXYZ = Vector3.zero;

  void Start() {
  }

  void Update() {
    transform.localPosition = new Vector3(
      radius * Mathf.Sin(Time.time * speed),
      0,
      radius * Mathf.Cos(Time.time * speed)
    );
    // A near-zero rotateXYZ, with squared length up to 0.01, means face the origin instead.
    if (rotateXYZ.sqrMagnitude <= 0.01f) {
      transform.LookAt(Vector3.zero);
    } else {
      transform.localEulerAngles = rotateXYZ * Time.time;
    }
  }
}
