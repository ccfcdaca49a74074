/*
 * Applies a material to a single surface object, itemframobj, instead of to the room's floor or
 * ceiling. InitItem uses its own BaseInitItem in place of the base init. BaseInitItem sets
 * itemgameobj to the surface, stores the relative position, passes size and this item to the
 * BaseItemComponent it finds, records the frame name and loads the paving area. The material is
 * then set on the surface renderer, with tiling worked out from item size and room size.
 * DeleteItem does nothing.
 */
using UnityEngine;
using WELDAREX;

internal class NewSurfaceItem : TextureItem, IReplaceable
{
    Vector2 areasize;

    public NewSurfaceItem()
    {
       
    }

    public override void InitItem(string hitobname, Vector3 angle, bool write)
    {
        // BaseInitItem runs instead of base.InitItem, so setup follows the surface-specific steps
        // below.
        BaseInitItem(hitobname, angle, write);
        itemtype = ItemType.it_floortile;
        itemmat = (Material)itemobj;
        itemtex = itemmat.mainTexture;

        areasize = GetAreaSize();

        // The material and tiling changes are passed as a callback to
        // GameobjectManager.SwitchHightLight with false.
        GameobjectManager.SwitchHightLight(false, () =>
        {
            SetMaterial(itemmat);
            SetTexture(itemtex, itemsize.Mul(itemscale), decorateplan.room.roomsize);
            return null;
        });
    }

    Vector2 GetAreaSize()
    {
        Vector3 roomsize = Vector3.zero;
        if (itemgameobj.name.Contains("floor"))
        {
            roomsize = decorateplan.room.roomsize;
            areasize.x = roomsize.x;
            areasize.y = roomsize.z;
        }
        else if (itemgameobj.name.Contains("cell"))
        {
            roomsize = decorateplan.room.roomsize;
            areasize.x = roomsize.x;
            areasize.y = roomsize.z;
        }
        else if (itemgameobj.name.Contains("bk"))
        {
            roomsize = decorateplan.room.roomsize;
            areasize.x = roomsize.x;
            areasize.y = roomsize.z;
        }

        return Vector2.zero;
    }

    public void SetMaterial(Material ma)
    {
        itemframobj.GetComponent<Renderer>().material = ma;
    }

    public void SetTexture(Texture te, Vector3 size, Vector3 _roomsize)
    {
        // The tiling is (room x / width, room z / size.y) * 100, where width is size.z when size.y
        // equals 1 and size.x otherwise. Example: room (4, _, 3) and size (0.8, 1, 0.5) give width
        // 0.5, so the scale is (8, 3) * 100 = (800, 300).
        itemframobj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(_roomsize.x / (size.y == 1 ? size.z : size.x), _roomsize.z / size.y) * 100;
    }

    void BaseInitItem(string hitobname, Vector3 angle, bool write)
    {
        // Everything below needs itemframobj to be non-null, because a missing surface skips the
        // whole setup.
        itemgameobj = itemframobj;

        if (itemgameobj)
        {
            itempos = relativepos;

            var com = GetItemComponent1(hitobname);
            // The found component receives the item size and a reference to this item.
            com.SetParam(itemsize, this);

            // Items on layer 100 or higher take the hit object's name as their frame, and others
            // take the game object's own name.
            if (itemlayer >= 100)
            {
                itemframe = hitobname;
            }
            else
            {
                itemframe = itemgameobj.name;
            }


            // The paving area is loaded by the raw hit object name, not the normalised id.
            HousePlanHelper.LoadPavingArea(hitobname);
        }
    }

    //重写获取组件
    public BaseItemComponent GetItemComponent1(string hitobname)
    {
        // The name is normalised through DataManager.GetWallfaceId before the doorbox check.
        hitobname = DataManager.GetWallfaceId(hitobname);
        if (!itemgameobj)
        {
            return null;
        }
        // A surface under the "PlanRoot" hierarchy, other than a doorbox, gets its component from
        // the wall object found by its parent's name. Otherwise the component comes from the
        // surface itself, or null is returned.
        if (itemframobj.transform.root.name == "PlanRoot" && !hitobname.Contains("doorbox"))
        {
            return DecorateManager.FindObjForWall(itemframobj.transform.parent.name, 0).GetComponent<BaseItemComponent>();
        }
        else if (itemgameobj.GetComponent<BaseItemComponent>())
        {
            return itemgameobj.GetComponent<BaseItemComponent>();
        }
        return null;
    }

    /// <summary>
    /// Building is allowed on layer 200 only: false lets the item be placed, and any other layer
    /// returns true (it cannot be placed).
    /// </summary>
    public override bool PreBuild(ref GameObject attchob, int layer)
    {
        if (layer == 200)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 删除装饰物
    /// </summary>
    public override void DeleteItem()
    {
    }


}
