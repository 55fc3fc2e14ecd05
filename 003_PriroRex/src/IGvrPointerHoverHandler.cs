using UnityEngine;
using UnityEngine.EventSystems;

/// Gaze Pointer event: OnHover handler.
public interface IGvrPointerHoverHandler : IEventSystemHandler {
  /// Callback for IGvrPointerHoverHandler event: OnHover
  void OnGvrPointerHover(PointerEventData eventData);
}
