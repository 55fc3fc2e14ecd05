using UnityEngine;

public class lanroLia_RotateIcon : MonoBehaviour 
{
    // Use this for initialization
    void Start () 
    {
		
    }
	
    // Update is called once per frame
    void Update () 
    {
        // Spins 25 degrees per second clockwise about the local z axis, independent of frame rate.
        transform.Rotate(0, 0, -25 * Time.deltaTime);
    }
}
