/*
 * Static helpers for UI input and layout: hit tests at the mouse position, keeping a container's
 * child count in step with a target number, sizing a RawImage to its texture's aspect ratio, and
 * building slash-separated hierarchy paths. The hit tests raycast through EventSystem.current at
 * Input.mousePosition via GetRaycastResults. They return the outcome and also call an optional
 * true or false callback.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Security.Cryptography;
using UnityEngine.EventSystems;

public static class UIUtility
{  
    public static void GetRaycastResults(out List<RaycastResult> raycastResults)
    {
        // A new list is built on every call, and EventSystem.current must exist or the raycast
        // throws.
        raycastResults = new List<RaycastResult>();
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;
        EventSystem.current.RaycastAll(eventData, raycastResults);
    }
    public static bool IsHitUI(Transform ui,Action trueAction = null,Action falseAction = null)
    {
        List<RaycastResult> raycastResults;
        GetRaycastResults(out raycastResults);
        if (raycastResults == null || raycastResults.Count == 0)
        {
            if (falseAction != null)
                falseAction();
            return false;
        }
        // Only the frontmost result is checked, walking up its parents. A hit on any descendant of
        // ui therefore counts as hitting ui.
        Transform tParent = raycastResults[0].gameObject.transform;
        while (tParent != null)
        {
            if(tParent == ui)
            {
                if (trueAction != null)
                    trueAction();
                return true;
            }
            tParent = tParent.parent;
        }
        if (falseAction != null)
            falseAction();
        return false;
    }
    public static bool IsHitUIRect(RectTransform ui,Camera uiCamera, Action trueAction, Action falseAction)
    { 
        // A pure rectangle test that ignores other UI covering the point. Per
        // RectTransformUtility, uiCamera should be null for a Screen Space Overlay canvas.
        if(RectTransformUtility.RectangleContainsScreenPoint(ui,Input.mousePosition,uiCamera))
        {
            if (trueAction != null)
                trueAction();
            return true;
        }
        else
        {
            if (falseAction != null)
                falseAction();
            return false;
        }
    }
    public static GameObject HitUIName(string uiName, Action trueAction, Action falseAction)
    {
        List<RaycastResult> raycastResults;
        GetRaycastResults(out raycastResults);
        int hitCount = 0;
        for (int i = 0; i < raycastResults.Count; i++)
        {
            // Matches when the hit object's parent has exactly this name or the object's own name
            // contains it. The first matching result is returned at once, so hitCount is only ever
            // 0 or 1 below.
            if (raycastResults[i].gameObject.transform.parent.name == uiName || (raycastResults[i].gameObject.name.Contains(uiName)))  //hack:点击的按钮名称需包含出入uiname
            {
                hitCount++;
                if (trueAction != null)
                    trueAction();
                return raycastResults[i].gameObject;
            }
        }
        if (hitCount == 0 && falseAction != null)
            falseAction();
		return null;
    }
    /// <summary>
    /// Resizes the parent's child list to count; a negative count becomes 0. Example: with 5
    /// children and count 3, the children at index 4 and then 3 are destroyed, while with 1 child
    /// and count 3, two copies of initObj are appended.
    /// </summary>
    public static void CheckItem(int count, GameObject initObj, Transform parent, Action<GameObject> action = null)
    {
        if (count < 0)
            count = 0;

        if (parent.childCount < count)
        {
            for (int i = parent.childCount; i < count; ++i)
            {
                GameObject uItem = GameObject.Instantiate<GameObject>(initObj);
                uItem.transform.SetParent(parent, false);
                uItem.transform.localScale = Vector3.one;
            }
        }
        else if (parent.childCount > count)
        {
            for (int i = parent.childCount - 1; i >= count; i--)
            {
                if (action != null)
                    UIClickListener.Get(parent.GetChild(i).gameObject).ClickHandler -= action;
                // DestroyImmediate is used so that childCount drops at once for the loop that
                // follows.
                GameObject.DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            parent.GetChild(i).localScale = Vector3.one;
            if (action != null)
                UIClickListener.Get(parent.GetChild(i).gameObject).ClickHandler -= action;
        }
    }
    /// <summary>
    /// Passing src by ref lets the caller's own delegate field receive the combined result.
    /// </summary>
    public static void CombineAction(ref Action src, Action add)
    {
        if (src != null)
            src += add;
        else
            src = add;
    }
    /// <summary>
    /// Keeps one side of the parent's size and derives the other from the texture's aspect.
    /// Example: parent 200x100 with a 400x200 texture gives ratio 2 and 200x100, while a 300x600
    /// texture gives ratio 2 and 200x400. A square texture takes the else branch.
    /// </summary>
    public static void ImageResize(RawImage image)
    {
        if (image.texture == null)
            return;
        RectTransform parentRect = image.transform.parent as RectTransform;
        float w = parentRect.sizeDelta.x;
        float h = parentRect.sizeDelta.y;
        int texW = image.texture.width;
        int texH = image.texture.height;
        float ratio = 0;
        if(texW > texH)
        {
            ratio = (float)texW / texH;
            w = h * ratio;
        }
        else
        {
            ratio = (float)texH / texW;
            h = w * ratio;
        }
        (image.transform as RectTransform).sizeDelta = new Vector2(w, h);
    }
    public static string GetFullName(Transform thisTransform, Transform root)
    {
        string name = string.Empty;
        // Builds the path from the transform up to, but not including, root. For root>A>B>C it
        // yields "A/B/C". If root is not an ancestor, the walk stops at the top object and the
        // result starts with "/".
        while (thisTransform != root)
        {
            name = thisTransform.name + name;
            if (thisTransform.parent != root)
            {
                name = "/" + name;
            }
            thisTransform = thisTransform.parent;
            if (thisTransform == null)
            {
                break;
            }
        }
        return name;
    }

    static bool isFocusOnInputField = false;

    public static bool IsFocusOnInputField
    {
        get
        {
            // True while the selected object carries an InputField, or while the manual flag set
            // through the setter is on.
            return (EventSystem.current && EventSystem.current.currentSelectedGameObject &&
               EventSystem.current.currentSelectedGameObject.GetComponent<InputField>()) ||
               isFocusOnInputField;
        }
        set
        {
            isFocusOnInputField = value;
        }
    }
}
