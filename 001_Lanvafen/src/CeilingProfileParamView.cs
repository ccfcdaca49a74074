using UnityEngine;

/// <summary>
/// View of CeilingProfileParamController: one row per size of the selected profile, cloned from
/// item (a "Name" Text and an InputField) under content.
/// </summary>
public class CeilingProfileParamView : ViewPresenter
{
    public Transform content;
    public GameObject item;
}
