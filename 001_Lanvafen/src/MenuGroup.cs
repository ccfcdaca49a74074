using System;

/// <summary>
/// One first-level menu entry of the decorate sort menu and its second-level entries: the labels
/// are shown, the ids become the entries' object names.
/// </summary>
[Serializable]
public class MenuGroup
{
    public string firstLevel;
    public string firstLevelId;
    public string[] secondLevel = new string[0];
    public string[] secondLevelId = new string[0];
}
