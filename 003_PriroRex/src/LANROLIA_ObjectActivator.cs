/*
 * Leaves one entry of objects active by switching all of them off and then one on, chosen either
 * by index or by a bool.
 */
using UnityEngine;

public class lanroLia_ObjectActivator : MonoBehaviour {

    public GameObject[] objects;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    public void turnOnObject(int imageID) {
        foreach (GameObject item in objects) {
            item.SetActive(false);
        }

        objects[imageID].SetActive(true);
    }

    public void turnOnObject(bool active) {
        // false maps to index 0 and true to index 1, so objects needs at least two entries.
        int IntState = System.Convert.ToInt32(active);

        foreach (GameObject item in objects) {
            item.SetActive(false);
        }

        objects[IntState].SetActive(true);
    }
}
