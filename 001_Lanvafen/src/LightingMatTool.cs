/*
 * Walks the Renderer components under a model and returns the shared materials whose emission is
 * in use, judged by the _EmissionMap texture and the _EmissionColor value.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightingMatTool
{
    /// <summary>
    /// 获取需要设置全局光照贴图的对象材质
    /// </summary>
    /// <returns></returns>
    public static List<Material> GetLightingMatIndex(GameObject model)
    {
        List<Material> mats1 = new List<Material>();
        List<Material> mats2 = new List<Material>();
        // GetComponentsInChildren without includeInactive skips renderers on inactive objects.
        var rends = model.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++)
        {
            var mats = rends[i].sharedMaterials;
            for (int j = 0; j < mats.Length; j++)
            {
                if (mats[j] == null || !mats[j].HasProperty("_EmissionMap"))
                {
                    continue;
                }
                else
                {                    
                    // A material counts when it has an emission texture assigned or a non-black
                    // emission color. A material shared by several renderers is added once per
                    // slot, so the list can hold repeats.
                    if (mats[j].GetTexture("_EmissionMap")||mats[j].GetColor("_EmissionColor")!= Color.black)
                    {
                        mats1.Add(mats[j]);
                    }
                    
                }
            }
        }
        return mats1;
    }
}
