using UnityEngine;

public class lanroLia_ChooseSlideshowCollider : MonoBehaviour {

	public Collider[] colliders;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Enables only colliders[state]; an out-of-range state throws after all colliders are already
	/// disabled.
	/// </summary>
	public void setSlideshowCollider(int state){
		foreach(Collider c in colliders){
			c.enabled = false;
		}
		colliders [state].enabled = true;
	}
}
