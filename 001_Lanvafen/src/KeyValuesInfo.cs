using System;
using System.Collections.Generic;

/// <summary>
/// The texts of one view as an editable list, the form the translation editor stores per language
/// and view.
/// </summary>
[Serializable]
public class KeyValuesInfo
{
    public List<KeyValuesNode> ConfigInfo = new List<KeyValuesNode>();
}

/// <summary>
/// One text: Key is its path in the view ("View.Child.Text"), Value the text.
/// </summary>
[Serializable]
public class KeyValuesNode
{
    public string Key;
    public string Value;
}
