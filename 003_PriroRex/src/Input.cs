/*
 * Routes input queries to UnityEngine.Input, letting one static flag, allowInput, switch most of
 * them off. While it is false, button, key, axis and touch queries return false, 0 or an empty
 * Touch, although Return still reaches GetKeyDown and GetKeyDoubleDown. The class sits in the
 * global namespace, so unqualified Input calls in global-namespace scripts, such as the location
 * selector and issue reporter, resolve here rather than to UnityEngine.Input. The edge helpers for
 * double presses and axis crossings keep their state in static dictionaries keyed by the caller's
 * full stack trace, so each distinct call path tracks its own presses. The mouse-button methods
 * and the device properties pass straight through regardless of the flag.
 */
using System.Collections.Generic;
using UnityEngine;

//Wrapper to input the input manager if necessary.
public static class Input
{
    /// <summary>
    /// Global gate read by most methods here; it is a plain static field, so any script can set it
    /// and the change applies from the next query.
    /// </summary>
    public static bool allowInput = true;
    /// <summary>
    /// Last press time, taken from Time.realtimeSinceStartup, stored per caller stack trace;
    /// GetKeyDoubleDown and GetMouseDoubleDown share it and are kept apart only because their call
    /// stacks differ.
    /// </summary>
    private static Dictionary<string, float> keyTimeSaver = new Dictionary<string, float>();
    /// <summary>
    /// Per caller: true while the axis has been counted as pressed and has not yet dropped to 0.05
    /// or below.
    /// </summary>
    private static Dictionary<string, bool> axisAlreadyPressedSaver = new Dictionary<string, bool>();
    /// <summary>
    /// Per caller: true while the axis is counted as released; it is set to false once the value
    /// rises above 0.05, so GetAxisUp can report the next release exactly once.
    /// </summary>
    private static Dictionary<string, bool> axisAlreadyReleasedSaver = new Dictionary<string, bool>();

    public static bool GetKeyDown(KeyCode key)
    {
        // Return is let through even while input is disabled.
        if (allowInput || key == KeyCode.Return)
        {
            return UnityEngine.Input.GetKeyDown(key);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true when a press of key comes within one second of the previous press seen from the
    /// same call path; Return bypasses allowInput here too.
    /// </summary>
    public static bool GetKeyDoubleDown(KeyCode key)
    {
        if (allowInput || key == KeyCode.Return)
        {
            bool didDoubleDown = false;
            if (UnityEngine.Input.GetKeyDown(key))
            {
                // The stack trace string identifies the call path, so two scripts polling the same
                // key keep separate timings; it is built only on frames where the key went down.
                string invoker = UnityEngine.StackTraceUtility.ExtractStackTrace();
                float pressedTime = Time.realtimeSinceStartup;
                // On the very first press the saved time equals pressedTime, so the gap is 0 and
                // no double press is reported.
                if (!keyTimeSaver.ContainsKey(invoker))
                {
                    keyTimeSaver.Add(invoker, pressedTime);
                }
                Debug.Log("Time during pressed: " + pressedTime + " time saved: " + keyTimeSaver[invoker]);
                float division = pressedTime - keyTimeSaver[invoker];
                // The gap must exceed one frame's deltaTime and be at most 1 s. Example: presses
                // at 10.0 s and 10.6 s give 0.6, a double press; presses at 10.0 s and 11.2 s give
                // 1.2, which is not one.
                if (division > Time.deltaTime && division <= 1f)
                {
                    didDoubleDown = true;
                }
                // Each press becomes the reference for the next, so a third quick press also
                // counts as a double with the second.
                keyTimeSaver[invoker] = pressedTime;
            }
            return didDoubleDown;
        }
        else
            return false;
    }

    /// <summary>
    /// Reports a push once when the axis reaches 0.95 or more, and resets only after the value
    /// drops to 0.05 or below; values between the two thresholds leave the state unchanged.
    /// </summary>
    public static bool GetAxisDown(string axisName)
    {
        if (allowInput)
        {
            // The stack trace string is built on every call here, not only when the threshold is
            // crossed.
            string invoker = UnityEngine.StackTraceUtility.ExtractStackTrace();
            bool didSetDown = false;
            if (UnityEngine.Input.GetAxis(axisName) >= 0.95f)
            {
                if (!axisAlreadyPressedSaver.ContainsKey(invoker))
                {
                    // New callers start as not pressed, so an axis already held at the first call
                    // reports a press at once.
                    axisAlreadyPressedSaver.Add(invoker, false);
                }
                if (!axisAlreadyPressedSaver[invoker])
                {
                    didSetDown = true;
                    axisAlreadyPressedSaver[invoker] = true;
                }
            }
            else if (UnityEngine.Input.GetAxis(axisName) <= 0.05f)
            {
                didSetDown = false;
                if (axisAlreadyPressedSaver.ContainsKey(invoker))
                {
                    // Only callers already seen are reset; an unknown caller gets no entry until
                    // the axis is first pushed.
                    axisAlreadyPressedSaver[invoker] = false;
                }
            }
            return didSetDown;
        }
        else
            return false;
    }

    /// <summary>
    /// Mirror of GetAxisDown for release: returns true once when the axis falls to 0.05 or below
    /// after having been above it.
    /// </summary>
    public static bool GetAxisUp(string axisName)
    {
        if (allowInput)
        {
            string invoker = UnityEngine.StackTraceUtility.ExtractStackTrace();
            bool didSetUp = false;

            if (UnityEngine.Input.GetAxis(axisName) <= 0.05f)
            {
                if (!axisAlreadyReleasedSaver.ContainsKey(invoker))
                {
                    // New callers start as released, so a first call with the axis at rest reports
                    // nothing; a release is reported only after this caller has seen the axis
                    // above 0.05.
                    axisAlreadyReleasedSaver.Add(invoker, true);
                }
                if (!axisAlreadyReleasedSaver[invoker])
                {
                    didSetUp = true;
                    axisAlreadyReleasedSaver[invoker] = true;
                }
            }
            else if (UnityEngine.Input.GetAxis(axisName) > 0.05f)
            {
                didSetUp = false;
                if (axisAlreadyReleasedSaver.ContainsKey(invoker))
                {
                    // Marking the caller as not released arms the next release report.
                    axisAlreadyReleasedSaver[invoker] = false;
                }
            }
            return didSetUp;
        }
        else
            return false;
    }

    /// <summary>
    /// Uses the same scheme as GetKeyDoubleDown for a mouse button, with a tighter window of 0.3 s:
    /// clicks 0.2 s apart count, clicks 0.4 s apart do not. It shares keyTimeSaver with the key
    /// version.
    /// </summary>
    public static bool GetMouseDoubleDown(int mouseButton)
    {
        if (allowInput)
        {
            bool didDoubleDown = false;
            if (UnityEngine.Input.GetMouseButtonDown(mouseButton))
            {
                string invoker = UnityEngine.StackTraceUtility.ExtractStackTrace();
                float pressedTime = Time.realtimeSinceStartup;
                if (!keyTimeSaver.ContainsKey(invoker))
                {
                    keyTimeSaver.Add(invoker, pressedTime);
                }
                Debug.Log("Time during pressed: " + pressedTime + " time saved: " + keyTimeSaver[invoker]);
                float division = pressedTime - keyTimeSaver[invoker];
                if (division > Time.deltaTime && division <= 0.3f)
                {
                    didDoubleDown = true;
                }
                keyTimeSaver[invoker] = pressedTime;
            }
            return didDoubleDown;
        }
        else
            return false;
    }

    /// <summary>
    /// This and the Get* wrappers that follow return false while input is disabled, with no
    /// exception for Return.
    /// </summary>
    public static bool GetButtonDown(string buttonName)
    {
        if (allowInput)
            return UnityEngine.Input.GetButtonDown(buttonName);
        else
            return false;
    }

    public static bool GetButtonUp(string buttonName)
    {
        if (allowInput)
            return UnityEngine.Input.GetButtonUp(buttonName);
        else
            return false;
    }

    public static bool GetButton(string buttonName)
    {
        if (allowInput)
            return UnityEngine.Input.GetButton(buttonName);
        else
            return false;
    }

    /// <summary>
    /// The three mouse-button wrappers ignore allowInput and always forward to Unity.
    /// </summary>
    public static bool GetMouseButtonDown(int button)
    {
        return UnityEngine.Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return UnityEngine.Input.GetMouseButtonUp(button);
    }

    public static bool GetMouseButton(int button)
    {
        return UnityEngine.Input.GetMouseButton(button);
    }

    public static bool GetKeyUp(KeyCode key)
    {
        if (allowInput)
            return UnityEngine.Input.GetKeyUp(key);
        else
            return false;
    }

    public static bool GetKey(KeyCode key)
    {
        if (allowInput)
            return UnityEngine.Input.GetKey(key);
        else
            return false;
    }

    public static bool GetKey(string keyName)
    {
        if (allowInput)
            return UnityEngine.Input.GetKey(keyName);
        else
            return false;
    }

    public static bool GetKeyDown(string keyName)
    {
        if (allowInput)
            return UnityEngine.Input.GetKeyDown(keyName);
        else
            return false;
    }

    // Summary:
    //     Returns true the first frame the user hits any key or mouse button.
    //
    // Returns:
    //     True when user presses any key or mouse button.
    public static bool anyKeyDown
    {
        get
        {
            if (allowInput)
                return UnityEngine.Input.anyKeyDown;
            else
                return false;
        }
    }

    /// <summary>
    /// Axis values fall back to 0 while input is disabled.
    /// </summary>
    public static float GetAxis(string axisName)
    {
        if (allowInput)
            return UnityEngine.Input.GetAxis(axisName);
        return 0f;
    }

    public static float GetAxisRaw(string axisName)
    {
        if (allowInput)
            return UnityEngine.Input.GetAxisRaw(axisName);
        return 0f;
    }

    /// <summary>
    /// While input is disabled, a default Touch is returned instead of Unity's touch at index.
    /// </summary>
    public static Touch GetTouch(int index)
    {
        if (allowInput)
            return UnityEngine.Input.GetTouch(index);
        else
            return new Touch();
    }


    // Summary:
    //     The current mouse position in pixel coordinates. (Read Only).
    public static Vector3 mousePosition
    {
        // This and the properties below are forwarded without the allowInput check; the two
        // setters write straight to Unity's settings.
        get { return UnityEngine.Input.mousePosition; }
    }
    // Summary:
    //     Returns default gyroscope.
    public static Gyroscope gyro
    {
        get { return UnityEngine.Input.gyro; }
    }
    // Summary:
    //     Number of touches. Guaranteed not to change throughout the frame. (Read Only)
    public static int touchCount
    {
        get { return UnityEngine.Input.touchCount; }
    }
    // Summary:
    //     Indicates if a touch device that supports multiple touches is enabled.
    public static bool multiTouchEnabled
    {
        get { return UnityEngine.Input.multiTouchEnabled; }
    }
    // Summary:
    //     An array of all touches received, regardless of phase. (Read Only) (Allocates temporary
    //     variables).
    public static Touch[] touches
    {
        get { return UnityEngine.Input.touches; }
    }
    // Summary:
    //     Setting Input.simulateMouseWithTouches to true will simulate a mouse click, drag
    //     and movements with your mouse cursor using touch input.
    public static bool simulateMouseWithTouches
    {
        get { return UnityEngine.Input.simulateMouseWithTouches; }
        set { UnityEngine.Input.simulateMouseWithTouches = value; }
    }
    // Summary:
    //     Enables/Disables Back button to quit app (Android-only).
    public static bool backButtonLeavesApp
    {
        get { return UnityEngine.Input.backButtonLeavesApp; }
        set { UnityEngine.Input.backButtonLeavesApp = value; }
    }
    // Summary:
    //     Indicates if a mouse device is detected.
    public static bool mousePresent
    {
        get { return UnityEngine.Input.mousePresent; }
    }
    // Summary:
    //     Returns the keyboard input entered this frame. (Read Only).
    public static string inputString
    {
        get { return UnityEngine.Input.inputString; }
    }
    // Summary:
    //     Resets all input. After Input.ResetInputAxes all axes return to 0 and all buttons
    //     return to 0 for one frame.
    public static void ResetInputAxes()
    {
        UnityEngine.Input.ResetInputAxes();
    }
    // Summary:
    //     Provides an array with the name(s) of the device(s) connected.
    //
    // Returns:
    //     Array containing the name(s) of the device(s) connected.
    public static string[] GetJoystickNames()
    {
        return UnityEngine.Input.GetJoystickNames();
    }
}
