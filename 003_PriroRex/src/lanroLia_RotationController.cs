using UnityEngine;

/// <summary>
/// This script controls the rotation of the attached game object
/// </summary>
public class lanroLia_RotationController : MonoBehaviour 
{
    public Transform affectedTransform;
	public Vector3 rotation = Vector3.zero;
    public int zeroDepth = 1;
    public Vector3 localScale = Vector3.one;
	
	// Use this for initialization
	void Start () 
    {
        if (affectedTransform == null)
            affectedTransform = transform;
	}
	
	// LateUpdate is called after the Update-function and before all updates of the scripts that are attached to the child game-objects.
    // It is more efficient than resetting the rotation and scale-settings of the children in the Update() function
	void LateUpdate () 
    {
        // Runs in LateUpdate so it overrides any rotation set during Update.
        affectedTransform.localRotation = Quaternion.Euler(rotation);

        // To prevent child game-objects from being rotated and scaled because of the parent rotation and scale-change, we need to reset it for x parent levels 
        Transform inversTransform = affectedTransform.parent;
        // Each level needs a parent; a zeroDepth deeper than the hierarchy hits a null parent.
        for (int i = 0; i < zeroDepth; i++)
        {
            inversTransform.localRotation = Quaternion.identity;
            inversTransform.localScale = localScale;
            inversTransform = inversTransform.parent;
        }
        
	}
}
