using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The UI input of the VR view: sits on the EventSystem object and is enabled in place of the
/// mouse input module while the VR view is on. Each controller of the rig points a cursor
/// (Cursors[0] for the left one, Cursors[1] for the right one) at what its forward ray meets;
/// GuiHit tells whether a cursor is on the UI, GetButtonDown whether a trigger went down this
/// frame. Without a headset no controller has a device, so nothing is ever pressed.
/// </summary>
public class ViveControllerInput : BaseInputModule
{
    public static ViveControllerInput Instance;

    /// <summary>
    /// The rig's controllers (left and right).
    /// </summary>
    public SteamVR_ControllerManager ControllerManager;

    /// <summary>
    /// One cursor per controller: [0] left, [1] right.
    /// </summary>
    public Transform[] Cursors;

    /// <summary>
    /// How far a controller ray reaches when it meets nothing.
    /// </summary>
    public float RayLength = 10f;

    private readonly List<RaycastResult> uiHits = new List<RaycastResult>();

    /// <summary>
    /// True while a controller cursor is on a UI element.
    /// </summary>
    public bool GuiHit { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        if (ControllerManager == null)
        {
            ControllerManager = FindObjectOfType<SteamVR_ControllerManager>();
        }
        if (Cursors == null || Cursors.Length < 2)
        {
            Cursors = new Transform[2];
            for (int i = 0; i < Cursors.Length; i++)
            {
                Cursors[i] = new GameObject("VRCursor" + i).transform;
                Cursors[i].SetParent(transform, false);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        UpdateCursors();
    }

    public override void Process()
    {
        // The cursors already follow the controllers in Update, once a frame.
    }

    /// <summary>
    /// True on the frame a trigger of either controller went down.
    /// </summary>
    public bool GetButtonDown()
    {
        foreach (GameObject controller in Controllers())
        {
            SteamVR_Controller.Device device = DeviceOf(controller);
            if (device != null && device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The ray of the left controller towards its cursor; with no controller, the main camera's
    /// ray through the middle of the screen.
    /// </summary>
    public Ray GetRaycast()
    {
        if (ControllerManager != null && ControllerManager.left != null && Cursors != null && Cursors.Length > 0 && Cursors[0] != null)
        {
            Vector3 origin = ControllerManager.left.transform.position;
            Vector3 direction = Cursors[0].position - origin;
            if (direction == Vector3.zero)
            {
                direction = ControllerManager.left.transform.forward;
            }
            return new Ray(origin, direction.normalized);
        }
        Camera cam = Camera.main;
        if (cam != null)
        {
            return cam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        }
        return new Ray(Vector3.zero, Vector3.forward);
    }

    /// <summary>
    /// Puts each cursor where its controller's ray meets a collider (or at RayLength), and checks
    /// whether a cursor is on the UI.
    /// </summary>
    private void UpdateCursors()
    {
        bool guiHit = false;
        GameObject[] controllers = { ControllerManager != null ? ControllerManager.left : null, ControllerManager != null ? ControllerManager.right : null };
        for (int i = 0; i < controllers.Length && Cursors != null && i < Cursors.Length; i++)
        {
            GameObject controller = controllers[i];
            if (controller == null || Cursors[i] == null || !controller.activeInHierarchy)
            {
                continue;
            }
            Ray ray = new Ray(controller.transform.position, controller.transform.forward);
            RaycastHit hit;
            Cursors[i].position = Physics.Raycast(ray, out hit, RayLength) ? hit.point : ray.GetPoint(RayLength);

            EventSystem system = EventSystem.current;
            Camera cam = Camera.main;
            if (system != null && cam != null)
            {
                PointerEventData pointer = new PointerEventData(system);
                pointer.position = cam.WorldToScreenPoint(Cursors[i].position);
                system.RaycastAll(pointer, uiHits);
                guiHit |= uiHits.Count > 0;
            }
        }
        GuiHit = guiHit;
    }

    private IEnumerable<GameObject> Controllers()
    {
        if (ControllerManager == null)
        {
            yield break;
        }
        if (ControllerManager.left != null)
        {
            yield return ControllerManager.left;
        }
        if (ControllerManager.right != null)
        {
            yield return ControllerManager.right;
        }
    }

    private static SteamVR_Controller.Device DeviceOf(GameObject controller)
    {
        SteamVR_TrackedObject tracked = controller.GetComponent<SteamVR_TrackedObject>();
        if (tracked == null || tracked.index == SteamVR_TrackedObject.EIndex.None)
        {
            return null;
        }
        return SteamVR_Controller.Input((int)tracked.index);
    }
}
