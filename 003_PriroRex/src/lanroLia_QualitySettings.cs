using UnityEngine;

public class lanroLia_QualitySettings : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.F1))
		{
			// F1 to F3 switch quality levels 1 to 3; those levels must exist in the project's
			// quality settings.
			QualitySettings.SetQualityLevel (1);
		}
		
		if (Input.GetKeyDown (KeyCode.F2))
		{
			QualitySettings.SetQualityLevel (2);
		}
		
		if (Input.GetKeyDown (KeyCode.F3)) 
		{
			QualitySettings.SetQualityLevel (3);
		}

	}
}
