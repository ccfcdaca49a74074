/*
 * Keeps one control view open at a time and routes its actions to a controller by name. Open
 * gathers the controller's public methods marked with ActionNameAttribute into a name table, then
 * loads and places the matching prefab and hands it the arguments. Execute then calls the named
 * method by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class ViewHelper
{
    static ISelect controller;
    static Dictionary<string, MethodInfo> methods;

    public static IControlView View { get; private set; }

    public static void Open(ISelect _controller, params object[] args)
    {
        // The prefab name comes from the first argument's type; a StructuralPart loads
        // NewUI/Prefabs/Control/StructuralPartView. args must not be empty.
        Open(_controller, args[0].GetType().Name, args);
    }

    public static void Open(ISelect _controller, string prefabName, params object[] args)
    {
        if (View != null)
        {
            // Closing first lets the old controller's "Close" action run while controller and
            // methods still point to it.
            Close();
        }

        controller = _controller;

        methods = new Dictionary<string, MethodInfo>();
        MethodInfo[] sections = _controller.GetType().GetMethods();
        foreach (MethodInfo section in sections)
        {
            ActionNameAttribute naction = (ActionNameAttribute)Attribute.GetCustomAttribute(section, typeof(ActionNameAttribute));
            if (naction != null)
            {
                // Add throws on a repeated action name, so each name may appear only once per
                // controller.
                methods.Add(naction.Name, section);
            }
        }

        GameObject prefab = Resources.Load<GameObject>("NewUI/Prefabs/Control/" + prefabName + "View");
        GameObject go = GameObject.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(Singleton<UIManager>.Instance.uiBack, false);
        go.transform.SetAsLastSibling();
        LanguageHelper.ChangeLauguage(go.transform, null);
        View = go.GetComponent<IControlView>();
        View.Open(args);
    }

    public static void Close()
    {
        if (View != null)
        {
            Execute("Close");
            View.Close();
            View = null;
        }
    }

    public static void Refresh()
    {
        if (View != null)
        {
            View.Refresh();
        }
    }

    public static void Execute(string behaviour, params object[] args)
    {
        // An unknown name throws KeyNotFoundException, and args must match the method's
        // parameters.
        methods[behaviour].Invoke(controller, args);
    }
}

public class UIRangeAttribute : System.Attribute
{
    public UIRangeAttribute(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Min { get; set; }

    public float Max { get; set; }
}
