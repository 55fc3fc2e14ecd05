using UnityEngine;

public class lanroLia_SingleMirrorMode : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// The flag is read here, but nothing is done with it yet.
		if(lanroLia_XML.singleMirrorMode)
		{
			
		}
	}
}
