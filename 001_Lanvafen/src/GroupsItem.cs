/*
 * GroupsItem is a FurnitureItem for a group object whose children carry item components.
 * PreCreateGroup builds the group's data from a member's plan, and CreateGroup and DetachGroup
 * toggle the "Group" tag while saving or dissolving the group. Remove deletes every child before
 * the group itself. OnAlignment aligns or evenly spaces the children with one MacroCommand of
 * "Given" moves, using AlignPram for the target coordinate or step.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class GroupsItem : FurnitureItem
{ 
    public override void ItemInit()
    {
        base.ItemInit();
    }
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        base.SetParam<T>(objbehaviour, result);
    }
    /// <summary>
    /// 创建群组
    /// </summary>
    public void CreateGroup()
    {
        // Acts as a toggle: a tagged group dissolves, and an untagged object with children is
        // saved as a group and tagged.
        if (this.gameObject.tag == "Group")
        {
            DetachGroup();
        }
        else
        {
            if (this.gameObject.transform.childCount != 0)
            {
                // The cast requires decitem to be a GroupItem.
                decitem.decorateplan.SaveGroupItem((GroupItem)decitem);
                gameObject.tag = "Group";
            }
        }
    }
    /// <summary>
    /// 解散群组
    /// </summary>
    public void DetachGroup()
    {
        if (this.gameObject.tag == "Group")
           {
               this.gameObject.tag = "Untagged";
               decitem.DetachGroup();
           }
        // The pick selection is cleared even when the object was not tagged.
        InputManager.PickobjPro.PickedClear(this.gameObject);
    }
    /// <summary>
    /// 一如继往的复杂的群组生成
    /// </summary>
    /// <param name="go"></param>
    public void PreCreateGroup(GameObject go)
    {
        // Group data is created only once, while decitem is null; go must carry a
        // BaseItemComponent.
        if (go)
        {
            itemid = "group";     //统一ID作为灯光的索引列表（现在不太需要，初始保留
            if (decitem == null)
            {
                decitem = go.GetComponent<BaseItemComponent>().decitem.decorateplan.CreateGroupItem(false);
               itemtype = go.GetComponent<BaseItemComponent>().decitem.itemtype;
                // Wall decor groups take wf from the source wall decor item.
                if (itemtype == ItemType.im_walldecor)
                {
                    (decitem as GroupItem).wf = (go.GetComponent<BaseItemComponent>().decitem as WalldecorItem).wf;
                }
           
                // The group's item id is its object name.
                decitem.itemid = this.gameObject.name;
                decitem.itemtype = itemtype;
                decitem.itemgameobj = this.gameObject;
                decitem.itemscale = Vector3.one;

                Scale = decitem.itemscale;
                roomid = decitem.itemroomname;  //在组里先定房间
            }

        }
    }

    public override void Remove()
    {
        // Children are collected first and removed last to first, so removals cannot shift the
        // indices still to be visited.
        List<Transform> lists = new List<Transform>();
        for (int i = 0; i < decitem.itemgameobj.transform.childCount;i++) {
            lists.Add( decitem.itemgameobj.transform.GetChild(i));
        }
        for(int i = lists.Count-1;i>=0;i--) {
            lists[i].GetComponent<BaseItemComponent>().Remove();

        }
        lists = null;
        decitem.decorateplan.DeleteAItem(decitem, true);
        SwitchBehavious = () => { };
    }

    /// <summary>
    /// Fewer than two children give dir zero and nothing moves.
    /// </summary>
    internal void OnAlignment(AlignType type)
    {
        Vector3 dir = Vector3.one;
        Vector3 pos = AlignPram(type, this.gameObject.transform, ref dir);
        if (dir == Vector3.zero)
        {
            return;
        }
        List<Transform> lists = new List<Transform>();
        float min = 10000f;
        Transform lit = null;
        
        // Distribute modes order the children by ascending x or z with a repeated minimum search
        // that skips ones already taken; align modes keep child order. Children at x 5, 1, 3 are
        // listed as 1, 3, 5.
        for(int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            lit = this.gameObject.transform.GetChild(i);
            if (dir == Vector3.right || dir == Vector3.forward)
            {
                for (int j = 0; j < this.gameObject.transform.childCount; j++)
                {
                    Transform child = this.gameObject.transform.GetChild(j);
                    float val = dir == Vector3.right ? child.position.x : child.position.z;
                    if (val < min && !lists.Contains(child))
                    {
                        min = val;
                        lit = child;
                    }       
                }
            }
            lists.Add(lit);
            min = 10000;
        }
        Vector3 to;
        MacroCommand cmd = new MacroCommand();
        for (int j = 0; j < lists.Count; j++) {
            Transform child = lists[j];
            if (dir == Vector3.right || dir == Vector3.forward)
            {
                // Distribute target: the first child's coordinate plus j steps along dir, keeping
                // the other horizontal axis and y. For x 1, 3, 7 the step is 3, giving 1, 4, 7.
                Vector3 dpos = pos.Mul(dir * j);
                Vector3 pp = lists[0].position;
                dpos += pp.Mul(dir);
                // For dir (1,0,0), this is |(0,0,-1)| = (0,0,1), so z is kept.
                Vector3 ddir = ExtVector3.Abs(dir - new Vector3(1, 0, 1));
                dpos += child.position.Mul(ddir);
                dpos.y = child.position.y;
                to = dpos;
            }
            else {
                // Align target: pos supplies the shared coordinate and dir keeps the rest.
                // AlignLeft with minX 1 moves (4,0,2) to (1,0,2).
                to = pos + child.position.Mul(dir);
            }            
            // The target travels through static fields, so both must be set just before each
            // child's command is built.
            GameobjectTransBehavious.Givenpos = to;
            GameobjectTransBehavious.Whatever = true;
            cmd.AddCommand(child.GetComponent<BaseItemComponent>().Behavice2Command<string>(ObjBehaviour.Trans, "Given"));

        }
        // One pushed macro command lets a single undo revert every child.
        Common.CurPlan.commandmanager.OnPush(cmd);
        DataManager.TriggerLightEvent(decitem.itemid, 5);
    }
    /// <summary>
    /// What OnAlignment moves the children by. dir keeps the axes a child keeps its own value on
    /// (zero: fewer than two children, nothing to align); the result is the shared x or z for the
    /// align modes, and the even step between neighbours for the distribute modes.
    /// </summary>
    private Vector3 AlignPram(AlignType type, Transform group, ref Vector3 dir)
    {
        if (group.childCount < 2)
        {
            dir = Vector3.zero;
            return Vector3.zero;
        }
        float minX = float.MaxValue, maxX = float.MinValue, minZ = float.MaxValue, maxZ = float.MinValue;
        for (int i = 0; i < group.childCount; i++)
        {
            Vector3 p = group.GetChild(i).position;
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minZ = Mathf.Min(minZ, p.z); maxZ = Mathf.Max(maxZ, p.z);
        }
        switch (type)
        {
            case AlignType.AlignLeft: dir = new Vector3(0, 1, 1); return new Vector3(minX, 0, 0);
            case AlignType.AlignCenter: dir = new Vector3(0, 1, 1); return new Vector3((minX + maxX) / 2f, 0, 0);
            case AlignType.AlignRight: dir = new Vector3(0, 1, 1); return new Vector3(maxX, 0, 0);
            case AlignType.AlignTop: dir = new Vector3(1, 1, 0); return new Vector3(0, 0, maxZ);
            case AlignType.AlignMiddle: dir = new Vector3(1, 1, 0); return new Vector3(0, 0, (minZ + maxZ) / 2f);
            case AlignType.AlignBottom: dir = new Vector3(1, 1, 0); return new Vector3(0, 0, minZ);
            case AlignType.DistributeHorizontally: dir = Vector3.right; return new Vector3((maxX - minX) / (group.childCount - 1), 0, 0);
            default: dir = Vector3.forward; return new Vector3(0, 0, (maxZ - minZ) / (group.childCount - 1));
        }
    }
    private Command BatchDecorate1(DecorateItem item, Room room)
    {
        MacroCommand cmd = new MacroCommand();
        return cmd;
    }
    /// <summary>
    /// Dissolves the whole group; itemid is not used.
    /// </summary>
    internal void DeleteAItem(string itemid)
    {
        DetachGroup();
    }
}
