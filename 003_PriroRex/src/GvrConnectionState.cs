/// Describes the state of the Daydream Controller connection.
public enum GvrConnectionState {
  /// Fatal error occured, see logs for more details.
  Error = -1,

  /// Controller disconnected.
  Disconnected = 0,

  /// Scanning for a device to connect to.
  Scanning = 1,

  /// Attempting to connect to a discovered device.
  Connecting = 2,

  /// Connected and ready for use.
  Connected = 3
}
