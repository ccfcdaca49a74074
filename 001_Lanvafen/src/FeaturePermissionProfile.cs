/*
 * Serializable asset data that maps UI views to buttons and to the feature alias each button
 * needs. FeaturePermissionHelper matches viewName against the root object name and pointPath
 * against full dotted button paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class FeaturePermissionProfile : ScriptableObject
{
    [SerializeField]
    public List<FeaturePermissionView> FeaturePermissionView = new List<FeaturePermissionView>();
}

[System.Serializable]
public class FeaturePermissionView
{
    public string viewName;
    public string viewChName;
    public List<FeaturePermission> featurePermissions;
}

[System.Serializable]
public class FeaturePermission
{
    public string pointName;
    public string pointPath;
    public string permissionName;
}
