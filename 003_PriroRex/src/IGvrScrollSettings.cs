/// An interface for custom scroll settings to use when using inertial scrolling.
public interface IGvrScrollSettings {
  /// Whether the following settings should be used instead of the default.
  bool InertiaOverride { get; }

  /// The deceleration rate for inertial scrolling.
  float DecelerationRateOverride { get; }
}
