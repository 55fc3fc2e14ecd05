using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts or stops the show spot's rotation.
/// </summary>
[RequireComponent(typeof(Button))]
public class LANROLIA_btnShowSpotPlayPause : lanroLia_Execute  {

    public LANROLIA_ShowSpot showSpot;



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public override void Command() {
        showSpot.startOrStopRotation();
    }
}
