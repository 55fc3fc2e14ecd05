/*
 * At Start, gives this Canvas the current camera of the first lanroLia_CameraManager found, but
 * only when no world camera is set.
 */
using UnityEngine;

public class lanroLia_AssignCurrentEventMonoCamera : MonoBehaviour {

    void Start() {
        var canvas = GetComponent<Canvas>();
        var cameraManager = FindObjectOfType<lanroLia_CameraManager>();

        if (canvas.worldCamera == null) {
            canvas.worldCamera = cameraManager.getCurrentCamera();
        }
    }

    void Update() {

    }
}
