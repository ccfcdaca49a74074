using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

/// <summary>
/// Menu state of the new home and layout screens: the decor styles they list, from the category
/// configuration.
/// </summary>
public class NewDecorateMenuModel : Singleton<NewDecorateMenuModel>
{
    /// <summary>
    /// Decor styles of the category configuration (empty before it is loaded).
    /// </summary>
    public List<Style> styles
    {
        get
        {
            if (ConfigHelper.Category == null || ConfigHelper.Category.Styles == null)
            {
                return new List<Style>();
            }
            return ConfigHelper.Category.Styles;
        }
    }
}
