/*
 * Represents one entry of the style list, tying a thumbnail, a name field and edit and delete
 * icons to an entry of ModelEditModel.materialDto.Styles keyed by styleID. Awake binds the
 * children and records the prefab's starting texture. FillInfo must be called next to bind the id,
 * the thumbnail and the name. Selection goes through RawClick, which treats the singleton's
 * oldModelStyleItem as the currently selected item, clears it and makes this item current.
 * Deleting either removes the style from the model at once or, in EditCopy mode, only queues its
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ModelStyleItem : MonoBehaviour
{
    public RawImage rawImage;
    public Image image;
    public Text text;
    public InputField styleNameInput;
    public Image edit;
    public Image delete;
    public GameObject addRenderingBtn;
    RawImage selectRawimage;
    public string styleID;
    public Action action;
    public Action<int> deleteAction;
    Texture texture;

    public void Awake()
    {
        rawImage = transform.Find("StyleImage_1").GetComponent<RawImage>();
        // The starting texture is kept as a reference. RawClick compares the current thumbnail
        // against it to tell whether a real image has been assigned.
        texture = rawImage.texture;
        image = rawImage.transform.Find("Image").GetComponent<Image>();
        text = transform.Find("Text").GetComponent<Text>();
        styleNameInput = transform.Find("StyleNameInput").GetComponent<InputField>();
        edit = transform.Find("Edit").GetComponent<Image>();
        delete = transform.Find("Delect").GetComponent<Image>();
        styleNameInput.onValueChanged.AddListener(StyleNameInputChanged);
        UIClickListener.Get(rawImage.gameObject).ClickHandler = RawClick;
        UIClickListener.Get(edit.gameObject).ClickHandler = EditClick;
        UIClickListener.Get(delete.gameObject).ClickHandler = DeleteClick;
    }

    /// <summary>
    /// Setting InputField.text from code also raises onValueChanged. The focus check therefore
    /// limits dictionary writes to the user's own typing.
    /// </summary>
    private void StyleNameInputChanged(string str)
    {
        if (styleNameInput.isFocused)
        {
            styleNameInput.text = str;
            Singleton<ModelEditModel>.Instance.materialDto.Styles[styleID].Name = str;
        }
    }

    /// <summary>
    /// A style with no texture info keeps its placeholder image. A loaded texture is also copied
    /// into the shared selection frame while this style is selected.
    /// </summary>
    public void FillInfo(string styleID, RawImage selectRawimage, GameObject addRenderingBtn, Texture2DInfo texture2DInfo, Action action, Action<int> deleteAction, bool useDefaultName = false)
    {
        MJTextureLoader loader = new MJTextureLoader();
        name = styleID;
        this.styleID = styleID;
        this.selectRawimage = selectRawimage;//点击那一张图的选择框
        if (rawImage != null)
        {
            // A texture2DInfo that is already loaded is used directly. Otherwise the image is
            // fetched from PicturePath plus its Path.
            if (texture2DInfo != null)
            {
                if (texture2DInfo.Tex != null)
                {
                    rawImage.texture = texture2DInfo.Tex;
                }
                else {
                    var await = loader[WebConfigHelper.Config.PicturePath + texture2DInfo.Path, t =>
                    {
                        rawImage.texture = t;
                        // Loading finishes later. The shared selection frame only takes the new
                        // image if this style is still idStyle when the callback runs.
                        if (Singleton<ModelEditModel>.Instance.idStyle == styleID)
                        {
                            selectRawimage.texture = t;
                            selectRawimage.gameObject.SetActive(true);
                        }
                    }];
                }
            }
            // The add-rendering button is hidden whenever this item has a thumbnail component,
            // whether or not an image was supplied.
            addRenderingBtn.gameObject.SetActive(false);
        }
        else {
            this.addRenderingBtn = addRenderingBtn;
            addRenderingBtn.gameObject.SetActive(true);
            selectRawimage.gameObject.SetActive(false);
        }
        //设置默认风格名
        if (useDefaultName)
        {
            //复制风格使用这个风格名字并且保存到  Singleton<ModelEditModel>.Instance.materialDto.Styles
            if (Singleton<ModelEditModel>.Instance.oldModelStyleItem != null)
            {
                //按照复制风格的图片最后一次点击
                styleNameInput.text = Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleNameInput.text;
                Singleton<ModelEditModel>.Instance.materialDto.Styles[styleID].Name = styleNameInput.text;
            }
            else if (AssetEditorHelper.MainAsset != null)
            {
                styleNameInput.text = AssetEditorHelper.MainAsset.name;
                Singleton<ModelEditModel>.Instance.materialDto.Styles[styleID].Name = styleNameInput.text;
            }
        }
        else {
            styleNameInput.text = Singleton<ModelEditModel>.Instance.materialDto.Styles[styleID].Name;
        }

        this.action = action;
        this.deleteAction = deleteAction;
        // Every item starts with its selection mark hidden.
        image.gameObject.SetActive(false);
    }

    public void RawClick(GameObject obj)
    {
        // Clicking the item that is already current does nothing, which also skips the action
        // callback.
        if (Singleton<ModelEditModel>.Instance.oldModelStyleItem != null && Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID == styleID)
            return;
        // OnSelected sets idStyle to this style before the previous item's style id is passed to
        // GetMaterial.
        OnSelected();
        if (Singleton<ModelEditModel>.Instance.oldModelStyleItem != null)
        {
            Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.oldModelStyleItem.styleID);
            Singleton<ModelEditModel>.Instance.oldModelStyleItem.ClearSelect();
        }
        image.gameObject.SetActive(true);
        Singleton<ModelEditModel>.Instance.oldModelStyleItem = this;
        Singleton<UploadModelManager>.Instance.StyleId = styleID;
        // The style is applied to the model before its name is re-read and before the action
        // callback runs.
        Singleton<ModelEditModel>.Instance.MatToModel(styleID);
        styleNameInput.text = Singleton<ModelEditModel>.Instance.materialDto.Styles[styleID].Name;

        // The selection frame appears only when the thumbnail has changed from the starting
        // texture.
        if (this.texture != rawImage.texture)//只用先创建的风格没有的才有选择框
        {
            selectRawimage.texture = rawImage.texture;
            selectRawimage.gameObject.SetActive(true);
        }
        else {
            selectRawimage.gameObject.SetActive(false);
        }
        action();

    }

    private void EditClick(GameObject obj)
    {
        RawClick(null);
    }

    private void DeleteClick(GameObject obj)
    {
        // The last remaining style cannot be deleted; an error is reported instead.
        if (Singleton<ModelEditModel>.Instance.materialDto.Styles.Count.Equals(1))
        {
            //至少保留一个
            HTTPEvents.ErrorHandle(-1, InfoStr.Keep_At_Least_One_Style);
            return;
        }
        // In EditCopy mode the style is only queued in deleteStyleList and stays in
        // materialDto.Styles. That is why the loop below skips its key.
        if (Singleton<ModelEditModel>.Instance.editType != EditType.EditCopy)
            Singleton<ModelEditModel>.Instance.DeleteStyles(styleID);
        else
            Singleton<ModelEditModel>.Instance.deleteStyleList.Add(styleID);
        DestroyImmediate(gameObject);
        //材料面板风格删除
        deleteAction(int.Parse(text.text));

        //判断点击删除的是否是当前正在编辑的风格， 如果是，则直接切到第一个风格显示
        if (Singleton<ModelEditModel>.Instance.editType == EditType.EditCopy && styleID == Singleton<UploadModelManager>.Instance.editStyleId)
        {
            foreach (var style in Singleton<ModelEditModel>.Instance.materialDto.Styles)
            {
                // The edit target moves to the first other key in enumeration order.
                if (style.Key != styleID)
                {
                    Singleton<UploadModelManager>.Instance.editStyleId = style.Key;
                    break;
                }
            }
        }

    }

    public void ClearSelect()
    {
        image.gameObject.SetActive(false);
    }


    public void OnSelected()
    {
        image.gameObject.SetActive(true);
        Singleton<ModelEditModel>.Instance.idStyle = styleID;
    }

    public bool IsRawImage()
    {
        // Only a texture named "no_tex" counts as having no image.
        if (rawImage.texture.name.Equals("no_tex"))
            return false;
        else
            return true;
    }
}
