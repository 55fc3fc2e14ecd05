/*
 * Returns a constant 1e13 as the free space in MB, so any size check against it passes.
 */
using UnityEngine;

public class lanroLia_DiskUtils : MonoBehaviour {
    public static float GetFreeSpaceInMB() {
        return 10000000000000f;
    }
}
