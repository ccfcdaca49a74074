using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// Design editing page (编辑方案界): name, description and cover of the plan the photo editor works
/// on. PhotoEditorController asks it to fill again after pictures were deleted.
/// </summary>
public class DesignEditorContoller : UIController
{
    public DesignEditorContoller() : base(UIType.DesignEditorView, UILayer.Forward, UIDepth.Forward) { }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as DesignEditorView).back.AddClickListener(Back);
            FillTextAndImage();
            base.SetView();
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as DesignEditorView).back.RemoveClickListener(Back);
        }
        base.DestroyView(callback);
    }

    /// <summary>
    /// Shows the plan's name, description and cover; with no plan or no view nothing changes.
    /// </summary>
    public void FillTextAndImage()
    {
        HousePlanInfo info = Singleton<PhotoEditorModel>.Instance.info;
        if (view == null || info == null)
        {
            return;
        }
        DesignEditorView editorView = view as DesignEditorView;
        editorView.planName.TextContent = info.Name;
        editorView.description.TextContent = info.Description;
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, editorView.cover, placeHolderType: PlaceHolderType.X16x9);
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
