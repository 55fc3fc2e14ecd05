using UnityEngine;

/// <summary>
/// 
/// R3D Components
/// Start position of the r3d tour when loaded from assetbundle
/// needs the be the child of an empty game bbject with the position of the cameramanager
/// </summary>
public class lanroLia_R3DStartPosition : MonoBehaviour {

    /// <summary>
    /// Moves the camera rig onto this marker once the scene loads, so the tour starts at the
    /// marker's pose.
    /// </summary>
    private void Start()
    {
         // Throws if no camera manager exists in the loaded scenes.
         lanroLia_CameraManager cameraMan = FindObjectOfType<lanroLia_CameraManager>();
        cameraMan.transform.position = this.transform.position;
        cameraMan.transform.rotation = this.transform.rotation;
    }
}
