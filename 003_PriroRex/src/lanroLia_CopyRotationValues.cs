/*
 * Copies the checked Euler axes of one transform's world rotation onto another's, leaving the
 * unchecked axes as they were.
 */
using UnityEngine;

public class lanroLia_CopyRotationValues : MonoBehaviour {
	public Transform original;
	public Transform apply;
	public bool copyX;
	public bool copyY;
	public bool copyZ;

	/// <summary>
	/// LateUpdate runs after every Update, so the copy sees this frame's final rotation of
	/// original.
	/// </summary>
	private void LateUpdate() {
		Vector3 originalRot = original.rotation.eulerAngles;
		Vector3 applyRot = apply.rotation.eulerAngles;
		Vector3 endRot = applyRot;

		if (copyX) {
			endRot.x = originalRot.x;
		}

		if (copyY) {
			endRot.y = originalRot.y;
		}

		if (copyZ) {
			endRot.z = originalRot.z;
		}

		apply.rotation = Quaternion.Euler(endRot);
	}
}
