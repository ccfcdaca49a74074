// Stand-in for the SteamVR plugin 1.x (SteamVR_TrackedController, SteamVR_TrackedObject, SteamVR_Controller, SteamVR_LaserPointer, ClickedEventArgs): no headset here, so the controllers report nothing.
using UnityEngine;

public struct ClickedEventArgs
{
    public float padY;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

/// <summary>A tracked device; index None (-1) means no device.</summary>
public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        None = -1,
        Hmd = 0,
        Device1, Device2, Device3, Device4, Device5, Device6, Device7, Device8,
        Device9, Device10, Device11, Device12, Device13, Device14, Device15,
    }

    public EIndex index = EIndex.None;
}

/// <summary>Button events of one controller; with no controller present none is raised.</summary>
public class SteamVR_TrackedController : MonoBehaviour
{
    public bool triggerPressed;

    public event ClickedEventHandler MenuButtonClicked;
    public event ClickedEventHandler TriggerClicked;
    public event ClickedEventHandler TriggerUnclicked;
    public event ClickedEventHandler PadClicked;
    public event ClickedEventHandler PadTouched;
    public event ClickedEventHandler Gripped;
}

/// <summary>Polled controller input by device index. No device is connected, so nothing is down.</summary>
public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong Touchpad = 1ul << 32;
        public const ulong Trigger = 1ul << 33;
    }

    public class Device
    {
        public uint index { get; private set; }
        /// <summary>Buttons touched this frame and the frame before (the host may set them).</summary>
        public ulong touchState;
        public ulong prevTouchState;
        public ulong pressState;
        public ulong prevPressState;

        public Device(uint i) { index = i; }

        public bool GetTouchDown(ulong buttonMask) { return (touchState & buttonMask) != 0 && (prevTouchState & buttonMask) == 0; }
        public bool GetTouchUp(ulong buttonMask) { return (touchState & buttonMask) == 0 && (prevTouchState & buttonMask) != 0; }
        public bool GetPressDown(ulong buttonMask) { return (pressState & buttonMask) != 0 && (prevPressState & buttonMask) == 0; }
    }

    const int MaxDevices = 16;
    static readonly Device[] devices = new Device[MaxDevices];

    public static Device Input(int deviceIndex)
    {
        if (deviceIndex < 0 || deviceIndex >= MaxDevices) return null;
        if (devices[deviceIndex] == null) devices[deviceIndex] = new Device((uint)deviceIndex);
        return devices[deviceIndex];
    }
}

/// <summary>The laser of a controller; pointer is its beam object.</summary>
public class SteamVR_LaserPointer : MonoBehaviour
{
    public GameObject pointer;
}
