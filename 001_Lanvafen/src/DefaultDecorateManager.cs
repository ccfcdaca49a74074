using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;

/// <summary>
/// Default decorations of the plans (floor, ceiling, lamp, skirting, cornice, wall paint, doors and
/// windows), made from the category's default goods when rooms are built and kept per plan id until
/// the plan is decorated. Entries whose surface no longer exists are dropped by the decorator.
/// </summary>
public class DefaultDecorateManager : Singleton<DefaultDecorateManager>
{
    /// <summary>
    /// Default decorations by plan id; a plan not seen yet answers an empty list.
    /// </summary>
    public class PlanDecorates : Dictionary<string, List<Lanvafen.MelvoVio.Models.Goods>>
    {
        public new List<Lanvafen.MelvoVio.Models.Goods> this[string planId]
        {
            get
            {
                List<Lanvafen.MelvoVio.Models.Goods> list;
                if (!TryGetValue(planId, out list))
                {
                    list = new List<Lanvafen.MelvoVio.Models.Goods>();
                    Add(planId, list);
                }
                return list;
            }
            set { base[planId] = value; }
        }
    }

    public PlanDecorates DefalutDecorates = new PlanDecorates();

    /// <summary>
    /// Adds the default good named name for layer (DM floor, QM wall, DD ceiling/lamp, TJ
    /// skirting, DJ cornice, MD door, CK window) to the room, attached to attachId. A floor takes
    /// the good of its room type, a wall the wall paint of its room type. Names without a default
    /// good add nothing, and the same decoration is not added twice.
    /// </summary>
    public void AddDefaultRoomDecorate(string roomId, string attachId, string name, string layer)
    {
        if (HousePlanHelper.PlanInfo == null || ConfigHelper.Category == null || ConfigHelper.Category.DefaultGoods == null)
        {
            return;
        }
        string goodName = name ?? string.Empty;
        if (layer == "DM")
        {
            goodName = DefaultDecorateData.GetRoomName(goodName);
        }
        else if (layer == "QM")
        {
            goodName = DefaultDecorateData.GetWallName(goodName);
        }
        Lanvafen.MelvoVio.Models.Goods good = DefaultDecorateData.GetDefaultGood(goodName, layer, roomId, attachId);
        if (good == null)
        {
            return;
        }
        List<Lanvafen.MelvoVio.Models.Goods> list = DefalutDecorates[HousePlanHelper.PlanInfo.Id];
        if (list.Exists(m => m.Id == good.Id && m.AttachId == good.AttachId && m.GoodsId == good.GoodsId))
        {
            return;
        }
        list.Add(good);
    }

    /// <summary>
    /// A layout opened as a new design gets the default decoration of every room: floor, ceiling,
    /// lamp, skirting and cornice, paint on each wall face, and the default door or window of
    /// each doorway (plain openings get none).
    /// </summary>
    public void AddDefaultLayoutDecorate()
    {
        Lanvafen.MelvoVio.Models.HousePlan plan = HousePlanHelper.Plan;
        if (plan == null || plan.Rooms == null)
        {
            return;
        }
        var roomOfWall = new Dictionary<string, string>();
        foreach (Lanvafen.MelvoVio.Models.Room room in plan.Rooms)
        {
            AddDefaultRoomDecorate(room.Id, room.Id, room.Name, "DM");
            AddDefaultRoomDecorate(room.Id, room.Id, "天花板", "DD");
            AddDefaultRoomDecorate(room.Id, room.Id, "灯饰", "DD");
            AddDefaultRoomDecorate(room.Id, room.Id, "踢脚线", "TJ");
            AddDefaultRoomDecorate(room.Id, room.Id, "顶角线", "DJ");
            if (room.Walls == null)
            {
                continue;
            }
            foreach (Lanvafen.MelvoVio.Models.Wall wall in room.Walls)
            {
                if (wall == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(wall.Id) && !roomOfWall.ContainsKey(wall.Id))
                {
                    roomOfWall.Add(wall.Id, room.Id);
                }
                if (!string.IsNullOrEmpty(wall.WallFaceId))
                {
                    AddDefaultRoomDecorate(room.Id, wall.WallFaceId, room.Name, "QM");
                }
            }
        }
        if (plan.Doorways == null)
        {
            return;
        }
        foreach (Lanvafen.MelvoVio.Models.Doorway doorway in plan.Doorways)
        {
            int index = doorway.Type;
            // Types 3 and 13 are plain door and window openings.
            if (index == 3 || index == 13)
            {
                continue;
            }
            string roomId = doorway.WallId != null && roomOfWall.ContainsKey(doorway.WallId) ? roomOfWall[doorway.WallId] : string.Empty;
            AddDefaultRoomDecorate(roomId, doorway.Id, ((DoorwayType)index).ToString(), index < 10 ? "MD" : "CK");
        }
    }
}
