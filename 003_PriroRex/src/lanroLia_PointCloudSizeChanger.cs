 /*
  * Lets the player grow or shrink the point size of a point-cloud material with the Vertical2
  * input axis, keeps it between 0 and 0.2, and puts the starting size back when the component is
  * destroyed.
  */
 using UnityEngine;

 public class lanroLia_PointCloudSizeChanger : MonoBehaviour {

 	public Material pointCloudMaterial;

 	private float pointSize;
 	private float oldSize;
 	private float speed = 0.001f;

 	// Use this for initialization
 	void Start () {
 		oldSize = pointCloudMaterial.GetFloat( "_Size" );

 	}

 	// Update is called once per frame
 	void Update () {

 		if(Input.GetAxis("Vertical2") != 0)
 		{
 			float size = pointCloudMaterial.GetFloat( "_Size" );
 			// The step is the axis value times 0.001 per frame, not scaled by frame time; holding
 			// the axis at 1 for 100 frames adds 0.1.
 			size = size + Input.GetAxis( "Vertical2" ) * speed;

 			if( size < 0 ){
 				size = 0;
 			}
 			if( size > 0.2f ){
 				size = 0.2f;
 			}
 			pointCloudMaterial.SetFloat( "_Size", size );
 		}
 	}

 	void OnDestroy()
 	{
 		pointCloudMaterial.SetFloat( "_Size", oldSize );
 	}
 }
