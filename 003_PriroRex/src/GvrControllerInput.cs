using UnityEngine;
using AOT;

/// Error codes reported by the controller api.
public enum GvrErrorType {

  // The error was not caused by any malfunction.
  None = 0,

  // Initialization of the controller failed.
  ControllerCreateFailed = 2,

  // This error code indicates that the vendor service was able to connect, but
  // no frame is available.
  NoFrameAavilable = 3,

  // This error code indicates that the vendor service was able to connect, but
  // there are no more events in the queue.
  NoEventAvailable = 1000000,

  // This error code indicates that the the plugin was able to connect, but no
  // property was available for this controller Id.
  NoPropertyAvailable = 1000001
};

/// Types of events sent by the vendor service.
public enum GvrEventType {
  /// <summary>
  /// No member has the value 0, so a default-initialized GvrEventType is an unnamed value rather
  /// than a real event.
  /// </summary>
  Invalid = -1,
  /// <summary>
  /// The numbers are explicit, so each name always casts to the same integer. Renumbering changes
  /// what stored or exchanged values mean.
  /// </summary>
  Recenter = 1,
  SafetyRegionExit = 2,
  SafetyRegionEnter = 3
}

/// Types of safety regions.
public enum GvrSafetyRegionType {
  /// <summary>
  /// None is 0, so an unset field reads as no safety region.
  /// </summary>
  None = 0,
  Cylinder = 1
};

/// Types of recenter events.
public enum GvrRecenterEventType {
  /// <summary>
  /// Invalid is -1 and nothing is 0, so a default value (0) matches no named member.
  /// </summary>
  Invalid = -1,
  RecenterEventRestart = 1,
  RecenterEventAligned = 2
}

/// Flags of recenter events.
public enum GvrRecenterFlags {
  // No extra flags.
  None = 0
}
