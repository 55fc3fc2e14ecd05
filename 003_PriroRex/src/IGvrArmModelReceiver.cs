using UnityEngine;

/// Interface for modules and components that make use of the arm model.
public interface IGvrArmModelReceiver {
  /// Gets or sets the arm model.
  GvrBaseArmModel ArmModel { get; set; }
}
