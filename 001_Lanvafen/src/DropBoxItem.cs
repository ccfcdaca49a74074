using UnityEngine;

/// <summary>
/// Put on an entry of a drop box or tag list; holds the choice the entry stands for.
/// </summary>
public class DropBoxItem : MonoBehaviour
{
    public DropBoxItemInfo dropBoxItemInfo;
}
