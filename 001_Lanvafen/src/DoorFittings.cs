/*
 * A fitting that attaches its parts to a door in the decorate plan. InitItem starts the
 * AddFittings coroutine, which waits for the frame's "doorbox/door" object and then runs a
 * callback. That callback stops early if FittingFilter destroys the item. Otherwise, with
 * highlighting switched off, ReplaceFitting removes the door's previous fitting. Each part of this
 * fitting is then moved onto same-named points in the door, and its id is recorded in the door's
 * fittings list. fittingsbyused is the state shared between fittings: a later ReplaceFitting reads
 * it to find the parts to destroy.
 */
using UnityEngine;
using WELDAREX.Extand;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 门板附件
/// </summary>
class DoorFittings : DecorateItem
{
    /// <summary>
    /// Comma-separated names of the parts placed on door points, each followed by a comma (e.g.
    /// "a,b,"). ReplaceFitting on a later fitting splits this list and skips the empty last entry.
    /// </summary>
    public string fittingsbyused = string.Empty;

    public DoorFittings() : base()
    {
    }
    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_fittings;
        // The callback receives the "door" object found by AddFittings, so it never runs before
        // that door exists.
        Common.Coroutine(AddFittings(path =>
        {
            if (FittingFilter(hitobname))
                return;

            GameobjectManager.SwitchHightLight(false, () =>
            {
                // The old fitting's parts are removed first so that the searches below don't find
                // them under the same point names.
                ReplaceFitting(path);
                // The children are copied into a list first because the loop below reparents them,
                // which would change GetChild(0)'s children while they were being enumerated.
                List<Transform> usebylist = new List<Transform>();
                foreach (Transform by in this.itemgameobj.transform.GetChild(0))
                {
                    usebylist.Add(by);
                }
                //查找门内
                for (int u = 0; u < usebylist.Count; u++)
                {
                    Transform by = usebylist[u];
                    //查找门中
                    var pointlist = Common.FindAllChildWithName(path.transform, by.name);
                    foreach (var point in pointlist)
                    {
                        if (point.parent.name != by.name) //此方法找到的的挂点会导致循环添加
                        {

                            by.transform.position = point.position;
                            // The point receives the part's animation clips before the part is
                            // parented to it.
                            AnimationPre(point);
                            by.parent = point;
                            // A part without a Renderer is registered with the door animator: the
                            // part itself if it has an Animation, otherwise the point it now hangs
                            // under.
                            if (!by.GetComponent<Renderer>())
                            {
                                if (by.GetComponent<Animation>())
                                    path.GetComponent<DoorItem>().dooranim.AddAnimobj(by.gameObject);
                                else
                                    path.GetComponent<DoorItem>().dooranim.AddAnimobj(by.parent.gameObject);
                            }
                            by.localEulerAngles = Vector3.zero;
                            // The name is appended once for each matching point, while the part
                            // itself ends up under the last point matched.
                            fittingsbyused = fittingsbyused + by.name + ",";
                        }
                    }
                    //没有添加成功
                    if (pointlist.Count == 0)
                        by.gameObject.SetActive(false);//不可用 便隐藏
                }
                //附件信息记录在门板上
                string doorfitlist = path.GetComponent<BaseItemComponent>().decitem.fittingslist;
                // Example: "a,b;" becomes "a,b", which has two fields, so the list is stored as
                // "a,b,<itemid>;". Lists with any other field count are left unchanged.
                doorfitlist = doorfitlist.Split(';')[0];//去除尾部标记
                if (doorfitlist.Split(',').Length == 2)//有字段缺省
                    path.GetComponent<BaseItemComponent>().decitem.fittingslist = doorfitlist + "," + itemid + ";";
                return null;
            });
        }));
    }

    /// <summary>
    /// 加载前的检测
    /// </summary>
    /// <param name="hitobname"></param>
    /// <returns></returns>
    private bool FittingFilter(string hitobname)
    {
        // Only hit objects whose name contains "doorbox" are checked; any other name passes the
        // filter.
        if (hitobname.Contains("doorbox"))
        {
            GameObject hitob = GameObject.Find(hitobname);
            string fittings = hitob.transform.GetChild(0).GetComponent<BaseItemComponent>().decitem.Decodata.fittingslist;
            // An empty fittings list on the door's first child means the door takes no fittings.
            // The item's object is then destroyed and true makes InitItem's callback return
            // without attaching anything.
            if (string.IsNullOrEmpty(fittings))
            {
                GameObject.Destroy(this.itemobj);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces any Animation on the attach point with a new one. The new one takes the default
    /// clip of the fitting's first child, plus that child's clips named "01", "02", and so on up to
    /// its clip count. The tenth clip is looked up as "010".
    /// </summary>
    private void AnimationPre(Transform attchpart)
    {
        if (attchpart.GetComponent<Animation>())
            GameObject.DestroyImmediate(attchpart.GetComponent<Animation>());
        Animation anim = attchpart.gameObject.AddComponent<Animation>();
        GameObject resob = this.itemgameobj.transform.GetChild(0).gameObject;
        anim.clip = resob.GetComponent<Animation>().clip;
        for (int u = 0; u < resob.GetComponent<Animation>().GetClipCount(); u++)
        {
            var tem = resob.GetComponent<Animation>().GetClip("0" + (u + 1));
            if (tem)
                anim.AddClip(tem, tem.name);
        }
    }

    /// <summary>
    /// 替换
    /// </summary>
    /// <param name="door"></param>
    private void ReplaceFitting(GameObject door)
    {
        DecorateItem doorbase = door.GetComponent<BaseItemComponent>().decitem;
        // Does nothing when the door has no old fitting or when the old fitting is this same item.
        // When the old item isn't found in the plan, the method returns without changing anything.
        string oldfitting = doorbase.GetOldFitting();
        if (string.IsNullOrEmpty(oldfitting))
            return;
        if (oldfitting != itemid)
        {
            DecorateItem oldback = decorateplan.FindAItem(oldfitting);
            if (oldback == null)
                return;
            var usebyarry = (oldback as DoorFittings).fittingsbyused.Split(',');
            foreach (string by in usebyarry)
            {
                if (string.IsNullOrEmpty(by))
                    continue;
                var trylist = Common.FindAllChildWithName(door.transform, by);
                for (int u = 0; u < trylist.Count; u++)
                {
                    // Only parts placed under a point that shares their name are destroyed; the
                    // point itself has a different parent and is kept.
                    if (trylist[u].parent.name == by)
                    {
                        door.GetComponent<DoorItem>().dooranim.DelAnimobj(trylist[u].gameObject);
                        GameObject.Destroy(trylist[u].gameObject);
                    }
                }
            }
            // After the old item is deleted, every occurrence of its id in the door's fittings
            // list is replaced with this item's id.
            decorateplan.DeleteAItem(oldback, true);
            doorbase.fittingslist = doorbase.fittingslist.Replace(oldfitting, itemid);
            return;
        }
    }
    public override void DecorateRotate()
    {
    }
    /// <summary>
    /// Polls once per frame, with no limit, until the plan has a "doorbox" with a "door" child
    /// under this item's frame. It then waits three more frames before calling act.
    /// </summary>
    private IEnumerator AddFittings(Action<GameObject> act)
    {
        GameObject doorbox = null;
        while (doorbox == null)
        {
            yield return null;
            doorbox = decorateplan.FindObjInPlan(itemframe, "doorbox").FindChild("door");
        }
        yield return null;
        yield return null;
        yield return null;
        act(doorbox);
    }
    public override void RenewDecorate()
    {
    }
    public override bool PreBuild(ref GameObject attchob, int layer)
    {
        // The base check returns true when the attach object is not on the given layer. That case
        // returns false (the fitting can be placed) when the attach object is a doorbox. Every
        // other case, including a passed base check, returns true (it cannot be placed).
        bool otherlayer = base.PreBuild(ref attchob, layer);
        if (otherlayer)
        {
            if (attchob.name.Contains("doorbox"))
            {
                Debug.Log(attchob + ",,," + layer);
                return false;
            }
        }
        return true;
    }
    public override void InitItemData(GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(attchob, layer, replace);
        // The room id comes from the nearest BaseItemComponent on the attach object or any of its
        // parents.
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
    }
}
