using UnityEngine;
using UnityEngine.EventSystems;

/// @cond

/// An interface for Gvr Event Execution.
public interface IGvrEventExecutor {
  /// Executes the target event handler for the given event data.
  bool Execute<T>(GameObject target, BaseEventData eventData,
      ExecuteEvents.EventFunction<T> functor) where T : IEventSystemHandler;

  /// Executes event handler hierarchy for given event data.
  GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData,
      ExecuteEvents.EventFunction<T> callbackFunction) where T : IEventSystemHandler;

  /// Gets event handler root for a given event data.
  GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler;
}

/// @endcond
