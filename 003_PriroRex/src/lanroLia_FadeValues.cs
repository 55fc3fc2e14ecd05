/*
 * Holds an alpha value, a UI Graphic and a material; since it does not derive from MonoBehaviour,
 * Unity never calls its Start or Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class LANROLIA_FadeValues
{
	public string alphaValue;
    public Graphic graphic46;
    public Material graphicMaterial;
	// Use this for initialization
	public LANROLIA_FadeValues(float alphaValue, Graphic graphic46, Material graphicMaterial) {
	}
	


	void Start () {

	}
	
	void Update () {
		
	}
}
