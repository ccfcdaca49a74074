/*
 * Polls keyboard and mouse state on each call and turns key combinations into editor actions.
 * HotKey() is the entry point, called every frame from Main.Update. Holding Ctrl sets the batch
 * wallpaper flag, and Ctrl+Z and Ctrl+Y call the current plan's undo and redo. A right-button
 * release calls the decorate manager's right-click handler unless the button was held first.
 * Plan-bound shortcuts are wired only outside 2D view and only when a plan exists. The static
 * righthold flag carries state between frames.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 快捷键管理器
/// </summary>
public class HotKeyManager : ISingleton<HotKeyManager>
{
    /// <summary>
    /// Set while the right button counts as held, so the release that ends a hold is swallowed
    /// instead of invoking the right-click action.
    /// </summary>
    static bool righthold;
    public delegate void HotKeyEven<T>(T t) ;
    public HotKeyEven<System.Action> rightclick;
    public static void HotKey()
    {
        HotKey(HotKeyType.BatchWall,null);

        // Undo, redo and right-click read their actions from Common.CurPlan, so they are only
        // polled when a plan exists and the view is not 2D.
        if (!Main.Is2DView && Common.CurPlan != null)
        {
            HotKey(HotKeyType.Undo, Common.CurPlan.OnUndo);
            HotKey(HotKeyType.Redo, Common.CurPlan.OnRedo);
            HotKey(HotKeyType.RightClick, Common.CurPlan.decoratemanager.RightClick);
        }
        if(Input.GetKeyDown("k"))
        {
        }
    }

    /// <summary>
    /// Dispatches on the enum, and unlisted values do nothing. BatchWall ignores its action, which
    /// is why null is passed for it.
    /// </summary>
    public static void HotKey(HotKeyType hotkey,System.Action action)
    {
        switch (hotkey)
        {
            case HotKeyType.Undo:
                Undo(action);
                break;
            case HotKeyType.Redo:
                Redo(action);
                break;
            case HotKeyType.BatchWall:
                BatchWall(action);
                break;
            case HotKeyType.RightClick:
                RightClick(action);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 撤销快捷键
    /// </summary>
    public static void Undo(System.Action action)
    {
        // Ctrl is checked with GetKey (held) and Z with GetKeyDown (only the frame it goes down),
        // so keeping Ctrl+Z pressed fires once.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.Z))
            {
                action();
            }
        }
    }

    /// <summary>
    /// 重做快捷键
    /// </summary>
    public static void Redo(System.Action action)
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.Y))
            {
                action();                
            }
        }
    }

    /// <summary> 按下ctrl启用批量铺贴
    /// 批量贴图
    /// </summary>
    public static void BatchWall(System.Action action)
    {
        // Recomputed on every call, so the flag is true exactly while Ctrl is held and false from
        // the first call after release.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            Global.IsBatchWallpaper = true;
        }
        else
            Global.IsBatchWallpaper = false;
    }

    static void RightClick(System.Action action)
    {
        if (InputPag.Instance.InputHold(1))
        {
            righthold = true;
        }
        // Example: press, hold and release gives righthold true, which is reset and returns. A
        // quick click with no hold reaches action(). What counts as a hold is decided by
        // InputPag.InputHold.
        if (InputPag.Instance.InputClickUp(1))
        {
            if (righthold)
            {
                righthold = false;
                return;//移动
                
            }
            action();
        }
    }
}
