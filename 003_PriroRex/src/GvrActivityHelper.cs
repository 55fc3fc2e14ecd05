/*
 * Holds two string constants: a native library name and a Java class name.
 */
using UnityEngine;

public static class GvrActivityHelper {
  public const string GVR_DLL_NAME = "gvr";
  public const string PACKAGE_UNITY_PLAYER = "com.unity3d.player.UnityPlayer";
}
