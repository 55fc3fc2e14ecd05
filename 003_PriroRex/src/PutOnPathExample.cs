/*
 * Draws a slider for a 0–1 path position, places this object there with iTween, and turns it
 * toward the point 0.05 further along.
 */
using UnityEngine;

public class PutOnPathExample : MonoBehaviour {
	public Transform[] path;
	public float percentage;
	void OnGUI() {
		percentage=GUI.HorizontalSlider(new Rect(23,194,204,40), percentage, 0.0f, 1.0f);
		iTween.PutOnPath(gameObject,path,percentage);
		transform.LookAt(iTween.PointOnPath(path,percentage+.05f));
	}
	
	void OnDrawGizmos() {
		iTween.DrawPath(path);
	}
}
