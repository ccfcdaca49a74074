/*
 * Builds and runs the icon list for an asset's interactive parts and links selected lighting icons
 * to the lighting info window. PassValue receives a house id, an asset instance id and the asset
 * GameObject. It fills the grid with one DynamicItem per configured InteractionElement; where no
 * configuration exists, it creates one element per Light found under the object. Clicking an icon
 * updates the shared selection in DynamicShowModel, with LeftControl used for multi-select. When
 * every selected icon is the same kind of light, the LightingInfoView opens for those lights, and
 * that controller's callbacks rename or clear the selection.
 */
using Lanvafen.HouseBox.Models;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
public class DynamicShowController : UIController
{
    string id;

    public DynamicShowController() : base(UIType.DynamicShowView, UILayer.Back, UIDepth.Forward) { }

    public override void PassValue(object[] args)
    {
        // With no arguments, nothing is built; otherwise indexes 0, 1 and 2 are all read, so
        // shorter arrays throw.
        if (args.Length == 0)
        {
            return;
        }
        id = args[0] as string;
        // Loads the stored light states for this house id into the shared model before any icon is
        // built.
        Singleton<DynamicShowModel>.Instance.lightList = HousePlanHelper.FindLightings(id);//查找此户型如有自定义灯光数据则采用之
        string InstanceId = args[1] as string;
        StyleConfig styleConfig = AssetHelper.GetAssetStyleConfig(InstanceId);
        GameObject gameObj = args[2] as GameObject;
        // A config that exists but lists no elements still reaches CreateIconItem, which then
        // falls back to the object's lights.
        if (styleConfig != null)
        {
            List<InteractionElement> elementList = styleConfig.InteractionElements;
            CreateIconItem(elementList, gameObj);
        }
        else//没有配置类型的资产采用自动生成灯光图标
        {
            // Finds lights on the object and on all its descendants, and builds one element per
            // light from its local transform and light settings.
            Light[] lights = gameObj.GetComponentsInChildren<Light>();
            foreach (Light light in lights)
            {
                DynamicItem item = UnityEngine.Object.Instantiate((view as DynamicShowView).item, (view as DynamicShowView).grid);

                InteractionElement element = new InteractionElement();
                element.Type = ElementType.Lighting.ToString();
                element.Name = light.type.ToString();
                element.Position = light.transform.localPosition;
                element.Scale = light.transform.localScale;
                element.Rotion = light.transform.localEulerAngles;
                element.Node = UtilityTool.GetNodePath(gameObj.gameObject, light.gameObject);
                element.Light = new LightElement();
                element.Light.Range = light.range;
                element.Light.Intensity = light.intensity;
                element.Light.Color = light.color;
                // Every light with a cookie first stores cookie.ToString(); the next branch
                // replaces that with cookie.name for non-point lights, so only point lights keep
                // the ToString form.
                if (light.cookie != null)
                {
                    element.Light.Cookie = light.cookie.ToString();
                }
                if (!light.type.Equals(LightType.Point) && light.cookie != null)
                {
                    element.Light.Cookie = light.cookie.name;
                }
                if (light.type.Equals(LightType.Spot))
                {
                    element.Light.Angle = light.spotAngle;
                }

                item.FillItem(element, gameObj, IconClickHandler);
            }
        }
    }

    protected override void SetView()
    {
        // The base setup runs first; then this controller subscribes to the LightingInfoView
        // controller's callbacks.
        base.SetView();
        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).closeAction = () =>
        {
            CloseHandler();
        };

        (Singleton<UIManager>.Instance.GetController(UIType.LightingInfoView) as LightingInfoController).lightNameAction =
            (name) =>
            {
                foreach (var item in Singleton<DynamicShowModel>.Instance.curSelectItemList)
                {
                    // A name entered in the info window is applied to the lighting of every
                    // selected icon.
                    item.lighting.Name = name;
                }
            };
    }

    //关闭动态展示按钮绑定事件
    private void CloseHandler()
    {
        if (view == null)
        {
            return;
        }
        // Empties the shared selection and clears the highlight on every icon in the grid, so
        // model and visuals agree after the info window closes.
        Singleton<DynamicShowModel>.Instance.curSelectItemList.Clear();
        foreach (Transform child in (view as DynamicShowView).grid)
        {
            DynamicItem item = child.GetComponent<DynamicItem>();
            item.CloseSelect();
        }
    }

    /// <summary>
    /// 创建资产下面的交互图标
    /// </summary>
    /// <param name="InteractionElements"></param>
    private void CreateIconItem(List<InteractionElement> InteractionElements, GameObject obj)
    {
        // A null or empty list takes the fallback branch, which auto-generates one icon per Light
        // under obj.
        if (InteractionElements != null && InteractionElements.Count != 0)
        {
            foreach (InteractionElement element in InteractionElements)
            {
                DynamicItem item = UnityEngine.Object.Instantiate((view as DynamicShowView).item, (view as DynamicShowView).grid);
                item.FillItem(element, obj, IconClickHandler);
            }
        }
        else//没有配置灯光类型的资产则自动添加图标
        {
            Light[] lights = obj.GetComponentsInChildren<Light>();
            foreach (Light light in lights)
            {
                DynamicItem item = UnityEngine.Object.Instantiate((view as DynamicShowView).item, (view as DynamicShowView).grid);

                InteractionElement element = new InteractionElement();
                element.Type = ElementType.Lighting.ToString();
                element.Name = light.type.ToString();
                element.Position = light.transform.localPosition;
                element.Scale = light.transform.localScale;
                element.Rotion = light.transform.localEulerAngles;
                element.Node = UtilityTool.GetNodePath(obj.gameObject, light.gameObject);
                element.Light = new LightElement();
                element.Light.Range = light.range;
                element.Light.Intensity = light.intensity;
                element.Light.Color = light.color;
                if (light.cookie != null)
                {
                    element.Light.Cookie = light.cookie.ToString();
                }
                if (!light.type.Equals(LightType.Point) && light.cookie != null)
                {
                    element.Light.Cookie = light.cookie.name;
                }
                if (light.type.Equals(LightType.Spot))
                {
                    element.Light.Angle = light.spotAngle;
                }

                item.FillItem(element, obj, IconClickHandler);
            }
        }
        // Counts every child of the grid, including icons already there, so ctrlText shows from
        // two icons upward and is hidden for zero or one.
        if ((view as DynamicShowView).grid.childCount > 1)
        {
            (view as DynamicShowView).ctrlText.gameObject.SetActive(true);
        }
        else
        {
            (view as DynamicShowView).ctrlText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 动态资产图标点击回调
    /// </summary>
    /// <param name="dynamicItem"></param>
    /// <param name="Obj"></param>
    /// <param name="index"></param>
    private void IconClickHandler(DynamicItem dynamicItem, GameObject Obj, int index)
    {
        // The selection is updated first; everything below reads the result from the shared model.
        ItemSelectControl(dynamicItem);
        List<DynamicItem> itemList = Singleton<DynamicShowModel>.Instance.curSelectItemList;
        if (itemList.Count == 0)
        {
            Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView);
            return;
        }
        // The first selected item is the reference: every other item must have the same element
        // type and, for lighting, the same light type.
        DynamicItem item = itemList[0];
        bool isSingleType = true;
        foreach (DynamicItem item1 in itemList)
        {
            if (item1.GetElementType != item.GetElementType)
            {
                isSingleType = false;
                break;
            }
            if (item.GetElementType == ElementType.Lighting.ToString() &&
                item.GetLightType != item1.GetLightType)
            {
                isSingleType = false;
                break;
            }
        }
        // Example: two spot lights open the info window; a spot light plus a point light, or a
        // single non-lighting element, hides it.
        if (isSingleType)
        {
            if (item.element.Type == ElementType.Lighting.ToString())
            {
                ShowLightingInfoView();
            }
            else
            {
                Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView);
            }
        }
        else
        {
            Singleton<UIManager>.Instance.HideUI(UIType.LightingInfoView);
        }
    }

    /// <summary>
    /// 展示修改灯光信息弹窗
    /// </summary>
    private void ShowLightingInfoView()
    {
        List<Lighting> lightList = new List<Lighting>();

        foreach (DynamicItem item in Singleton<DynamicShowModel>.Instance.curSelectItemList)
        {
            // Gathers the lighting object of each selected item, in selection order, and passes
            // the list together with the house id to the info window.
            lightList.Add(item.lighting);
        }
        Singleton<UIManager>.Instance.ShowUI(UIType.LightingInfoView, null, lightList, id);
    }

    /// <summary>
    /// 选择是否支持多选
    /// </summary>
    private void ItemSelectControl(DynamicItem dynamicItem)
    {
        List<DynamicItem> itemList = Singleton<DynamicShowModel>.Instance.curSelectItemList;
        // Without LeftControl, a click keeps only the clicked icon selected, or, if it was already
        // the only one selected, clears the selection. Example: with A and B selected, clicking B
        // leaves only B, and clicking B again leaves none.
        if (!Input.GetKey(KeyCode.LeftControl))
        {
            // All highlights are cleared first, and the branches below reselect whatever should
            // stay selected.
            foreach (Transform child in (view as DynamicShowView).grid)
            {
                DynamicItem item = child.GetComponent<DynamicItem>();
                item.CloseSelect();
            }
            if (!itemList.Contains(dynamicItem))
            {
                dynamicItem.SelectItem();
                itemList.Clear();
                itemList.Add(dynamicItem);
            }
            else
            {
                if (itemList.Count > 1)
                {
                    dynamicItem.SelectItem();
                    itemList.Clear();
                    itemList.Add(dynamicItem);
                }
                else
                {
                    dynamicItem.CloseSelect();
                    itemList.Clear();
                }
            }
        }
        else
        {
            // With LeftControl held, a click toggles only the clicked icon's membership and leaves
            // the others as they are.
            if (itemList.Contains(dynamicItem))
            {
                itemList.Remove(dynamicItem);
                dynamicItem.CloseSelect();
            }
            else
            {
                itemList.Add(dynamicItem);
                dynamicItem.SelectItem();
            }
        }
    }

    public DynamicShowView GetView()
    {
        // Returns the DynamicShowView component found on the view's own GameObject.
        return (view as DynamicShowView).gameObject.GetComponent<DynamicShowView>();
    }
}

// 动态显示组件类
public class DynamicShowView : ViewPresenter
{
    public Transform grid;
    public DynamicItem item;
    public Text ctrlText;


    public static Action CloseAction;

    public event ObjectBehaviour<List<Lighting>> OnLightingBehaviour;

    // 窗体初始化函数
    protected override void WhenAwake()
    {
        base.WhenAwake();
        // Looks up children by fixed paths, so renaming or moving these objects in the prefab
        // breaks the lookups.
        grid = transform.Find("ScrollView/Viewport/Grid");
        // This template is cloned for every icon, and each clone becomes a child of grid.
        item = transform.Find("Template/item").GetComponent<DynamicItem>();
        ctrlText = transform.Find("CtrlText").GetComponent<Text>();
    }

    public override void Hide(Action callback = null)
    {
        base.Hide(callback);
    }
}
