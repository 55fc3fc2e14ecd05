/// The battery level represents the percentage of charge remaining in the controller.
public enum GvrControllerBatteryLevel {
  /// An error occured when fetching the battery level.
  Error = -1,

  /// The current battery level is unknown.
  Unknown = 0,

  /// The battery has reached critical levels and should be charged.
  CriticalLow = 1,

  /// The battery is low.
  Low = 2,

  /// The battery is at a medium level.
  Medium = 3,

  /// The battery is almost full.
  AlmostFull = 4,

  /// The battery is full.
  Full = 5
};
