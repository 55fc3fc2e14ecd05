/*
 * Static memory queries; both return the constant -1.
 */
using UnityEngine;

public class lanroLia_HardwareUtility : MonoBehaviour {
    public static int GetFreeMemory() {
        return -1;
    }

    public static int GetUsedMemory() {
        return -1;
    }
}
