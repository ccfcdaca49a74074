/*
 * Plain component holders that attach ids and names to UI objects, so click handlers can read them
 * back with GetComponent.
 */
using UnityEngine;

public class TableInfo : MonoBehaviour
{
    public string key;
    public int id;
    public string tableName;
}

public class TwoItemInfo : MonoBehaviour
{
    public string firstId;
}

public class EstateItemInfo : MonoBehaviour
{
    public int id;
    public string estateName;
}

public class HotFloor : MonoBehaviour
{
    public int estatesID;
}
