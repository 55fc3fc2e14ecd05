/*
 * Routes mouse position, mouse axes and a remote ID through public static delegates that other
 * code can replace to change the input source. Each property calls its delegate on every read,
 * with nothing cached.
 */
using System;
using UnityEngine;

public static class OmnityInputHelper
{
  public static Func<Vector2> fnMousePosition = () => {
    return Input.mousePosition;
  };

  public static Vector2 mousePosition {
    get { return fnMousePosition(); }
  }

  public static Func<float> fnMouseAxisX = () => {
    return Input.GetAxis("Mouse X");
  };

  public static float mouseAxisX {
    get { return fnMouseAxisX(); }
  }

  public static Func<float> fnMouseAxisY = () => {
    return Input.GetAxis("Mouse Y");
  };

  public static float mouseAxisY {
    get { return fnMouseAxisY(); }
  }

  /// <summary>
  /// Returns -1 until another delegate is assigned.
  /// </summary>
  public static Func<int> fnMouseRemoteID = () => {
    return -1;
  };

  public static int mouseRemoteId {
    get { return fnMouseRemoteID(); }
  }
}
