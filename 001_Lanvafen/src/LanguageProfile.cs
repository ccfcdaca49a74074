using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of one view in one language, as a Resources asset at Language/&lt;language&gt;/&lt;view&gt;:
/// the asset is named after the view, each item maps a text key (its path in the view,
/// "View.Child.Text") to the text in that language.
/// </summary>
public class LanguageProfile : ScriptableObject
{
    public List<LanguageItemProfile> Items = new List<LanguageItemProfile>();
}

/// <summary>
/// One text of a LanguageProfile: chKey is the key, otherValue the text in the profile's language.
/// </summary>
[Serializable]
public class LanguageItemProfile
{
    public string chKey;
    public string otherValue;
}
