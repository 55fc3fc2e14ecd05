/// Provides data for gaze events.
public struct GazeEventArgs
{
  /// Distance to the gazed object.
  public float distance;
}

/// Callback for gaze events.
public delegate void GazeEventHandler(object sender, GazeEventArgs e);
