/*
 * Caches a supplied function's result so it is recomputed at most once per Unity frame, on the
 * first read of value in that frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class ComputeOncePerFrame<T>
{
  private T _value;
  private Func<T> updateValue;
  /// <summary>
  /// Starts at -1, which no frame count matches, so the first read always computes.
  /// </summary>
  private int lastUpdate = -1;

  public ComputeOncePerFrame(Func<T> updater) {
    updateValue = updater;
  }

  public T value {
    get {
      int currUpdate = Time.frameCount;
      if (currUpdate != lastUpdate) {
        lastUpdate = currUpdate;
        _value = updateValue();
      }
      return _value;
    }
  }
}
