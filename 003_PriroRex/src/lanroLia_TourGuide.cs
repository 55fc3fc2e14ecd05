/*
 * At Start, finds the first SplineInterpolator and SplineController in the scene and disables
 * both. DestroyTour disables them again, skipping any that is missing.
 */
using UnityEngine;

public class lanroLia_TourGuide : MonoBehaviour {

	private SplineController spline; 
	private SplineInterpolator splineInter;
	private GameObject tourObject;
	private bool activated = false;
	void Start () {
		splineInter = FindObjectOfType<SplineInterpolator>();
		splineInter.enabled = false;
		spline = FindObjectOfType<SplineController>();
		spline.enabled = false;
	}
	
	void Update () {
	
	}

	public void DestroyTour () {
		if(splineInter != null){
			splineInter.enabled = false;
		}
		if(spline != null){
			spline.enabled = false;
		}
	}
	
}
