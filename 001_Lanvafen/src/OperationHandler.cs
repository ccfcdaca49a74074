/*
 * Keeps a per-plan edit history of house structure objects and reduces it to a list of net
 * changes. AddHandleDic appends each Param (model, structure kind, operation) under the current
 * plan id and then the object id. HandleParam turns each object's history into at most one net
 * entry in HandleList, sorts the list by structure kind, and marks the plan modified when anything
 * remains. Both methods index HandleDic by the current plan id directly, so that plan's entry must
 * exist first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class OperationHandler : Singleton<OperationHandler>
{
    /// <summary>
    /// Outer key is the plan id, inner key the object id. Each list holds that object's operations
    /// in call order.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<Param>>> HandleDic = new Dictionary<string, Dictionary<string, List<Param>>>();

    /// <summary>
    /// Rebuilt from scratch on every HandleParam call.
    /// </summary>
    public List<Param> HandleList = new List<Param>();
    public void AddHandleDic(string id, Param parma)
    {
        if (!HandleDic[HousePlanHelper.PlanInfo.Id].ContainsKey(id))
        {
            HandleDic[HousePlanHelper.PlanInfo.Id][id] = new List<Param>();
        }
        HandleDic[HousePlanHelper.PlanInfo.Id][id].Add(parma);
    }

    public void HandleParam()
    {
        HandleList.Clear();
        foreach (var item in HandleDic[HousePlanHelper.PlanInfo.Id])
        {
            // The last entry is the object's latest state. Param is a struct, so changing newparam
            // below changes only this copy, not the stored history.
            Param newparam = item.Value[item.Value.Count - 1];
            if (newparam.operation == OperationHandler.Operation.Modify)
            {
                // A Modify on an object that was created in this history counts as a Create. When
                // no Create exists, Find returns a default Param whose model is null, so the
                // operation stays Modify.
                if (item.Value.Find(p => p.operation == OperationHandler.Operation.Create).model != null)
                {
                    newparam.operation = OperationHandler.Operation.Create;
                }
            }
            if (newparam.operation == OperationHandler.Operation.Delete)
            {
                // An object that was created and then deleted within the history cancels out and
                // is left out entirely.
                if (item.Value[0].operation == OperationHandler.Operation.Create)
                {
                    continue;
                }
            }
            switch (newparam.houseStruce)
            {
                case OperationHandler.HouseStruct.Doorway:
                    if (newparam.model != null)
                    {
                        // A doorway with no wall id is skipped.
                        if (string.IsNullOrEmpty((newparam.model as Lanvafen.MelvoVio.Models.Doorway).WallId))
                        {
                            break;
                        }
                        if (item.Value[0].operation == OperationHandler.Operation.Create)
                        {
                            // A created doorway is kept only while its object still exists under
                            // the doorway parent. It is also skipped when a room already in the
                            // list owns its wall, and the outcome depends on whether that room was
                            // reached earlier in the dictionary's order.
                            if (DataController.Instance.DoorwayParent.Find((newparam.model as Lanvafen.MelvoVio.Models.Doorway).Id))
                            {
                                bool repeat = true;
                                for (int m = 0, L = HandleList.Count; m < L; m++)
                                {
                                    if (HandleList[m].houseStruce == OperationHandler.HouseStruct.Room)
                                    {
                                        if ((HandleList[m].model as Lanvafen.MelvoVio.Models.Room).Walls.Find(w => w.Id == (newparam.model as Lanvafen.MelvoVio.Models.Doorway).WallId) != null)
                                        {
                                            repeat = false;
                                            break;
                                        }
                                    }
                                }
                                if (repeat)
                                {
                                    HandleList.Add(newparam);
                                }
                            }
                        }
                        else
                        {
                            HandleList.Add(newparam);
                        }
                    }
                    break;
                case OperationHandler.HouseStruct.Room:
                    if (newparam.model != null)
                    {
                        if (newparam.operation == OperationHandler.Operation.Delete)
                        {
                            // Deleting a room drops queued doorways whose wall id matches one of
                            // its walls or wall surfaces. The n-- and m-- keep the index and the
                            // bound correct after RemoveAt.
                            for (int n = 0, m = HandleList.Count; n < m; n++)
                            {
                                if (HandleList[n].houseStruce == OperationHandler.HouseStruct.Doorway)
                                {
                                    if ((newparam.model as Lanvafen.MelvoVio.Models.Room).Walls.Find(w => w.Id == (HandleList[n].model as Lanvafen.MelvoVio.Models.Doorway).WallId) != null || (newparam.model as Lanvafen.MelvoVio.Models.Room).WallSurfaces.Find(w => w.Id == (HandleList[n].model as Lanvafen.MelvoVio.Models.Doorway).WallId) != null)
                                    {
                                        HandleList.RemoveAt(n);
                                        n--;
                                        m--;
                                    }
                                }
                            }
                        }
                        HandleList.Add(newparam);
                    }

                    break;
                case OperationHandler.HouseStruct.Wall:
                    if (newparam.model != null)
                    {
                        HandleList.Add(newparam);
                    }

                    break;
                case OperationHandler.HouseStruct.Structural:
                    if (newparam.model != null)
                    {
                        HandleList.Add(newparam);
                    }
                    break;
                default:
                    break;
            }
        }
        // Sorts by enum value, giving the order Room, Wall, Doorway, Structural. OrderBy is
        // stable, so entries of one kind keep their relative order.
        HandleList = HandleList.OrderBy(d => d.houseStruce).ToList();
        if (HandleList.Count > 0)
        {
            HousePlanHelper.PlanInfo.Modified = true;
        }
    }
    /// <summary>
    /// Values only tag entries; the reduction rules in HandleParam depend on Create, Modify and
    /// Delete.
    /// </summary>
    public enum Operation
    {
        None,
        Create,
        Modify,
        Delete,
    }
    /// <summary>
    /// The declaration order here sets the order in which HandleParam sorts the list.
    /// </summary>
    public enum HouseStruct
    {
        None,
        Room,//房间
        Wall,//墙
        Doorway,//门窗
        Structural,//构件
    }
    /// <summary>
    /// A value type, so every copy taken from the lists is independent of the stored entry.
    /// </summary>
    public struct Param
    {
        public object model;
        public HouseStruct houseStruce;
        public Operation operation;

        public Param(object model, HouseStruct houseStruce, Operation operation)
        {
            this.model = model;
            this.houseStruce = houseStruce;
            this.operation = operation;
        }
    }
}
