using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// @cond

/// An interface to facilitate dependency injection for IGvrPointer-based
/// input modules. Useful for mocking test dependencies.
public interface IGvrInputModuleController {
  /// Returns cached EventSystem reference.
  EventSystem eventSystem { get; }

  /// Gets Raycast result reference. Users can add their RaycastResult to this list to
  /// raycast against it from the GvrBasePointerRaycast.
  List<RaycastResult> RaycastResultCache { get; }

  /// Checks if given object is in focus.
  bool ShouldActivate();

  /// Deactivate this object.
  void Deactivate();

  /// Returns common root between the given two game objects.
  GameObject FindCommonRoot(GameObject g1, GameObject g2);

  /// Returns the base eventdata.
  BaseEventData GetBaseEventData();

  /// Returns the first RaycastResult in the given candidates list.
  RaycastResult FindFirstRaycast(List<RaycastResult> candidates);
}
