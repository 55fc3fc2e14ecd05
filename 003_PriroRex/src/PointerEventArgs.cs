using UnityEngine;

/// Provides data for laser pointer events.
public struct PointerEventArgs
{
  /// The controller index.
  public uint controllerIndex;

  /// Button flags.
  public uint flags;

  /// Distance to the target.
  public float distance;

  /// The pointed target.
  public Transform target;
}

/// Callback for laser pointer events.
public delegate void PointerEventHandler(object sender, PointerEventArgs e);
