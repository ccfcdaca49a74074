/*
 * Swaps parts on a model with parts loaded from an asset bundle. The replacement runs inside the
 * AssetBundleManager load callback, so the model changes only after the assets arrive. Each child
 * of the loaded prefab is copied onto every model transform with a matching name. The new copy
 * replaces that transform's first existing child and is placed on the Goods layer.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 模型的替换部分
/// </summary>
public class ModelPartsTool
{
    /// <summary>
    /// 拼接组合
    /// </summary>
    /// <param name="bundle">bundle</param>
    /// <param name="modelStyle">拼接信息</param>
    public static void ReplacePart(Transform model, string bundle, ModelStyle modelStyle,string goodId)
    {
        AssetBundleManager.LoadAllAsset(bundle, "Goods", (objList) =>
        {
            GameObject tempProps = null;
            var tempMats = new System.Collections.Generic.List<Material>();
            foreach (var mAsset in objList)
            {
                // The match is on the exact type, so the last GameObject in the list becomes the
                // part prefab. The bundle must contain one, because the loop below reads tempProps
                // directly.
                if (mAsset.GetType().Equals(typeof(GameObject)))
                {
                    tempProps = mAsset as GameObject;
                    continue;
                }
                if (mAsset.GetType().Equals(typeof(Material)))
                {
                    tempMats.Add(mAsset as Material);
                    continue;
                }
            }
            for (int i = 0; i < tempProps.transform.childCount; i++)
            {
                // Only the text before the first '(' is kept as the mount name. A prefab child
                // named "Seat(1)" is attached to every model transform named "Seat".
                string objName = tempProps.transform.GetChild(i).name.Split('(')[0];
                var tempTArr = model.GetComponentsInChildren<Transform>();
                foreach (var trans in tempTArr)
                {
                    if (trans.name.Equals(objName))
                    {
                        GameObject tempChild = GameObject.Instantiate(tempProps.transform.GetChild(i).gameObject);
                        // Only the first existing child is removed. Destroy runs at the end of the
                        // frame, so the old part stays in the hierarchy for the rest of this
                        // callback.
                        if (trans.childCount > 0)
                        {                                                       
                            GameObject.Destroy(trans.GetChild(0).gameObject);
                        }
                        tempChild.transform.SetParent(trans);
                        tempChild.transform.localPosition = Vector3.zero;
                        //更新图层
                        AddLayer(tempChild.transform);                        
                    }
                }
            }          
        }, false, false);
    }
    /// <summary>
    /// Puts the given transform and all of its descendants on the Goods layer.
    /// </summary>
    static void AddLayer(Transform trans)
    {
        var arr1 = trans.GetComponentsInChildren<Transform>();
        foreach (Transform tran in arr1)
        {
            var layer = LayerMask.NameToLayer("Goods");
            tran.gameObject.layer = layer;
        }
    }
}
