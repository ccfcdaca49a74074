/*
 * Lets the user link lamps to switch panels in a top-down plan view, and keeps each link in the
 * hydropower config as a lamp id with a list of switch ids. Init gathers the ceiling and wall
 * assets of every room and sorts out lamps and switch panels. It then redraws any saved links as
 * dotted curves and, in connection mode, places clickable icons. UpdateLampConnection handles one
 * mouse pick: a lamp click stores a pending lamp, a later switch click records the pair and draws
 * its curve, and a line click toggles its highlight. Curve segments are grouped under keys of the
 * form lampId-index, and DeleteLineObj keeps these keys in step with list positions.
 * LoadLampAndSwithConnection turns the stored pairs into 3D wiring through ModelWaterAndElectrics.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component on each lamp or switch icon. UpdateLampConnection reads ItemId and Pos from it when a
/// switch icon is hit.
/// </summary>
public class LampAndSwithItem : MonoBehaviour
{
    public string ItemId
    {
        get;
        set;
    }
    public Vector2 Pos
    {
        get;
        set;
    }
    public List<HydropowerAsset> Swiths
    {
        get;
        set;
    }

    /// <summary>
    /// Sets both values together: the asset id and the plan position that the icon was placed at.
    /// </summary>
    public void SetPos(string id,Vector2 pos)
    {
        ItemId = id;
        Pos = pos;
    }
}

/// <summary>
/// Holds the lamp and switch lists, the icon and line parents, and the selection state used by the
/// connection tool. Init must run before the other methods, because it creates every list and
/// dictionary they use.
/// </summary>
public class LampConnection : ISingleton<LampConnection>
{
    private List<HydropowerAsset> LampModels;
    private List<HydropowerAsset> SwithModels;
    private List<HydropowerAsset> models;
    private Sprite Swith;
    private Sprite Lamp;
    private Sprite Dottedline;
    private GameObject LineObj;
    private GameObject SwithAndLampParent;
    private GameObject LineParent;
    /// <summary>
    /// Maps a link key such as "L1-0" to the dashed segments drawn for it. Each segment's
    /// GameObject carries the same key as its name, and a collider hit is resolved through that
    /// name.
    /// </summary>
    private Dictionary<string, List<LineItem>> modelIdLineObjsDict;
    /// <summary>
    /// These three heights are read from FloorHeight when the instance is built, not when Init
    /// runs. Icons sit 0.5 above the dotted lines, so in the top view they stack over them.
    /// </summary>
    private float heightForTempModel = HousePlanHelper.Plan.FloorHeight + 1.5f;
    private float heightForLine = HousePlanHelper.Plan.FloorHeight + 1f;
    private float ceiling = HousePlanHelper.Plan.FloorHeight;
    /// <summary>
    /// Holds at most one lamp id, the lamp waiting for a switch. A new lamp click dequeues the old
    /// one before it enqueues its own.
    /// </summary>
    private Queue<string> lampIdQueue;
    /// <summary>
    /// Holds at most one link key, the line that is currently highlighted.
    /// </summary>
    public Queue<string> SelectedObjId
    {
        get;set;
    }
    /// <summary>
    /// Lamp-to-switch links. After LoadLine this is the same list object as the config's
    /// LampIdSwithsId, so adding to it changes the config directly.
    /// </summary>
    public List<LampSwiths> LampIdSwithIds
    {
        get;set;
    }
    public Vector3 selectedPos;
    private GameObject SelectedObj;
    private Sprite LampSelected;
    public void Init()
    {
        if (GameObject.Find("SwithAndLampParent")==null)
        {
            SwithAndLampParent = new GameObject("SwithAndLampParent");
        }
        if (GameObject.Find("LineParent")==null)
        {
            LineParent = new GameObject("LineParent");
        }
        
        // Starts with an empty link list. LoadLine replaces it below when the config already holds
        // links.
        LampIdSwithIds = new List<LampSwiths>();
        SelectedObjId = new Queue<string>();
        modelIdLineObjsDict = new Dictionary<string, List<LineItem>>();
        Lamp = Resources.Load<Sprite>("WaterAndElectricityConnection/Lamp");
        Swith = Resources.Load<Sprite>("WaterAndElectricityConnection/Swith");
        Dottedline = Resources.Load<Sprite>("WaterAndElectricityConnection/Dottedline");
        LineObj = Resources.Load<GameObject>("WaterAndElectricityConnection/Line");
        LampSelected = Resources.Load<Sprite>("WaterAndElectricityConnection/LampSelected");
        LampModels = new List<HydropowerAsset>();SwithModels = new List<HydropowerAsset>();
        models = new List<HydropowerAsset>();
        lampIdQueue = new Queue<string>();
        selectedPos = new Vector3();
        // The marker that rings the picked lamp. It starts hidden at the origin and is only shown
        // once a lamp is clicked.
        SelectedObj = new GameObject();
        LoadSelectedObj(Vector3.zero, false);
        SelectedObj.transform.SetParent(SwithAndLampParent.transform);
        SelectedObj.AddComponent<SpriteRenderer>().sprite = LampSelected;
        SelectedObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        SelectedObj.transform.localEulerAngles = new Vector3(90, 0, 0);
        // Candidates come from each room's ceiling assets plus the assets of each wall of that
        // room. Lamps and switch panels are filtered out of this combined list below, and all
        // other types are ignored.
        for (int i = 0; i < HydropowerHelper.Rooms.Count; i++)
        {
            models.AddRange(HydropowerHelper.Rooms[i].CeilingAssets);
            foreach (HydropowerWall wall in HydropowerHelper.Rooms[i].Walls)
            {
                models.AddRange(HydropowerHelper.GetHydropowerAssets(wall.Id));
            }
        }
        for (int i = 0; i < models.Count; i++)
        {
            if (models[i].Type==HydropowerAssetType.Lamp)
            {
                LampModels.Add(models[i]);
            }
            if (models[i].Type==HydropowerAssetType.SwitchPanel)
            {
                SwithModels.Add(models[i]);
            }
        }
        // Saved links are drawn whether or not connection mode is on.
        if (HydropowerHelper.HydropowerConfig.LampIdSwithsId != null)
        {
            LoadLine();
        }
        // In connection mode both switches and lamps must exist. If either list is empty, a hint
        // is shown and Init stops before placing the remaining icons.
        if (WaterAndElectricityController.isClickLampConnection)
        {
            if (SwithModels.Count > 0)
            {
                LoadSwithObjsAndLampObjs(SwithModels, SwithAndLampParent.transform);
            }
            else
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Add_Switch_Lamp_BirdView_Or_RoamingView);
                return;
            }
            if (LampModels.Count > 0)
            {
                LoadSwithObjsAndLampObjs(LampModels, SwithAndLampParent.transform);
            }
            else
            {
                HTTPEvents.ErrorHandle(-1, InfoStr.Add_Switch_Lamp_BirdView_Or_RoamingView);
                return;
            }
            HTTPEvents.ErrorHandle(-1, InfoStr.Select_Lamp_First);
        }
    }

    /// <summary>
    /// For each stored link this rebuilds a dotted curve between the lamp and switch positions. The
    /// key is lampId-index, where index is the switch's place in that lamp's list, for example
    /// "L1-0" and "L1-1" for two switches.
    /// </summary>
    public void LoadLine()
    {
        LampIdSwithIds = HydropowerHelper.HydropowerConfig.LampIdSwithsId;
        foreach (LampSwiths lampSwiths in LampIdSwithIds)
        {
            for (int i = 0; i < lampSwiths.SwithsId.Count; i++)
            {
                string modelId = lampSwiths.LampId + "-" + i;
                HydropowerAsset lamp = GetLampModelByLampID(lampSwiths.LampId);
                HydropowerAsset swith = GetSwithModelBySwithId(lampSwiths.SwithsId[i]);
                // Links whose lamp or switch has no Target object get no curve and no dictionary
                // entry.
                if (lamp.Target!=null&&swith.Target!=null)
                {
                    LoadLineBetweenLampAndSwith(Helper.Vec3ToVec2(lamp.Target.transform.position), Helper.Vec3ToVec2(swith.Target.transform.position), modelId);
                }
            }
        }
    }

    /// <summary>
    /// Moves and shows or hides the lamp marker. When it is shown, any highlighted line is dequeued
    /// and toggled, so picking a lamp drops the line selection.
    /// </summary>
    private void LoadSelectedObj(Vector3 pos ,bool isActive)
    {
        SelectedObj.transform.position = pos;
        SelectedObj.SetActive(isActive);
        if (isActive)
        {
            if (SelectedObjId.Count > 0)
            {
                string id = SelectedObjId.Dequeue();
                foreach (LineItem item in modelIdLineObjsDict[id])
                {
                    item.SetColor(!item.IsSelected);
                }
            }
        }
    }

    /// <summary>
    /// Creates one flat sprite icon per asset, named by the asset Id. That name is what
    /// IsLampOrSwith matches against after a raycast. The BoxCollider lets the raycast in
    /// UpdateLampConnection hit the icon.
    /// </summary>
    public void LoadSwithObjsAndLampObjs(List<HydropowerAsset> models, Transform theParent)
    {
        for (int i = 0; i < models.Count; i++)
        {
            GameObject obj = new GameObject(models[i].Id);
            obj.transform.SetParent(theParent);
            if (models[i].Type == HydropowerAssetType.SwitchPanel)
            {
                obj.AddComponent<SpriteRenderer>().sprite = Swith;
                obj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (models[i].Type == HydropowerAssetType.Lamp)
            {
                obj.AddComponent<SpriteRenderer>().sprite = Lamp;
                obj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            obj.transform.localEulerAngles = new Vector3(90, 0, 0);

            obj.AddComponent<BoxCollider>();
            // The icon keeps the asset's plan position but is lifted to heightForTempModel. That
            // lifted position is what LampAndSwithItem stores as Pos.
            Vector3 pos = Helper.Vec2ToVec3(Helper.Vec3ToVec2(models[i].Target.transform.position), heightForTempModel);
            obj.transform.position = pos;
            LampAndSwithItem lampAndSwithItem = obj.AddComponent<LampAndSwithItem>();
            lampAndSwithItem.SetPos(models[i].Id, Helper.Vec3ToVec2(pos));
        }
    }

    /// <summary>
    /// Handles one pick. Hitting a lamp icon, then a switch icon, records a link. Hitting a line
    /// segment toggles that line's highlight. Any other hit, or no hit, changes nothing.
    /// </summary>
    public void UpdateLampConnection()
    {
        string id = string.Empty;
        //判断鼠标是否点击
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // As every pick in the top view, the ray passes the 2D plan (its own layer) that lies over the house.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, ~(1 << GlobalValue.layerTo2D)))
        {
            if (hit.transform.GetComponent<LampAndSwithItem>())
            {
                if (IsLampOrSwith(hit.collider.name, HydropowerAssetType.Lamp))
                {
                    id = hit.collider.name;
                    // Clicking a second lamp before any switch replaces the pending lamp, so only
                    // the last lamp clicked is linked.
                    if (lampIdQueue.Count > 0)
                    {
                        lampIdQueue.Dequeue();
                    }
                    lampIdQueue.Enqueue(id);
                    HTTPEvents.ErrorHandle(-1, InfoStr.Select_Switch_Controls_Lamp);
                    // The marker is raised 0.1 above the lamp icon so it draws over it. Passing
                    // true also clears any highlighted line.
                    LoadSelectedObj((hit.collider.transform.position + new Vector3(0,0.1f,0)),true);
                    return;
                }
                else if (IsLampOrSwith(hit.collider.name, HydropowerAssetType.SwitchPanel))
                {
                    if (lampIdQueue.Count > 0)
                    {
                        string modelId = string.Empty;
                        // The pending lamp is consumed here even if the pair turns out to be a
                        // duplicate, so the user must pick the lamp again.
                        id = lampIdQueue.Dequeue();
                        HydropowerAsset lampModel = GetLampModelByLampID(id);
                        Vector2 swithPos = hit.collider.GetComponent<LampAndSwithItem>().Pos;
                        string switId = hit.collider.GetComponent<LampAndSwithItem>().ItemId;
                        // Scans for this lamp's entry. If it is found, the switch is appended
                        // unless it is already present. If the last entry is reached with no
                        // match, a new entry is created. A duplicate leaves modelId empty, so no
                        // line is drawn.
                        for (int j = 0; j < LampIdSwithIds.Count; j++)
                        {
                            if (LampIdSwithIds[j].LampId == id)
                            {
                                if (LampIdSwithIds[j].SwithsId.Contains(switId))
                                {
                                    HTTPEvents.ErrorHandle(-1, InfoStr.Donot_Repeat_Selection);
                                    break;
                                }
                                LampIdSwithIds[j].SwithsId.Add(switId);
                                // The key uses the switch's index in the list. Appending a third
                                // switch to ["a","b"] gives key lampId-2.
                                modelId = id + "-" + LampIdSwithIds[j].SwithsId.IndexOf(switId);
                                LoadSelectedObj(Vector3.zero, false);
                                break;
                            }
                            else if (j == LampIdSwithIds.Count - 1)
                            {
                                LampSwiths item = new LampSwiths();
                                List<string> list = new List<string>();
                                list.Add(switId);
                                item.LampId = id;
                                item.SwithsId = list;
                                LampIdSwithIds.Add(item);
                                modelId = id + "-" + list.IndexOf(switId);
                                LoadSelectedObj(Vector3.zero, false);
                                break;
                            }
                        }
                        if (LampIdSwithIds.Count == 0)//第一次添加时需直接添加
                        {
                            LampSwiths item = new LampSwiths();
                            List<string> list = new List<string>();
                            list.Add(switId);
                            item.LampId = id;
                            item.SwithsId = list;
                            LampIdSwithIds.Add(item);
                            modelId = id + "-" + list.IndexOf(switId);
                            LoadSelectedObj(Vector3.zero, false);
                        }
                        // An empty modelId means the pick was a duplicate, so the config and the
                        // drawing stay unchanged.
                        if (!string.IsNullOrEmpty(modelId))
                        {
                            HydropowerHelper.HydropowerConfig.LampIdSwithsId = LampIdSwithIds;
                            LoadLineBetweenLampAndSwith(Helper.Vec3ToVec2(lampModel.Target.transform.position), swithPos, modelId);
                        }
                    }
                    else
                    {
                        HTTPEvents.ErrorHandle(-1, InfoStr.Select_Lamp_First);
                    }
                }
            }
            else if (hit.transform.GetComponent<LineItem>() && modelIdLineObjsDict.Count > 0 && modelIdLineObjsDict.ContainsKey(hit.collider.name))
            {
                LoadSelectedObj(Vector3.zero, false);
                foreach (LineItem item in modelIdLineObjsDict[hit.collider.name])
                {
                    item.SetColor(!item.IsSelected);
                }
                // Only one line stays highlighted. Clicking another line restores the previous one
                // and records the new key. Clicking the same line again dequeues it without
                // re-enqueuing, which leaves nothing selected.
                if (SelectedObjId.Count>0)
                {
                    string modelId = SelectedObjId.Dequeue();
                    if (modelId != hit.collider.name)
                    {
                        SelectedObjId.Enqueue(hit.collider.name);
                        foreach (LineItem item in modelIdLineObjsDict[modelId])
                        {
                            item.SetColor(!item.IsSelected);
                        }
                    }
                }
                else
                {
                    SelectedObjId.Enqueue(hit.collider.name);
                }
            }
        }
    }

    /// <summary>
    /// Removes the curve and the link for a key of the form lampId-index. An unknown key does
    /// nothing.
    /// </summary>
    public void DeleteLineObj(string id)
    {
        if (modelIdLineObjsDict.ContainsKey(id))
        {
            for (int i = 0; i < modelIdLineObjsDict[id].Count; i++)
            {
                Object.Destroy(modelIdLineObjsDict[id][i].gameObject);
            }
            // For example, deleting "L1-1" when L1's list is [a,b,c] destroys that curve and
            // leaves [a,c]. The loop below then renames "L1-2" to "L1-1", so the keys still match
            // the list positions.
            string[] nameId = id.Split('-');
            modelIdLineObjsDict.Remove(id);
            for (int i = 0; i < LampIdSwithIds.Count; i++)
            {
                if (LampIdSwithIds[i].LampId == nameId[0])
                {
                    int index = int.Parse(nameId[1]);
                    LampIdSwithIds[i].SwithsId.RemoveAt(index);
                    // Later switches moved down one place, so their keys and line names follow.
                    for (int k = index + 1; k <= LampIdSwithIds[i].SwithsId.Count; k++)
                    {
                        string oldKey = nameId[0] + "-" + k;
                        string newKey = nameId[0] + "-" + (k - 1);
                        if (modelIdLineObjsDict.ContainsKey(oldKey))
                        {
                            List<LineItem> items = modelIdLineObjsDict[oldKey];
                            modelIdLineObjsDict.Remove(oldKey);
                            modelIdLineObjsDict.Add(newKey, items);
                            foreach (LineItem item in items)
                            {
                                item.gameObject.name = newKey;
                            }
                        }
                    }
                    break;
                }
            }
            // The updated list is written back to the config, even when no lamp entry matched.
            HydropowerHelper.HydropowerConfig.LampIdSwithsId = LampIdSwithIds;
        }
    }

    /// <summary>
    /// Hands the icon parent and the line parent to ModelWaterAndElectrics for destruction. A
    /// parent that is already null is skipped.
    /// </summary>
    public void ClearSwithsAndLines()
    {
        if (SwithAndLampParent != null)
        {
            ISingleton<ModelWaterAndElectrics>.Instance.DestroyObj(SwithAndLampParent.transform);
        }
        if (LineParent != null)
        {
            ISingleton<ModelWaterAndElectrics>.Instance.DestroyObj(LineParent.transform);
        }
    }

    /// <summary>
    /// Linear search by Id. When nothing matches, it returns a new empty HydropowerAsset instead of
    /// null, so callers test its fields rather than the reference.
    /// </summary>
    public HydropowerAsset GetLampModelByLampID(string lampId)
    {
        for (int i = 0; i < LampModels.Count; i++)
        {
            if (LampModels[i].Id == lampId)
            {
                return LampModels[i];
            }
        }
        return new HydropowerAsset();
    }

    /// <summary>
    /// Same search over switch panels, with the same fresh-asset result when nothing matches.
    /// </summary>
    public HydropowerAsset GetSwithModelBySwithId(string swithId)
    {
        for (int i = 0; i < SwithModels.Count; i++)
        {
            if (SwithModels[i].Id == swithId)
            {
                return SwithModels[i];
            }
        }
        return new HydropowerAsset();
    }

    /// <summary>
    /// Draws the plan curve as dashes. Segments join points 1-2, 3-4 and so on, and the gaps
    /// between pairs give the dotted look. With 17 curve points, i runs 1,3,…,15 and yields 8
    /// dashes. With an even count, the last odd index has no partner, so the loop breaks there.
    /// </summary>
    private void LoadLineBetweenLampAndSwith(Vector2 lamp, Vector2 swith, string id)
    {
        List<LineItem> lineItems = new List<LineItem>();
        List<Vector3> vec3 = GetBezierCurveVectors(Helper.Vec2ToVec3(lamp, heightForLine), Helper.Vec2ToVec3(swith, heightForLine));
        for (int i = 1; i < vec3.Count; i += 2)
        {
            if (i == vec3.Count - 1)break;
            GameObject obj = new GameObject(id);
            obj.AddComponent<SpriteRenderer>().sprite = Dottedline;
            obj.AddComponent<LineItem>().SetPos(vec3[i], vec3[i + 1],false);
            obj.AddComponent<BoxCollider>();
            obj.transform.SetParent(LineParent.transform);
            lineItems.Add(obj.AddComponent<LineItem>());
        }
        // Each key may be added only once; Dictionary.Add throws if the key is already present.
        modelIdLineObjsDict.Add(id, lineItems);
    }

    /// <summary>
    /// Tells whether an id belongs to the lamp list or the switch list. For any other type the list
    /// stays empty, so the result is false.
    /// </summary>
    public bool IsLampOrSwith(string id, HydropowerAssetType type)
    {
        List<HydropowerAsset> list = new List<HydropowerAsset>(); ;
        if (type == HydropowerAssetType.SwitchPanel)
        {
            list = SwithModels;
        }
        else if (type == HydropowerAssetType.Lamp)
        {
            list = LampModels;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Id == id)return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a three-point wire route: the switch position given by ModelWaterAndElectrics, then
    /// straight up to the ceiling above it, then across the ceiling to the point above the lamp.
    /// ModelWaterAndElectrics draws that route.
    /// </summary>
    public void GetVectorsForLampAndSwithAndLoad(HydropowerAsset lamp, HydropowerAsset swith)
    {
        List<Vector3> vec3 = new List<Vector3>();
        vec3.Add(ISingleton<ModelWaterAndElectrics>.Instance.GetSwithPos(swith));
        vec3.Add(Helper.Vec2ToVec3(Helper.Vec3ToVec2(vec3[vec3.Count - 1]), ceiling));
        Vector2 lampPos = Helper.Vec3ToVec2(lamp.Target.transform.position);
        vec3.Add(Helper.Vec2ToVec3(lampPos, ceiling));
        ISingleton<ModelWaterAndElectrics>.Instance.LoadLineForLampAndSwith(vec3, lamp);
    }

    /// <summary>
    /// Rebuilds the 3D wiring from the stored links. It runs Init first so the lamp and switch
    /// lists are filled, then removes the plan-view icons and lines before drawing.
    /// </summary>
    public void LoadLampAndSwithConnection()
    {
        Init();
        if (LampIdSwithIds == null)
        {
            LampIdSwithIds = HydropowerHelper.HydropowerConfig.LampIdSwithsId;
        }
        if (LampIdSwithIds.Count > 0)
        {
            ClearSwithsAndLines();
            for (int i = 0; i < LampIdSwithIds.Count; i++)
            {
                for (int j = 0; j < LampIdSwithIds[i].SwithsId.Count; j++)
                {
                    HydropowerAsset lamp = GetLampModelByLampID(LampIdSwithIds[i].LampId);
                    HydropowerAsset swith = GetSwithModelBySwithId(LampIdSwithIds[i].SwithsId[j]);
                    // Missing lamps and switches come back with a null Id, so this check skips
                    // links to assets that are no longer in the plan.
                    if (lamp.Id != null && swith.Id != null)
                    {
                        GetVectorsForLampAndSwithAndLoad(lamp, swith);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the Bezier parameter step from the endpoint distance, so longer links get more points.
    /// For example, a distance of 2.5 gives 0.06, which is about 17 samples, and 12 or more gives
    /// 0.01, about 100 samples.
    /// </summary>
    private float GetIntervalTime(Vector3 onePoint, Vector3 twoPoint)
    {
        float f = Vector3.Distance(onePoint, twoPoint);
        if (f < 1)
        {
            return 0.12f;
        }
        else if (f < 2)
        {
            return 0.105f;
        }
        else if (f < 3)
        {
            return 0.06f;
        }
        else if (f < 4)
        {
            return 0.05f;
        }
        else if (f < 5)
        {
            return 0.04f;
        }
        else if (f < 8)
        {
            return 0.03f;
        }
        else if (f < 10)
        {
            return 0.02f;
        }
        return 0.01f;
    }

    /// <summary>
    /// Samples a quadratic Bezier whose control point lies off to the side of the midpoint. For
    /// endpoints (0,0) and (4,0), vec1 is (-4,0), and the perpendicular (0,-4) is normalized and
    /// scaled by 2 to give control point (2,-2). The control point is lifted to heightForLine.
    /// </summary>
    public List<Vector3> GetBezierCurveVectors(Vector3 onePoint, Vector3 twoPoint)
    {
        List<Vector3> vec3 = new List<Vector3>();
        Vector3 midPoint = (onePoint + twoPoint) * 0.5f;
        Vector2 vec1 = Helper.Vec3ToVec2(onePoint) - Helper.Vec3ToVec2(twoPoint);
        Vector2 vec2 = new Vector2(-vec1.y, vec1.x);
        float distance = Vector2.Distance(onePoint, twoPoint) * 0.5f;
        vec2 = vec2.normalized * distance + Helper.Vec3ToVec2(midPoint);
        midPoint = Helper.Vec2ToVec3(vec2, heightForLine);
        float interval = GetIntervalTime(onePoint, twoPoint);
        // Sampling stops before t reaches 1, so the final point is at most one step short of
        // twoPoint.
        for (float i = 0; i < 1; i += interval)
        {
            vec3.Add(GetBezierCurvePoint(i, onePoint, twoPoint, midPoint));
        }
        return vec3;
    }

    /// <summary>
    /// Standard quadratic Bezier (1-t)²A + 2t(1-t)M + t²B. At t=0.5 the weights are 0.25, 0.5 and
    /// 0.25.
    /// </summary>
    private Vector3 GetBezierCurvePoint(float time, Vector3 onePoint, Vector3 twoPoint, Vector3 midPoint)
    {
        Vector3 bezierVec = Vector3.zero;
        float x = (1 - time) * (1 - time);
        float y = time * (1 - time);
        float z = time * time;
        bezierVec = onePoint * x + 2 * y * midPoint + z * twoPoint;
        return bezierVec;
    }
}

/// <summary>
/// One dashed segment of a plan curve, with a selected state that switches its sprite colour.
/// </summary>
public class LineItem:MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Looks up the SpriteRenderer once and caches it, because SetColor is called on every toggle.
    /// </summary>
    public SpriteRenderer SpriteRenderer
    {
        get
        {
            if (spriteRenderer==null)
            {
                spriteRenderer = transform.GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
    }
    public bool IsSelected
    {
        get;set;
    }
    /// <summary>
    /// Centres the object between the points and stretches its x scale to their distance.
    /// Vector3.Angle is unsigned, 0 to 180, so the angle to forward picks the rotation sign about
    /// Y.
    /// </summary>
    public void SetPos(Vector3 onePoint, Vector3 twoPoint)
    {
        IsSelected = false;
        transform.position = (onePoint + twoPoint) * 0.5f;
        transform.localScale = new Vector3(Vector3.Distance(onePoint, twoPoint), 1f, 1f);
        float angle1 = Vector3.Angle(onePoint - twoPoint, Vector3.right);
        float angle2 = Vector3.Angle(onePoint - twoPoint, Vector3.forward);
        if (angle2 <= 90)
        {
            transform.Rotate(new Vector3(0, -angle1, 0));
        }
        else
        {
            transform.Rotate(new Vector3(0, angle1, 0));
        }
    }
    /// <summary>
    /// Variant for plan dashes. It tilts the sprite 90 degrees to lie flat and uses a fixed 1.8 by
    /// 1.5 size instead of stretching to the gap, and the same unsigned-angle test picks the sign
    /// of the Y rotation.
    /// </summary>
    public void SetPos(Vector3 onePoint, Vector3 twoPoint,bool selected)
    {
        IsSelected = false;
        SetColor(selected);
        transform.position = (onePoint + twoPoint) * 0.5f;
        transform.localScale = new Vector3(1.8f, 1.5f, 1f);
        float angle1 = Vector3.Angle(onePoint - twoPoint, Vector3.right);
        float angle2 = Vector3.Angle(onePoint - twoPoint, Vector3.forward);
        if (angle2 <= 90)
        {
            transform.Rotate(new Vector3(90, -angle1, 0));
        }
        else
        {
            transform.Rotate(new Vector3(90, angle1, 0));
        }
    }

    /// <summary>
    /// Stores the state and applies one colour for selected and another for unselected. Callers
    /// toggle by passing !IsSelected.
    /// </summary>
    public void SetColor(bool selected)
    {
        IsSelected = selected;
        if (IsSelected)
        {
            SpriteRenderer.color = new Color(30f / 255f, 135f / 255f, 210 / 255f);
        }
        else
        {
            SpriteRenderer.color = new Color(1f, 128f / 255f, 20f / 255f);
        }
    }
}

/// <summary>
/// Data holder that pairs a model id and two indices with a WireItem. The empty constructor leaves
/// every field at its default.
/// </summary>
public class ModelVectorsChangedIndex
{
    public ModelVectorsChangedIndex()
    {
    }

    public ModelVectorsChangedIndex(string id, int first, int two,WireItem item)
    {
        ModelId = id;
        FirstIndex = first;
        TwoIndex = two;
        WireItem = item;
    }

    public WireItem WireItem
    {
        get;set;
    }
    public string ModelId
    {
        get;set;
    }
    public int FirstIndex
    {
        get;set;
    }
    public int TwoIndex
    {
        get;set;
    }
}
/// <summary>
/// Wall ids for a from-to step, with an optional next room id. The two-argument constructor leaves
/// nextRoomId null.
/// </summary>
public class FromToWallId
{
    public string fromWallId, toWallId,nextRoomId;

    public FromToWallId(string from, string to)
    {
        fromWallId = from;
        toWallId = to;
    }
    public FromToWallId()
    {
    }

    public FromToWallId(string from, string to,string nextRoomID)
    {
        fromWallId = from;
        toWallId = to;
        nextRoomId = nextRoomID;
    }
}
public class FromToRooms
{
    public FromToRooms()
    {
    }
    /// <summary>
    /// When no hole is given, doorHole stays null and DoorHoleSizeY stays 0, but DoorHoleSizeZ is
    /// always set from sizeZ.
    /// </summary>
    public FromToRooms(string fromId, string toId,int index,Vector3 fromPos,Vector3 toPos , string toWallId,float sizeZ=0,HydropowerDoorHole hole=null)
    {
        FromRoomId = fromId;
        ToRoomId = toId;
        FromWallIndex = index;
        FromRoomPos = fromPos;
        ToRoomPos = toPos;
        ToWallId = toWallId;
        if (hole!=null)
        {
            DoorHoleSizeY = hole.Height;
            doorHole = hole;
        }
        DoorHoleSizeZ = sizeZ;
    }
    public string FromRoomId
    {
        get;set;
    }
    public string ToRoomId
    {
        get;set;
    }
    public int FromWallIndex
    {
        get;set;
    }
    public Vector3 FromRoomPos
    {
        get;
        set;
    }
    public Vector3 ToRoomPos
    {
        get;
        set;
    }
    public string ToWallId
    {
        get;
        set;
    }
    public float DoorHoleSizeY
    {
        get;set;
    }
    public float DoorHoleSizeZ
    {
        get;set;
    }
    public HydropowerDoorHole doorHole
    {
        get;set;
    }
}
/// <summary>
/// Keeps a room's left and right asset lists and returns them filtered by IsStrong. The constructor
/// stores the given list references, not copies.
/// </summary>
public class RoomIdLeftRightModel
{
    public string roomID;
    private List<HydropowerAsset> leftModels, rightModels;
    public bool IsStrong;
    public RoomIdLeftRightModel(string id, List<HydropowerAsset> leftModels, List<HydropowerAsset> rightModels, bool isStrong = true)
    {
        roomID = id;
        this.leftModels = leftModels;
        this.rightModels = rightModels;
        IsStrong = isStrong;
    }

    /// <summary>
    /// Builds a new list on each call. With IsStrong true it holds every asset except weak electric
    /// sockets, and with false only weak electric sockets. Changing the result does not touch the
    /// stored list.
    /// </summary>
    public List<HydropowerAsset> LeftModels
    {
        get {
            List<HydropowerAsset> leftModels = new List<HydropowerAsset>();
            if (this.leftModels.Count > 0)
            {
                for (int i = 0; i < this.leftModels.Count; i++)
                {
                    
                    if (this.leftModels[i].Type == HydropowerAssetType.WeakElectricSocket && !IsStrong)
                    {
                        leftModels.Add(this.leftModels[i]);
                    }
                    else
                    if (this.leftModels[i].Type != HydropowerAssetType.WeakElectricSocket&& IsStrong)
                    {
                        leftModels.Add(this.leftModels[i]);
                    }
                }
            }
            return leftModels;
        }
    }

    /// <summary>
    /// Same filter as LeftModels, applied to the right-hand list.
    /// </summary>
    public List<HydropowerAsset> RightModels
    {
        get {
            List<HydropowerAsset> rightModels = new List<HydropowerAsset>();
            if (this.rightModels.Count > 0)
            {
                for (int i = 0; i < this.rightModels.Count; i++)
                {
                    if (this.rightModels[i].Type == HydropowerAssetType.WeakElectricSocket && !IsStrong)
                    {
                        rightModels.Add(this.rightModels[i]);
                    }else
                    if (this.rightModels[i].Type != HydropowerAssetType.WeakElectricSocket&&IsStrong)
                    {
                        rightModels.Add(this.rightModels[i]);
                    }
                }
            }
            return rightModels;
        }
    }
}
