using System;
using UnityEngine;
using WELDAREX.Extand;

/// <summary>
/// Put on the decorate item the user picked in 3D (InputManager adds it, and removes it on
/// another pick): holds which item is picked, highlights it, keeps the transform handles on it
/// and forwards alignment, scaling and VR moves to it.
/// </summary>
public class GameobjectManager : MonoBehaviour
{
    /// <summary>
    /// State of a copy in progress: while IsCopyModel is set, new items copy the picked one.
    /// </summary>
    public class CopyState
    {
        public bool IsCopyModel;
    }

    /// <summary>
    /// The manager on the picked item; null when nothing is picked.
    /// </summary>
    public static GameobjectManager Instance;
    public static GameObject Curpickedobj;
    /// <summary>
    /// The item component of the picked item.
    /// </summary>
    public static BaseItemComponent Furniture;
    public static string CurItemId = string.Empty;
    /// <summary>
    /// Set while the picked item must not be moved (handles dragged, dialogs open).
    /// </summary>
    public static bool Forbit;
    /// <summary>
    /// Set on the frame the item was picked, so the first drag starts from where it is.
    /// </summary>
    public static bool Ispicking;
    /// <summary>
    /// A VR controller moved the item to Vrpos; the move behaviour takes it once.
    /// </summary>
    public static bool IsVR;
    public static Vector3 Vrpos;
    public static CopyState CopyProcess = new CopyState();

    private GameobjectHighLightBehavious highlight;
    private Vector3 lastPosition;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Instance.Release();
        }
        Instance = this;
        Curpickedobj = gameObject;
        Furniture = GetComponent<BaseItemComponent>();
        // A wall's face (under the wall surfaces) stands for its wall, found by the face's parent
        // name as DecorateManager.GetHomeWall finds it, as its finish attaches to it.
        if (Furniture == null && name == GlobalValue.BK && gameObject.layer == GlobalValue.layerToQM && Common.CurPlan != null)
        {
            Furniture = Common.CurPlan.housetype.FindWall(transform.parent.name)?.wall.GetComponent<BaseItemComponent>();
        }
        CurItemId = Furniture != null ? Furniture.itemid : gameObject.name;
        Ispicking = true;
        lastPosition = transform.position;
        if (Camera.main != null)
        {
            highlight = new GameobjectHighLightBehavious(transform);
        }
        // The picked item's menu and edit panel, with what its parameters allow (an item that sets
        // none, or a surface with nothing laid on it, has no menu).
        if (Furniture != null && Furniture.decitem != null)
        {
            Furniture.ItemInit();
        }
        if (Furniture != null && Furniture.Obparam[0] != null)
        {
            Singleton<UIManager>.Instance.ShowUI(UIType.MenuDecorateView, null, gameObject, Furniture.Obparam);
            Singleton<UIManager>.Instance.ShowUI(UIType.FurnitureEditView);
        }
    }

    private void LateUpdate()
    {
        if (Forbit)
        {
            return;
        }
        if (transform.position != lastPosition)
        {
            lastPosition = transform.position;
            UpdataCoordinate();
        }
    }

    private void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// Turns the highlight of the picked item on or off.
    /// </summary>
    public void SwitchHightLight(bool enable)
    {
        if (highlight != null)
        {
            highlight.EnableHightLight(enable);
        }
    }

    /// <summary>
    /// Runs action with the highlight of the picked item set to enable, then sets it back.
    /// </summary>
    public static void SwitchHightLight(bool enable, Func<object> action)
    {
        if (Instance == null)
        {
            if (action != null) action();
            return;
        }
        Instance.SwitchHightLight(enable);
        try
        {
            if (action != null) action();
        }
        finally
        {
            if (Instance != null) Instance.SwitchHightLight(!enable);
        }
    }

    /// <summary>
    /// The transform handles follow the picked item.
    /// </summary>
    public void UpdataCoordinate()
    {
        CoordManager.UpdataCoordinate();
    }

    /// <summary>
    /// The item was resized in the edit panel: new scale and place.
    /// </summary>
    public void UpdateScale(Vector3 localScale, Vector3 position)
    {
        transform.localScale = localScale;
        transform.position = position;
        if (Furniture != null)
        {
            Furniture.Scale = localScale;
            if (Furniture.decitem != null)
            {
                Furniture.decitem.itemscale = localScale;
            }
            Furniture.SaveParam();
        }
        lastPosition = transform.position;
        UpdataCoordinate();
    }

    /// <summary>
    /// Aligns the members of a picked group.
    /// </summary>
    public void OnAlignment(AlignType type)
    {
        var group = GetComponent<GroupsItem>();
        if (group != null)
        {
            group.OnAlignment(type);
            UpdataCoordinate();
        }
    }

    /// <summary>
    /// A VR controller points the item to pos; the move behaviour picks it up.
    /// </summary>
    public void VRBehaviour(Vector3 pos)
    {
        Vrpos = pos;
        IsVR = true;
        GameobjectTransBehavious.Whatever = true;
        if (Furniture != null)
        {
            Furniture.ExeBehaviour(ObjBehaviour.Trans);
        }
    }

    /// <summary>
    /// Nothing picked any more (the plan is hidden): the manager leaves the item.
    /// </summary>
    public static void Hide()
    {
        if (Instance != null)
        {
            GameobjectManager current = Instance;
            current.Release();
            Destroy(current);
        }
        if (CoordinateAxis.xyz)
        {
            CoordinateAxis.xyz.SetActive(false);
        }
    }

    private void Release()
    {
        if (highlight != null)
        {
            highlight.Destroy();
            highlight = null;
        }
        if (Instance == this)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.MenuDecorateView);
            Singleton<UIManager>.Instance.HideUI(UIType.FurnitureEditView);
            Instance = null;
            Curpickedobj = null;
            Furniture = null;
            CurItemId = string.Empty;
            Ispicking = false;
        }
    }
}
