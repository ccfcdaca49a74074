using UnityEngine;

/// <summary>
/// Put on a row of a list: the index of the data the row shows.
/// </summary>
public class TableViewItem : MonoBehaviour
{
    public int Index;
}
