// Stand-in for the Oculus Integration (OVRInput): controller input with no headset and no
// controller present, so no button is held, pressed or released and every axis rests at zero.
using System;
using UnityEngine;

public static class OVRInput
{
    [Flags]
    public enum Button
    {
        None = 0,
        One = 0x1,
        Two = 0x2,
        Three = 0x4,
        Four = 0x8,
        Start = 0x100,
        Back = 0x200,
        PrimaryShoulder = 0x1000,
        PrimaryIndexTrigger = 0x2000,
        PrimaryHandTrigger = 0x4000,
        PrimaryThumbstick = 0x8000,
        PrimaryThumbstickUp = 0x10000,
        PrimaryThumbstickDown = 0x20000,
        PrimaryThumbstickLeft = 0x40000,
        PrimaryThumbstickRight = 0x80000,
        PrimaryTouchpad = 0x400,
        DpadUp = 0x10,
        DpadDown = 0x20,
        DpadLeft = 0x40,
        DpadRight = 0x80,
        Any = ~None
    }

    [Flags]
    public enum RawButton
    {
        None = 0,
        A = 0x1,
        B = 0x2,
        X = 0x100,
        Y = 0x200,
        Start = 0x100000,
        Back = 0x200000,
        Any = ~None
    }

    public enum Axis2D
    {
        None = 0,
        PrimaryThumbstick = 0x1,
        SecondaryThumbstick = 0x2,
        PrimaryTouchpad = 0x4,
        SecondaryTouchpad = 0x8
    }

    [Flags]
    public enum Controller
    {
        None = 0,
        LTouch = 0x1,
        RTouch = 0x2,
        Touch = LTouch | RTouch,
        Remote = 0x4,
        Gamepad = 0x10,
        Touchpad = 0x08000000,
        LTrackedRemote = 0x01000000,
        RTrackedRemote = 0x02000000,
        Active = unchecked((int)0x80000000),
        All = ~None
    }

    public static bool Get(Button button, Controller controllerMask = Controller.Active) { return false; }
    public static bool GetDown(Button button, Controller controllerMask = Controller.Active) { return false; }
    public static bool GetUp(Button button, Controller controllerMask = Controller.Active) { return false; }
    public static bool Get(RawButton button, Controller controllerMask = Controller.Active) { return false; }
    public static bool GetDown(RawButton button, Controller controllerMask = Controller.Active) { return false; }
    public static bool GetUp(RawButton button, Controller controllerMask = Controller.Active) { return false; }
    public static Vector2 Get(Axis2D axis, Controller controllerMask = Controller.Active) { return Vector2.zero; }
}
