/*
 * Copies decoration from another house plan onto the current one, for a single room or for the
 * whole plan. PasteDecorate and UpdateSamplePlan choose the source and target rooms.
 * CopyRoomDecorate maps source room, wall-face and door ids onto target ids and clears the target
 * room's goods and lights. UpdateAttachId then gives the source goods new ids, reattaches them
 * through that map and adds them to the current plan. Each room copy ends by firing LoadDecorate
 * one frame later from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class QuickDecorateData
{
    public static string cursamplename;

    public static void PasteDecorate(HousePlan copyplan, string copyroomid)
    {
        HousePlan curplan = HousePlanHelper.Plan;
        string targetRoomId = DecorateMenuModel.curSelectRoomId;
        // With a selected target, an explicit source room is copied unless it is the target, and a
        // missing source reports an error. Without an explicit source, the copied plan's room with
        // the target's name is used, and nothing happens if none exists. With neither a target nor
        // a source, the whole plan is copied unless it is the current plan.
        if (!string.IsNullOrEmpty(targetRoomId))
        {
            if (!string.IsNullOrEmpty(copyroomid))
            {
                if (targetRoomId == copyroomid)
                    return;
                var copyRoom = copyplan.Rooms.Find(m => m.Id == copyroomid);
                if (copyRoom != null)
                {
                    CopyRoomDecorate(targetRoomId, copyroomid, copyplan);
                }
                else
                {
                    HTTPEvents.ErrorHandle(-1, InfoStr.Decorate_Source_Missing);
                }
                return;
            }
            var curRoomName = curplan.Rooms.Find(m => m.Id == targetRoomId).Name;
            var copyRoom1 = copyplan.Rooms.Find(m => m.Name == curRoomName);
            if (copyRoom1 != null)
            {
                CopyRoomDecorate(targetRoomId, copyRoom1.Id, copyplan);
            }
            return;
        }

        if (!string.IsNullOrEmpty(copyroomid))
        {
            var copyRoom = copyplan.Rooms.Find(m => m.Id == copyroomid);
            // targetRoomId is null or empty here, so the room with the same id in the current
            // plan is the target; in the copied plan itself that is the source room, which is
            // skipped as a copy onto itself is above.
            if (copyRoom != null && curplan.Id != copyplan.Id && curplan.Rooms.Exists(m => m.Id == copyroomid))
            {
                CopyRoomDecorate(copyroomid, copyroomid, copyplan);
            }
            return;
        }

        if (curplan.Id == copyplan.Id)
            return;
        CopyPlanDecorate(copyplan);
    }
    
    #region 更新整个户型的样本

    
    internal static void UpdateSamplePlan(int templateid)
    {
        // The selection is read before the requests start, so the callbacks use the room selected
        // at call time. Any non-Success status ends the chain silently.
        var selectroomid = DecorateMenuModel.curSelectRoomId;
        APIHelper.GetDesignWorkPlanInfo(templateid, (info, status) =>
        {
            if (status == HTTPStatus.Success)
            {
                APIHelper.GetDesignWorkPlan(info.Id, (plan, s) =>
                {
                    if (s == HTTPStatus.Success)
                    {
                        if (string.IsNullOrEmpty(selectroomid))
                        {
                            CopyPlanDecorate(plan);
                        }
                        else
                        {
                            var selectedroomtype = DataManager.CurPlan.Rooms.Find(m => m.Id == selectroomid).Name;
                            // A room named 未命名 is rejected. If the template has no room with the
                            // same name, templateroomid stays empty and CopyRoomDecorate returns
                            // without changes.
                            if (selectedroomtype == "未命名")
                            {
                                HTTPEvents.ErrorHandle(-1, InfoStr.UnSetName_To_Decorate);
                                return;
                            }
                            var templateroomid = string.Empty;
                            var list = plan.Rooms.Find(r => r.Name == selectedroomtype);
                            if (list != null)
                            {
                                templateroomid = list.Id;
                            }
                            CopyRoomDecorate(selectroomid, templateroomid, plan);
                        }
                    }
                });
            }
        });
        return;
    }
    
    public static void CopyPlanDecorate(HousePlan copyHousePlan)
    {
        // The sync gets an empty callback, so nothing here runs on its completion.
        HousePlanHelper.SyncAssetDetails(copyHousePlan,
            () => { });
        // Rooms named 室外空间 are left out on both sides, so they are neither copied to nor copied
        // from.
        List<string> curnames = new List<string>();
        List<string> curids = new List<string>();
        for (int i = 0; i < DataManager.CurPlan.Rooms.Count; i++)
        {
            if (DataManager.CurPlan.Rooms[i].Name == "室外空间")
                continue;
            curnames.Add(DataManager.CurPlan.Rooms[i].Name);
            curids.Add(DataManager.CurPlan.Rooms[i].Id);
        }

        List<string> copynames = new List<string>();
        List<string> copyids = new List<string>();
        for (int i = 0; i < copyHousePlan.Rooms.Count; i++)
        {
            if (copyHousePlan.Rooms[i].Name == "室外空间")
                continue;
            copynames.Add(copyHousePlan.Rooms[i].Name);
            copyids.Add(copyHousePlan.Rooms[i].Id);
        }

        var interimnames = new List<string>();
        var interimids = new List<string>();
        // Each current room takes the last unused source with its own name, or a source 客餐厅 when
        // it is 客厅 or 餐厅. The used source moves to the interim lists, so the first pass hands it
        // out once. Example: current 客厅 and 餐厅 with one source 客餐厅. 客厅 takes it, and 餐厅 falls back
        // to it through the interim lists.
        for (int i = 0; i < curnames.Count; i++)
        {
            var num = 0;
            for (int j = copynames.Count - 1; j >= 0; j--)
            {
                var issame = false;
                if (curnames[i] == copynames[j] || (copynames[j] == "客餐厅" && (curnames[i] == "餐厅" || curnames[i] == "客厅")))
                {
                    issame = true;
                }

                if (issame)
                {
                    num++;
                    CopyRoomDecorate(curids[i], copyids[j], copyHousePlan);
                    interimnames.Add(copynames[j]);
                    copynames.RemoveAt(j);
                    interimids.Add(copyids[j]);
                    copyids.RemoveAt(j);
                    break;
                }
            }

            if (num == 0)
            {
                for (int j = 0; j < interimnames.Count; j++)
                {
                    var issame = false;
                    if (curnames[i] == interimnames[j] || (interimnames[j] == "客餐厅" && (curnames[i] == "餐厅" || curnames[i] == "客厅")))
                    {
                        issame = true;
                    }

                    if (issame)
                    {
                        num++;
                        CopyRoomDecorate(curids[i], interimids[j], copyHousePlan);
                        break;
                    }
                }

                // With no match at all, the room's decoration is deleted. The size is taken from
                // the source room at the same index, and that step is skipped once that index runs
                // past the remaining source ids.
                if (num == 0)
                {
                    List<Goods> decorates = HousePlanHelper.DecorateList(curids[i]);
                    for (int j = 0; j < decorates.Count; j++)
                    {
                        HousePlanHelper.DeleteDecorateItem(decorates[j].Id);
                    }

                    if (i >= copyids.Count)
                        continue;
                    var copyplanversion = HousePlanHelper.ShortVersion(copyHousePlan.Version);
                    var size = copyHousePlan.RoomSize(curids[i], copyids[i], copyplanversion);
                    MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldTrigger(curids[i], copyplanversion, size));
                }
            }
        }
    }

    public static void CopyRoomDecorate(string tagetRoomId, string copyRoomId, HousePlan copyHousePlan)
    {
        // An empty source id ends the copy before any change.
        if (string.IsNullOrEmpty(copyRoomId))
            return;
       var dictionary = new Dictionary<string,string>();
        var targetroom = DataManager.CurPlan.Rooms.Find(r => r.Id == tagetRoomId);
        var originroom1 = copyHousePlan.Rooms.Find(r => r.Id == copyRoomId);
        // The map sends every source id that goods can attach to onto a target id, starting with
        // the room. On a repeated key the first entry stays.
        dictionary.Add(originroom1.Id,targetroom.Id);

        List<string> targetfaceids = new List<string>();
        List<string> originfaceids = new List<string>();
        List<Doorway> targetdoors = new List<Doorway>();
        List<Doorway> orgindoors = new List<Doorway>();

        // This is called on the source room before its walls and doors are read.
        HousePlanHelper.FillRoomData(copyHousePlan, originroom1);
        //目标记录数据
        for (int i = 0; i < targetroom.Walls.Count; i++)
        {
            var wallId = targetroom.Walls[i].Id;
            for (int j = 0; j < HousePlanHelper.Plan.Doorways.Count; j++)
            {
                if (HousePlanHelper.Plan.Doorways[j].WallId == wallId)
                {
                    targetdoors.Add(HousePlanHelper.Plan.Doorways[j]);
                }
            }
            wallId = HousePlanHelper.GetWallFaceId(HousePlanHelper.Plan, wallId);
            if (!targetfaceids.Contains(wallId))
                targetfaceids.Add(wallId);
        }
        //复制记录数据
        for (int i = 0; i < originroom1.Walls.Count; i++)
        {
            var wallId = originroom1.Walls[i].Id;
            for (int j = 0; j < copyHousePlan.Doorways.Count; j++)
            {
                if (copyHousePlan.Doorways[j].WallId == wallId)
                {
                    orgindoors.Add(copyHousePlan.Doorways[j]);
                }
            }
            wallId = HousePlanHelper.GetWallFaceId(copyHousePlan, wallId);
            if (!originfaceids.Contains(wallId))
                originfaceids.Add(wallId);
        }
        // Wall faces pair by index and wrap over the source list. Example: five target and three
        // source faces map sources 0-2 to targets 0-2. Targets 3 and 4 would reuse sources 0 and
        // 1, which are already keys, so they get nothing.
        for (int i = 0; i < targetfaceids.Count; i++)
        {
            var compwallFaceid = originfaceids[i % originfaceids.Count];
            if (!dictionary.ContainsKey(compwallFaceid))
                dictionary.Add(compwallFaceid,targetfaceids[i]);
        }
        Debug.Log(dictionary.Count);
        // Doors pair the same way, but only within one type group: types up to 2, type 11, or
        // types 10 and 12.
        for (int i = 0; i < targetdoors.Count; i++)
        {
            if(orgindoors.Count == 0)
                break;
            var copydoor = orgindoors[i % orgindoors.Count];
            var isneed = false;
            if (targetdoors[i].Type <= 2 && copydoor.Type <= 2)
            {
                isneed = true;
            }
            else if (targetdoors[i].Type == 11 && copydoor.Type == 11)
            {
                isneed = true;
            }
            else if (targetdoors[i].Type == 10 || targetdoors[i].Type == 12)
            {
                if (copydoor.Type == 10 || copydoor.Type == 12)
                {
                    isneed = true;
                }
            }

            if (isneed && !dictionary.ContainsKey(copydoor.Id))
                dictionary.Add(copydoor.Id, targetdoors[i].Id);
        }
        
        // 先清空decorates和lights
        var goodss = HousePlanHelper.DecorateList(tagetRoomId);
        var lights = HousePlanHelper.Plan.Lights;
        // Walking backward, each target goods is removed along with the first plan light that has
        // its id.
        for (int i = goodss.Count - 1; i >= 0; i--)
        {
            HousePlanHelper.Plan.DecorateList.Remove(goodss[i]);
            for (int j = 0; j < lights.Count; j++)
            {
                if (lights[j].Id == goodss[i].Id)
                {
                    lights.RemoveAt(j);
                    break;
                }
            }
        }

        // A light joins newlights when a goods shares its id. This is checked before a layer-20
        // goods is removed, so its light is still collected.
        goodss = Helper.Clone(copyHousePlan.DecorateList(originroom1.Id));
        lights = Helper.Clone(copyHousePlan.Lights ?? new List<Lighting>());
        var newlights = new List<Lighting>();
        for (int i = 0; i < goodss.Count; i++)
        {
            for (int j = 0; j < lights.Count; j++)
            {
                var light = lights[j];
                if (light.Id == goodss[i].Id)
                {
                    newlights.Add(light);
                    break;
                }
            }

            if (goodss[i].Layer == 20)
            {
                // i steps back so the goods shifted into this slot is checked too.
                goodss.RemoveAt(i);
                i--;
            }
        }
        UpdateAttachId(goodss, newlights, dictionary, targetroom.Id);
        var version = HousePlanHelper.ShortVersion(copyHousePlan.Version);
        Vector2 size = copyHousePlan.RoomSize(targetroom.Id, originroom1.Id, version);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(YieldTrigger(targetroom.Id, version, size));
    }

    private static void UpdateAttachId(List<Goods> list, List<Lighting> ligths, Dictionary<string,string> idupdate, string newRoomId = "")
    {
        for (int i = 0; i < list.Count; i++)
        {
            if(list[i].Layer == 14 && list[i].Size.X >= 120f && list[i].Size.Y >= 120f)
                continue;
            string oldid = list[i].Id;
            // The old id is kept only to find the matching light.
            list[i].Id = GUIDUtility.GUID;

            if (newRoomId != string.Empty)
            {
                list[i].RoomId = newRoomId;
            }
            var attachId = list[i].AttachId;
            string[] strs = null;
            var ischuang = false;
            // Attach ids take three forms: "a,b" maps a and keeps ",b"; "a_b" maps b and keeps
            // "a_"; anything else maps whole. Example: "W1_F2" with F2 mapped to T9 becomes
            // "W1_T9".
            if (attachId.Contains(","))
            {
                strs = attachId.Split(',');
                attachId = strs[0];
                ischuang = true;
            }else if (attachId.Contains("_"))
            {
                strs = attachId.Split('_');
                attachId = strs[1];
            }
            var num = 0;
            // Dictionary keys are unique, so num ends at 0 or 1.
            foreach (var item in idupdate)
            {
                if (item.Key == attachId)
                {
                    num++;
                    if (strs != null)
                    {
                        if (ischuang)
                        {
                            list[i].AttachId = item.Value + "," + strs[1];
                        }
                        else
                        {
                            list[i].AttachId = strs[0] + "_" + item.Value;
                        }
                    }
                    else
                    {
                        list[i].AttachId = item.Value;
                    }
                }
            }

            // Only goods whose attach id is in the map are added, with their light renamed to the
            // new id. Unmapped goods and skipped layer-14 goods are dropped.
            if (num != 0)
            {
                for (int j = 0; j < ligths.Count; j++)
                {
                    if (ligths[j].Id == oldid)
                    {
                        ligths[j].Id = list[i].Id;
                        HousePlanHelper.Plan.Lights.Add(ligths[j]);
                        break;
                    }
                }

                HousePlanHelper.AddDecorateItem(list[i]);
            }
        }
    }
    
    public static IEnumerator YieldTrigger(string id, float version, Vector2 size)
    {
        // Yielding null defers the event to the next frame, after this frame's plan edits.
        yield return null;
        EventDispatcher.TriggerEvent(MyEventType.LoadDecorate, id, version, size);
    }

    #endregion
}
