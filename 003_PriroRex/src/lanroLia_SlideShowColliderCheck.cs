/*
 * Tracks the colliders that overlap this object's trigger, and isCompletlyVisible reports true
 * only while none do. Colliders under the slideshow's parent and those in alsoIgnorThese are
 * excluded. init builds the lists lazily and is also called from OnTriggerEnter, in case a trigger
 * fires before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class lanroLia_SlideShowColliderCheck : MonoBehaviour {

	#region public vars
	public Transform player;
	public Transform actualSlideShow;
	#endregion

	#region private vars
	List<Collider> colliders;
	List<Collider> ignorColliders;
	public Collider[] alsoIgnorThese;
	#endregion

	// Use this for initialization
	void Start () {
		init ();
	}

	void init()
	{
		if (colliders == null) {
			colliders = new List<Collider> ();
		}

		if (ignorColliders == null) {
			ignorColliders = new List<Collider> ();
			// Every collider below the slideshow's parent is ignored, so the slideshow's own parts
			// never count as overlaps.
			ignorColliders.AddRange (actualSlideShow.parent.GetComponentsInChildren<Collider> ());
			ignorColliders.AddRange (alsoIgnorThese);
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (actualSlideShow.parent.localScale.x > 0 && !isCompletlyVisible ()) {
		}
	}

	void OnTriggerEnter(Collider other)
	{
		init ();
		if (!ignorColliders.Contains (other)) {
			colliders.Add (other);
			Debug.Log ("Add " + other.name);
		}
	}

	void OnTriggerExit(Collider c)
	{
		if (!ignorColliders.Contains (c)) {
			// Remove does nothing for a collider that was never added.
			colliders.Remove (c);
			Debug.Log ("Remove " + c.name);
		}
	}


	public bool isCompletlyVisible()
	{
		return colliders.Count <= 0;
	}

	public bool isCompletlyVisible(float distance) {
		return colliders.Count <= 0;
	}
}
