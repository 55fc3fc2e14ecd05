using UnityEngine;

/// <summary>
/// Base for hotspot behaviours; loading holds a 0 to 1 progress value.
/// </summary>
public abstract class lanroLia_Hotspot_behavior : lanroLia_MouseListener 
{
	public float loading = 0;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

}
