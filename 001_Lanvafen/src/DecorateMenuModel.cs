using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State of the decorate menus: the room picked for decorating (shared by the whole program, null
/// or empty for "all rooms"), the decor styles and room types the menus offer (from the category
/// configuration), and the label colours of the drop-down items.
/// </summary>
public class DecorateMenuModel : Singleton<DecorateMenuModel>
{
    /// <summary>
    /// Id of the room being decorated; null or empty when none is picked.
    /// </summary>
    public static string curSelectRoomId;

    /// <summary>Label colour of the chosen drop-down item.</summary>
    public Color selectColor = new Color(250 / 255f, 140 / 255f, 19 / 255f);

    /// <summary>Label colour of the other drop-down items.</summary>
    public Color normalColor = new Color(194 / 255f, 200 / 255f, 207 / 255f);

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

    /// <summary>
    /// Room types of the category configuration (empty before it is loaded).
    /// </summary>
    public List<RoomType> roomType
    {
        get
        {
            if (ConfigHelper.Category == null || ConfigHelper.Category.RoomTypes == null)
            {
                return new List<RoomType>();
            }
            return ConfigHelper.Category.RoomTypes;
        }
    }
}
