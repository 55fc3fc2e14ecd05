using UnityEngine;

/// <summary>
/// Hides this object in VR mode and shows it otherwise, checked once at start.
/// </summary>
public class lanroLia_CheckIfXCloseIsNeeded : MonoBehaviour 
{


	private lanroLia_CameraManager mpc;
	// Use this for initialization
	void Start () 
	{
		mpc = FindObjectOfType<lanroLia_CameraManager>();
		if(mpc.isVRModeActiv())
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
