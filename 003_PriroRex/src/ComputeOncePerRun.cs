/*
 * Lazily runs the supplied function on the first read of value and returns that result on every
 * later read.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class ComputeOncePerRun<T>
{
  private T _value;
  private bool updated;
  private Func<T> updateValue;

  public ComputeOncePerRun(Func<T> updater) {
    updateValue = updater;
  }

  public T value {
    get {
      if (!updated) {
        // Set before the call, so if the updater throws, later reads return the default value
        // without retrying.
        updated = true;
        _value = updateValue();
      }
      return _value;
    }
  }
}
