/*
 * Draws a wire sphere of radius one around the object's position in the editor's scene view, so
 * the object can be seen and picked there.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour {

	#region Variables

	#region Constructor

	#endregion

	#region Setter Getter

	#endregion
	
	#endregion

	#region Methods

	#region Constructor

	#endregion

	#region Setter Getter

	#endregion

	#region Unity CallBacks
	
	void OnDrawGizmos( ){
		Gizmos.DrawWireSphere( transform.position, 1 );
	}
	
	#endregion
		
	#endregion
}
