using System;

/// <summary>
/// One choice of a drop box or tag chip: its id (-1 usually meaning "all") and its label.
/// </summary>
[Serializable]
public class DropBoxItemInfo
{
    public int id;
    public string name;
}
