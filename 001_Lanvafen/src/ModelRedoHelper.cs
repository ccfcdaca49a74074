/*
 * Keeps a separate undo/redo history for each model style, keyed by
 * ModelEditModel.Instance.idStyle. SetStartConfigInfo or AddStyleConfigToDict must first store a
 * baseline copy of a style's materials, because the first AddStep for that style seeds its history
 * with that baseline and then the current state. Every step holds a copied material list, so later
 * edits to the live configs do not change recorded steps. Both step callbacks apply a stored list
 * to the live materials by name. ClearInfo resets all the shared static state between editing
 * sessions.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 撤销回复帮助类
/// </summary>
public static class ModelRedoHelper
{
    /// <summary>
    /// One UndoRedo per style id, created lazily by AddStep.
    /// </summary>
    public static Dictionary<string, UndoRedo> redoDict = new Dictionary<string, UndoRedo>();
    public static RedoState redoState = RedoState.None;
    //记录每一步的数据
    public static Dictionary<string, string> styleInfoDict = new Dictionary<string, string>();


    /// <summary>
    /// Baseline material copies per style id, read by AddStep when a style's history is first
    /// created.
    /// </summary>
    public static Dictionary<string, List<MaterialConfig>> oldListConfigDcit = new Dictionary<string, List<MaterialConfig>>();


    /// <summary>
    /// 清空记录步数
    /// </summary>
    public static void ClearInfo()
    {
        // New dictionary instances are assigned instead of clearing the old ones, so anything
        // still holding the old dictionaries keeps their contents.
        redoDict = new Dictionary<string, UndoRedo>();
        redoState = RedoState.None;
        //记录每一步的数据
        styleInfoDict = new Dictionary<string, string>();
        oldListConfigDcit = new Dictionary<string, List<MaterialConfig>>();
    }


    /// <summary>
    /// 设置初始的模型信息
    /// </summary>
    /// <param name="styleConfigs"></param>
    public static void SetStartConfigInfo(Dictionary<string, AssetConfig> styleConfigs)
    {


        Dictionary<string, List<MaterialConfig>> dicMatConfig = new Dictionary<string, List<MaterialConfig>>();
        foreach (var item in styleConfigs)
        {
            // Each value must really be a StyleConfig; otherwise the as-cast gives null and
            // reading Materials throws.
            dicMatConfig.Add(item.Key, (item.Value as StyleConfig).Materials);
        }



        foreach (var item in dicMatConfig)
        {

            // Dictionary.Add throws on a key that is already present, so this must not run twice
            // for the same style without ClearInfo in between.
            oldListConfigDcit.Add(item.Key, CopyMaterialConfig(item.Value));

        }



    }




    /// <summary>
    /// 添加模型信息到字典中去
    /// </summary>
    /// <param name="key"></param>
    /// <param name="configs"></param>
    public static void AddStyleConfigToDict(string key, List<MaterialConfig> configs)
    {
        var tempList = CopyMaterialConfig(configs);
        // Throws if a baseline for this key already exists.
        oldListConfigDcit.Add(key, tempList);
    }





    /// <summary>
    /// 复制材质配置列表
    /// </summary>
    /// <param name="listConfig"></param>
    /// <returns></returns>
    public static List<MaterialConfig> CopyMaterialConfig(List<MaterialConfig> listConfig)
    {
        List<MaterialConfig> newListConfigs = new List<MaterialConfig>();
        // Copies each config field by field into a new MaterialConfig, so the snapshot is a
        // separate object from the live config.
        for (int j1 = 0; j1 < listConfig.Count; j1++)
        {
            MaterialConfig tempConfig = new MaterialConfig();
            tempConfig.BumpScale = listConfig[j1].BumpScale;
            tempConfig.Parallax = listConfig[j1].Parallax;
            tempConfig.GlossMapScale = listConfig[j1].GlossMapScale;
            tempConfig.Alpha = listConfig[j1].Alpha;
            tempConfig.ShaderName = listConfig[j1].ShaderName;
            tempConfig.Name = listConfig[j1].Name;
            tempConfig.BaseColor = listConfig[j1].BaseColor;
            tempConfig.Metallic = listConfig[j1].Metallic;
            tempConfig.MainTilling = listConfig[j1].MainTilling;
            tempConfig.MainOffset = listConfig[j1].MainOffset;
            tempConfig.DetailTilling = listConfig[j1].DetailTilling;
            tempConfig.Glossiness = listConfig[j1].Glossiness;
            tempConfig.SpecColor = listConfig[j1].SpecColor;
            tempConfig.OcclusionStrength = listConfig[j1].OcclusionStrength;
            tempConfig.EmissionColor = listConfig[j1].EmissionColor;
            tempConfig.DetaiNormalMapScale = listConfig[j1].DetaiNormalMapScale;
            tempConfig.MainTex = listConfig[j1].MainTex;
            tempConfig.MetallicGlossMap = listConfig[j1].MetallicGlossMap;
            tempConfig.SpecGlossMap = listConfig[j1].SpecGlossMap;
            tempConfig.BumpMap = listConfig[j1].BumpMap;
            tempConfig.OcclusionMap = listConfig[j1].OcclusionMap;
            tempConfig.ParallaxMap = listConfig[j1].ParallaxMap;
            tempConfig.EmissionMap = listConfig[j1].EmissionMap;
            tempConfig.DetailAlbedoMap = listConfig[j1].DetailAlbedoMap;
            tempConfig.DetailNormalMap = listConfig[j1].DetailNormalMap;
            tempConfig.DetailOffset = listConfig[j1].DetailOffset;
            // MeshInfo always gets a new list, so a source with null MeshInfo becomes an empty
            // list in the copy, and later changes to the source list do not reach the snapshot.
            tempConfig.MeshInfo = new List<string>();
            if (listConfig[j1].MeshInfo != null)
            {
                for (int j = 0; j < listConfig[j1].MeshInfo.Count; j++)
                {
                    tempConfig.MeshInfo.Add(listConfig[j1].MeshInfo[j]);
                }
            }
            tempConfig.MatBundle = listConfig[j1].MatBundle;
            tempConfig.MatBundleId = listConfig[j1].MatBundleId;
            tempConfig.Mode = listConfig[j1].Mode;
            newListConfigs.Add(tempConfig);
        }


        return newListConfigs;
    }




    /// <summary>
    /// 添加一步
    /// </summary>
    public static void AddStep()
    {

        Debug.Log("我要添加步数。。。。。");
        redoState = RedoState.None;
        // The snapshot is taken from the current style's live materials after the edit, so AddStep
        // belongs after a change has been applied.
        List<MaterialConfig> listOneConfig = CopyMaterialConfig(ModelEditModel.Instance.materialDto.Styles[ModelEditModel.Instance.idStyle].Materials);
        Step<List<MaterialConfig>> oneStep = new Step<List<MaterialConfig>>(listOneConfig, ForwardAction, BackAction);
        if (redoDict.ContainsKey(ModelEditModel.Instance.idStyle))
        {
            redoDict[ModelEditModel.Instance.idStyle].AddStep(oneStep);

        }
        else
        {
            UndoRedo redotemp = new UndoRedo();
            // The first step for a style is its baseline. Example: with no history yet for style
            // "A", the history becomes [baseline A, current A], so one rollback can return to the
            // starting materials. If no baseline was stored for "A", this indexer throws
            // KeyNotFoundException.
            Step<List<MaterialConfig>> startConfig = new Step<List<MaterialConfig>>(oldListConfigDcit[ModelEditModel.Instance.idStyle], ForwardAction, BackAction);
            redotemp.AddStep(startConfig);
            redotemp.AddStep(oneStep);
            redoDict.Add(ModelEditModel.Instance.idStyle, redotemp);
        }
    }

    /// <summary>
    /// 回滚一步
    /// </summary>
    public static void StepRollBack()
    {
        // A style with no recorded steps has no history, so undo does nothing for it.
        if (!redoDict.ContainsKey(ModelEditModel.Instance.idStyle))
        {
            return;
        }
        redoDict[ModelEditModel.Instance.idStyle].StepRollback();
    }

    /// <summary>
    /// 往前回滚一步
    /// </summary>
    public static void StepForward()
    {

        if (!redoDict.ContainsKey(ModelEditModel.Instance.idStyle))
        {
            return;
        }

        redoDict[ModelEditModel.Instance.idStyle].StepForward();
    }


    private static void BackAction(List<MaterialConfig> obj)
    {

        // Only configs whose Name matches a live material in materialList are applied; any others
        // are skipped.
        foreach (var item in obj)
        {
            if (ModelEditModel.Instance.materialList.ContainsKey(item.Name))
            {
                ModelEditHelper.SetMaterialInfo(
                     ModelEditModel.Instance.materialList[item.Name], item, ModelEditModel.Instance.listTex
                     , ModelEditModel.Instance.listNorTex);
            }
        }

    }


    /// <summary>
    /// Has the same body as BackAction: each direction just applies the stored snapshot to the live
    /// materials.
    /// </summary>
    private static void ForwardAction(List<MaterialConfig> obj)
    {
        foreach (var item in obj)
        {
            if (ModelEditModel.Instance.materialList.ContainsKey(item.Name))
            {
                ModelEditHelper.SetMaterialInfo(
                     ModelEditModel.Instance.materialList[item.Name], item, ModelEditModel.Instance.listTex
                     , ModelEditModel.Instance.listNorTex);
            }
        }
    }





}
