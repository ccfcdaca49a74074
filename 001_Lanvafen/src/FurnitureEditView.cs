using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View of FurnitureEditController (家具商品编辑界面): the picked item's name and thumbnail, the
/// favourite, detail (buy), panoramic, photo and upload buttons, the group save panels, and the
/// tool panel (goods, texture or lighting) placed under content. Changes made in those panels come
/// back through ObjectBehaviourHandle and are applied to the picked item as commands.
/// </summary>
public class FurnitureEditView : ViewPresenter
{
    public DecorAssetDetail detail;
    /// <summary>
    /// The asset argument array the item was picked with.
    /// </summary>
    public object[] args;

    public Text nameText;
    public RawImage thumbRawImage;
    public Texture2D thumbTexture2D;
    public Sprite sprite1;

    public Button closeBtn;
    public Button collectBtn;
    public Button detailBtn;
    public Button panoramicBtn;
    public GameObject panoramicObj;
    public Button photoBtn;
    public Button uploadBtn;
    public Button saveGroupBtn;
    public GameObject midPanel;
    public GameObject saveGroup;
    public GameObject savePanel;
    /// <summary>
    /// Where the tool panel of the picked item is placed.
    /// </summary>
    public Transform content;

    public GoodsControlView objectPlane;
    public TextureControlView texturePlane;
    public DynamicShowView dynamicShowPlane;

    private UIType curSelectUI = UIType.None;

    /// <summary>
    /// Shows the picked goods' name, and its thumbnail when it is known.
    /// </summary>
    public void FillInfoFurnirture()
    {
        if (detail == null)
        {
            return;
        }
        AssetDetail asset = AssetHelper.GetAssetDetail(detail.AssetStyleId);
        nameText.text = asset != null && asset.Detail != null ? asset.Detail.Name : detail.Target.name;
        if (thumbTexture2D != null)
        {
            thumbRawImage.texture = thumbTexture2D;
        }
    }

    /// <summary>
    /// Moves the loaded panel of type under content so it goes with this view; the panel shown
    /// before is hidden.
    /// </summary>
    public void ShowSelectView(UIType type)
    {
        if (curSelectUI != UIType.None && curSelectUI != type && Singleton<UIManager>.Instance.LoadedUI(curSelectUI))
        {
            Singleton<UIManager>.Instance.HideUI(curSelectUI);
        }
        GameObject panel;
        if (Singleton<UIManager>.Instance.UIViews.TryGetValue(type, out panel) && panel)
        {
            panel.transform.SetParent(content, false);
            panel.transform.SetAsLastSibling();
        }
        curSelectUI = type;
    }

    /// <summary>
    /// Places the lighting panel under content beside the tool panel.
    /// </summary>
    public void SetParentObj()
    {
        GameObject panel;
        if (Singleton<UIManager>.Instance.UIViews.TryGetValue(UIType.DynamicShowView, out panel) && panel)
        {
            panel.transform.SetParent(content, false);
        }
    }

    /// <summary>
    /// Applies a change from a tool panel to the picked item as a command (so it can be undone).
    /// Behaviour flags map onto ObjBehaviour by bit position: Remove (bit 0) is ObjBehaviour 1,
    /// Rotate 2, Face 3 and so on.
    /// </summary>
    public void ObjectBehaviourHandle<T>(Behaviour behaviour, T result)
    {
        if (detail == null || !detail.Target || behaviour == Behaviour.None)
        {
            return;
        }
        BaseItemComponent item = detail.Target.GetComponentInChildren<BaseItemComponent>();
        if (item == null)
        {
            return;
        }
        int bit = 0;
        int flags = (int)behaviour;
        while ((flags >>= 1) != 0)
        {
            bit++;
        }
        item.Behavice2Command((ObjBehaviour)(bit + 1), result);
    }

    /// <summary>
    /// Moves a texture on its surface (TextureControlView's offset).
    /// </summary>
    public void TransBehaviourHandle(Behaviour behaviour, Vector2 result)
    {
        ObjectBehaviourHandle(behaviour, result);
    }

    /// <summary>
    /// Opens the panoramic close-up of the picked goods.
    /// </summary>
    public void SetPanoramicClick()
    {
        ObjectBehaviourHandle(Behaviour.Panoramic, detail.AssetStyleId);
    }

    /// <summary>
    /// Drops the panels and handlers bound for the last picked item (the panel shown stays, for the
    /// next item's to replace).
    /// </summary>
    public void OnDisableClear()
    {
        if (objectPlane)
        {
            objectPlane.OnObjectBehaviour -= ObjectBehaviourHandle;
            objectPlane.OnScaleBehaviour -= ObjectBehaviourHandle;
            objectPlane = null;
        }
        if (texturePlane)
        {
            texturePlane.OnScaleBehaviour -= ObjectBehaviourHandle;
            texturePlane.OnTransBehaviour -= TransBehaviourHandle;
            texturePlane = null;
        }
        if (dynamicShowPlane)
        {
            dynamicShowPlane.OnLightingBehaviour -= ObjectBehaviourHandle;
            dynamicShowPlane = null;
        }
        panoramicBtn.onClick.RemoveListener(SetPanoramicClick);
    }

    /// <summary>
    /// The panels placed under content go with this view: their screens are destroyed through the
    /// UI manager too, so that it keeps none of their dead objects.
    /// </summary>
    protected override void WhenDestroy()
    {
        foreach (UIType type in new[] { UIType.GoodsControlView, UIType.TextureControlView, UIType.DynamicShowView })
        {
            GameObject panel;
            if (Singleton<UIManager>.Instance.UIViews.TryGetValue(type, out panel) && (!panel || panel.transform.IsChildOf(content)))
            {
                Singleton<UIManager>.Instance.DestroyUI(type);
            }
        }
    }
}
