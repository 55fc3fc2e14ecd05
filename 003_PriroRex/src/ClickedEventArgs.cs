using UnityEngine;

/// Provides callbacks for Controller events.
public struct ClickedEventArgs
{
  /// The controller index.
  public uint controllerIndex;

  /// One or more GvrControlsHand flags representing the buttons of the touchpad involved.
  public uint flags;

  /// X position on the touchpad. Value ranges from -1.0 (left) to 1.0 (right). 
  public float padX;

  /// Y position on the touchpad. Value ranges from -1.0 (bottom) to 1.0 (top). 
  public float padY;
}

/// Callback for Controller-related events.
public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
