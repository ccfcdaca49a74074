/*
 * Moves a furniture item's game object to the position returned by its objinside helper's
 * KeepInside1 call.
 */
using UnityEngine;

class DecorateAI : ISingleton<DecorateAI>
{
    public static bool enable;
    public DecorateAI()
    {
        
    }

    public void KeepInside(BaseItemComponent baseitem, GameObject itemgameobj)
    {
        var item = baseitem as FurnitureItem;
        Vector3 tem = item.objinside.KeepInside1();
        itemgameobj.transform.position = tem;
    }

}
