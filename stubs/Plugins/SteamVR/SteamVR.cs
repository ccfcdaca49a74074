// Stand-in for the SteamVR plugin 1.x (SteamVR_TrackedController, SteamVR_TrackedObject, SteamVR_Controller, SteamVR_LaserPointer, ClickedEventArgs): no headset here, so the controllers report nothing until the host raises their events.
using UnityEngine;

public struct ClickedEventArgs
{
    public uint controllerIndex;
    public uint flags;
    public float padX;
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

/// <summary>Button events of one controller. The On... methods raise them and keep the button state.</summary>
public class SteamVR_TrackedController : MonoBehaviour
{
    public uint controllerIndex;
    public bool triggerPressed;
    public bool steamPressed;
    public bool menuPressed;
    public bool padPressed;
    public bool padTouched;
    public bool gripped;

    public event ClickedEventHandler MenuButtonClicked;
    public event ClickedEventHandler MenuButtonUnclicked;
    public event ClickedEventHandler TriggerClicked;
    public event ClickedEventHandler TriggerUnclicked;
    public event ClickedEventHandler SteamClicked;
    public event ClickedEventHandler PadClicked;
    public event ClickedEventHandler PadUnclicked;
    public event ClickedEventHandler PadTouched;
    public event ClickedEventHandler PadUntouched;
    public event ClickedEventHandler Gripped;
    public event ClickedEventHandler Ungripped;

    public virtual void OnTriggerClicked(ClickedEventArgs e) { triggerPressed = true; TriggerClicked?.Invoke(this, e); }
    public virtual void OnTriggerUnclicked(ClickedEventArgs e) { triggerPressed = false; TriggerUnclicked?.Invoke(this, e); }
    public virtual void OnMenuClicked(ClickedEventArgs e) { menuPressed = true; MenuButtonClicked?.Invoke(this, e); }
    public virtual void OnMenuUnclicked(ClickedEventArgs e) { menuPressed = false; MenuButtonUnclicked?.Invoke(this, e); }
    public virtual void OnSteamClicked(ClickedEventArgs e) { steamPressed = true; SteamClicked?.Invoke(this, e); }
    public virtual void OnPadClicked(ClickedEventArgs e) { padPressed = true; PadClicked?.Invoke(this, e); }
    public virtual void OnPadUnclicked(ClickedEventArgs e) { padPressed = false; PadUnclicked?.Invoke(this, e); }
    public virtual void OnPadTouched(ClickedEventArgs e) { padTouched = true; PadTouched?.Invoke(this, e); }
    public virtual void OnPadUntouched(ClickedEventArgs e) { padTouched = false; PadUntouched?.Invoke(this, e); }
    public virtual void OnGripped(ClickedEventArgs e) { gripped = true; Gripped?.Invoke(this, e); }
    public virtual void OnUngripped(ClickedEventArgs e) { gripped = false; Ungripped?.Invoke(this, e); }
}

/// <summary>Polled controller input by device index. No device is connected, so nothing is down.</summary>
public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong System = 1ul << 0;
        public const ulong ApplicationMenu = 1ul << 1;
        public const ulong Grip = 1ul << 2;
        public const ulong Axis0 = 1ul << 32;
        public const ulong Axis1 = 1ul << 33;
        public const ulong Touchpad = Axis0;
        public const ulong Trigger = Axis1;
    }

    public class Device
    {
        public uint index { get; private set; }
        public bool connected { get; set; }
        /// <summary>Buttons touched this frame and the frame before (the host may set them).</summary>
        public ulong touchState;
        public ulong prevTouchState;
        public ulong pressState;
        public ulong prevPressState;

        public Device(uint i) { index = i; }

        public bool GetTouch(ulong buttonMask) { return (touchState & buttonMask) != 0; }
        public bool GetTouchDown(ulong buttonMask) { return (touchState & buttonMask) != 0 && (prevTouchState & buttonMask) == 0; }
        public bool GetTouchUp(ulong buttonMask) { return (touchState & buttonMask) == 0 && (prevTouchState & buttonMask) != 0; }
        public bool GetPress(ulong buttonMask) { return (pressState & buttonMask) != 0; }
        public bool GetPressDown(ulong buttonMask) { return (pressState & buttonMask) != 0 && (prevPressState & buttonMask) == 0; }
        public bool GetPressUp(ulong buttonMask) { return (pressState & buttonMask) == 0 && (prevPressState & buttonMask) != 0; }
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
    public bool active = true;
    public Color color;
    public float thickness = 0.002f;
    public GameObject holder;
    public GameObject pointer;
}
