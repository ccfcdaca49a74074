using UnityEngine;

/// <summary>
/// Marks a view whose LanguageItem labels are put into the current language whenever its texts are
/// (LanguageHelper.ChangeLauguage, the translation editor's preview).
/// </summary>
public class LanguageView : MonoBehaviour
{
}
