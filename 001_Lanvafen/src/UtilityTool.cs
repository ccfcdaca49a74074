/*
 * Returns a GameObject's slash-separated path below a root picked from a parent's children; the
 * private overload walks up from the target, prepending each name to a shared ref string until it
 * reaches that root.
 */
using UnityEngine;
using System;

public static class UtilityTool { 
    public static string GetNodePath(GameObject parentObj, GameObject targetObj)
    {
        // The parent needs at least one child; a first child named "New Game Object" with no
        // active Light or AreaLight on it or below hands the root role to the parent's second
        // child.
        if (parentObj.transform.GetChild(0).gameObject.name == "New Game Object")
        {
            parentObj = parentObj.transform.GetChild(0).gameObject;
            if (parentObj.GetComponentInChildren<Light>() == null && parentObj.GetComponentInChildren<AreaLight>() == null)
            {
                parentObj = parentObj.transform.parent.GetChild(1).gameObject;
            }
        }
        else
        {
            parentObj = parentObj.gameObject;
        }
        string str = string.Empty;

        GetNodePath(parentObj, targetObj, ref str);

        return str;
    }

    private static void GetNodePath(GameObject obj, GameObject targetObj, ref string nodePath) 
    {
        var currentObj = targetObj.gameObject;

        if (currentObj != obj.gameObject)
        {
            nodePath = "/" + currentObj.name + nodePath;
            if (targetObj.transform.parent == null)
            {
                return;
            }
            currentObj = targetObj.transform.parent.gameObject;

            GetNodePath(obj, currentObj, ref nodePath);
        }
        else
        {
            // Reaching the root strips the leading slash: for R/A/B the walk builds "/B", then
            // "/A/B", and returns "A/B"; a target that is not under the root keeps its slash.
            nodePath = nodePath.TrimStart('/');
        }
    }
}
