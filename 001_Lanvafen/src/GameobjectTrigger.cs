/*
 * Turns a left click on this object or any descendant into a ClickedEvent call, labelling the hit
 * as left or right. Update ray-picks from the main camera every frame and only reacts to hits
 * inside this transform's hierarchy.
 */
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// 遗弃的方法。。
/// </summary>
[AddComponentMenu("Gameobject-Control/GameobjectTrigger")]
public class GameobjectTrigger : MonoBehaviour
{
    public delegate void DoorWinTriggerEvent(string name, string index);

    public static DoorWinTriggerEvent dooreven;
    /// <summary>
    /// 触发点击时间
    /// </summary>
    public DoorWinTriggerEvent ClickedEvent;

    Transform mparent;
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main != null)
        {
            GameObject gameObject = PickerManager.RayHit(Camera.main, -10241);

            if (gameObject && gameObject.transform.IsChildOf(transform))
            {
                string s = gameObject.name;
                // The side label depends only on whether Common.FindChild finds "L01" under the
                // hit's parent, not on the hit object itself.
                if (Common.FindChild(gameObject.transform.parent, "L01"))
                {
                    s = s + ",L";
                }
                else
                {
                    s = s + ",R";
                }
                if (ClickedEvent != null && ClickedEvent.GetInvocationList().Length > 0)
                {
                    // Only the first two underscore-separated parts are passed on, so a hit named
                    // "win_2" yields "win" and either "2,L" or "2,R".
                    ClickedEvent.Invoke(s.Split('_')[0], s.Split('_')[1]);
                }
            }
        }
    }
}
