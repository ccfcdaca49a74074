using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Events;
using WELDAREX.Extand;
/// <summary>
/// 基本模型控制类，定义模型基本行为
/// 应包含自有贴膜
/// </summary>
public class BasicItemComponent : BaseItemComponent
{
    public BasicItemComponent()
    {
    }
    void Awake() {
        // Basic models always go on the Goods layer, and each one starts with a fresh, empty DecorateItem.
        transform.gameObject.layer = GlobalValue.layerToGoods;
        decitem = new DecorateItem();
    }
    public override void ItemInit()
    {

        // Slot 4 is left unset; slots 1 to 3 hold the angle, scale and size defaults.
        Obparam[0] = BehaviourTarget.Modeling;
        Obparam[1] = 0f;
        Obparam[2] = Vector3.one;
        Obparam[3] = Vector3.one;
        Obparam[5] = string.Empty;
        Obparam[6] = name;
        Obparam[7] = string.Empty;

    }
    public override void SetParam<T>(ObjBehaviour objbehaviour, T result)
    {
        // Removal only deletes the floor-plan polygon named after this object and sets no
        // curcommand.
        if (objbehaviour == ObjBehaviour.Remove)
        {
            HousePlanHelper.DeletePolygon((name));
        }
    }
}
