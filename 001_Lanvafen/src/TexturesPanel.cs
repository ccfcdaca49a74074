/*
 * Lets the user pick, clear or upload a texture for one material slot of the selected model.
 * FillInfo must be called first: it stores the slot type, the button that shows the slot and two
 * callbacks. It then rebuilds the list, an empty entry followed by the library textures, and ticks
 * the entry whose name matches the button's image. Choosing an entry applies it through
 * SetMatTexuture, updates the button, hides the panel and invokes replaceAction. Uploading loads a
 * file, applies it, and when the upload returns a name adds a matching entry and clicks it. Each
 * entry's first child serves as its check mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class TexturesPanel : MonoBehaviour
{
    private Button closeBtn;
    private Button upLoadTex;
    private Transform textureContent;
    private RawImage rawItem;

    /// <summary>
    /// Invoked after every selection, including the empty one, so FillInfo must have set it.
    /// </summary>
    public Action replaceAction;   //替换模型资源材质
    public Action<string> uploadAction;
    private GameObject curBtn;
    private TextureType type;
    /// <summary>
    /// Set by SetMatTexuture to 1 for the two normal-map slots and 0 for the others, then passed to
    /// the upload.
    /// </summary>
    private int options;
    private void Awake()
    {
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        upLoadTex = transform.Find("UpLoadTex").GetComponent<Button>();
        textureContent = transform.Find("TextureScrollView/Viewport/TextureContent");
        // The template entry sits under Viewport rather than TextureContent, so ClearItem never
        // destroys it.
        rawItem = transform.Find("TextureScrollView/Viewport/RawItem").GetComponent<RawImage>();
        closeBtn.onClick.AddListener(CloseBtnClick);
        upLoadTex.onClick.AddListener(UpLoadTexClick);
    }
    private void InitTextureList(TextureType textureType)
    {
        // The first entry has no texture and stands for "no texture".
        RawImage rawImage = Instantiate(rawItem,textureContent);
        rawImage.gameObject.SetActive(true);
        UIClickListener.Get(rawImage.gameObject).ClickHandler = NullImageClick;
        var texList = Singleton<ModelEditModel>.Instance.listTex;
        // The normal-map slots list from listNorTex instead of listTex.
        if(textureType == TextureType.BumpMap||textureType == TextureType.DetailNormalMap)
        {
            texList = Singleton<ModelEditModel>.Instance.listNorTex;
        }
        foreach (var tex in texList.Values)
        {
            rawImage = Instantiate(rawItem, textureContent);
            rawImage.gameObject.SetActive(true);
            rawImage.texture = tex;
            // Entries are named after their texture so GetCurSelectTexture can match them against
            // the button image's name.
            rawImage.name = tex.name;
            UIClickListener.Get(rawImage.gameObject).ClickHandler = ImageClick;
        }
    }

    private void ClearItem()
    {
        // Children are removed from the last index down so that removals don't shift indices still
        // to visit. DestroyImmediate empties the content before InitTextureList adds new entries.
        for (int i = textureContent.childCount-1 ; i > -1 ; i--)
        {
            DestroyImmediate(textureContent.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 上传纹理
    /// </summary>
    private void UpLoadTexClick()
    {
        string file = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        // Nothing happens when the dialog returns an empty or null path.
        if (!string.IsNullOrEmpty(file))
        {
            SelectTextureCallback(file);
        }
    }
    private void CloseBtnClick()
    {
        transform.gameObject.SetActive(false);
    }

    public void FillInfo(GameObject curBtn, TextureType type,Action replaceAction, Action<string> uploadAction)
    {
        this.replaceAction = replaceAction;
        this.uploadAction = uploadAction;
        this.curBtn = curBtn;
        this.type = type;
        // The list must be rebuilt before the current selection is looked up in it.
        ClearItem();
        InitTextureList(type);
        GetCurSelectTexture(curBtn);
    }

    private void GetCurSelectTexture(GameObject curBtn)
    {
        ClearSelectCheck();
        // The button's first child holds the texture name set by SetBtnTexture, and the first list
        // entry with that name gets its check shown.
        RawImage curImage = curBtn.transform.GetChild(0).GetComponent<RawImage>();
        RawImage[] textures = textureContent.GetComponentsInChildren<RawImage>();
        for (int i = 0; i < textures.Length; i++)
        {
            if (textures[i].name == curImage.name)
            {
                textures[i].transform.GetChild(0).gameObject.SetActive(true);
                break;
            }
        }
    }

    private void SetBtnTexture(GameObject btn,Texture texture)
    {
        // The button's own Image is re-enabled first, then disabled only when a texture is shown.
        // Example: with a null texture the child is hidden, its name is empty and the background
        // stays on.
        btn.GetComponent<Image>().enabled = true;
        var image = btn.transform.GetChild(0).GetComponent<RawImage>();
        image.texture = texture;
        if(texture!=null)
            image.name = texture.name;
        else
            image.name = string.Empty;//防止当前状态没有隐藏按钮的背景图
        //判读是否启用
        bool noTexture = texture == null;
        image.gameObject.SetActive(!noTexture);
        if (image.gameObject.activeInHierarchy)
        {
            btn.GetComponent<Image>().enabled = false;
        }
    }

    private void SelectTextureCallback(string path)
    {
        var matTex = TextureHelper.LoadTexture(path + "");
        // The texture is applied to the material and button before the upload starts; the list
        // entry appears only in the upload callback.
        SetMatTexuture(matTex);
        SetBtnTexture(curBtn, matTex);
        Singleton<ModelEditModel>.Instance.UploadAssetFile(path, options,matTex, (r) =>
        {
            var rawImage = Instantiate(rawItem, textureContent);
            rawImage.gameObject.SetActive(true);
            rawImage.texture = matTex;
            rawImage.name = r;
            UIClickListener.Get(rawImage.gameObject).ClickHandler = ImageClick;
            // The simulated click runs ImageClick, which ticks the new entry, reapplies the
            // texture, adds a redo step, closes the panel and calls replaceAction.
            UIClickListener.Get(rawImage.gameObject).OnClick();
        }
        );
    }
    private void ImageClick(GameObject obj)
    {
        // Clicking the entry that is already ticked does nothing.
        if (obj.transform.GetChild(0).gameObject.activeSelf)
        {
            return;
        }
        ClearSelectCheck();
        var img = obj.GetComponent<RawImage>();
        Texture texture = img.texture;
        obj.transform.GetChild(0).gameObject.SetActive(true);
        // The cast yields null for textures that are not Texture2D, and that null is what gets
        // applied.
        SetMatTexuture(texture as Texture2D);
        SetBtnTexture(curBtn, texture);
        Singleton<ModelEditModel>.Instance.GetMaterial(Singleton<ModelEditModel>.Instance.idStyle, false);
        ModelRedoHelper.AddStep();
        transform.gameObject.SetActive(false);
        replaceAction.Invoke();
    }
    private void NullImageClick(GameObject obj)
    {
        // Unlike ImageClick, this adds no redo step and does not call GetMaterial.
        ClearSelectCheck();
        Texture texture = null;
        
        obj.transform.GetChild(0).gameObject.SetActive(true);
        SetMatTexuture();
        SetBtnTexture(curBtn, texture);
        transform.gameObject.SetActive(false);
        replaceAction.Invoke();
    }
    private void ClearSelectCheck()
    {
        RawImage[] textures = textureContent.GetComponentsInChildren<RawImage>();
        for (int i = 0;i<textures.Length;i++)
        {
            textures[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    private void SetMatTexuture(Texture2D matTex=null)
    {
        string name = string.Empty;
        // options is reset on every call, so only the normal-map cases leave it at 1.
        options = 0;
        switch (type)
        {
            case TextureType.MainTex:
                ModelEditHelper.SetMatBase(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.MetallicGlossMap:
                ModelEditHelper.SetMatMetallicity(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.SpecGlossMap:
                ModelEditHelper.SetMatSpecular(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.BumpMap:
                name = string.Empty;
                if (matTex!=null) //如果不是 null的话
                {
                    name = matTex.name;
                }
                // Textures whose name is a key in AssetEditorHelper.TexturesType are used as they
                // are, and all others go through ToNormalMap. The original name is written back
                // afterwards so that name matching still works.
                if (!AssetEditorHelper.TexturesType.ContainsKey(name))
                {
                    try
                    {
                        matTex = AssignMaterial.ToNormalMap(matTex);
                    }
                    catch (Exception e)
                    {
                        // On failure the exception is logged and the unconverted texture is
                        // applied.
                        Debug.LogException(e);//当法线贴图设置不正确，转换时会出错
                    }
                }
                if (matTex != null)//如果不是 null的话
                {
                    matTex.name = name;
                }
                options = 1;
                ModelEditHelper.SetMatNormal(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.OcclusionMap:
                ModelEditHelper.SetMatAO(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.EmissionMap:
                ModelEditHelper.SetMatEmissionTexture(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.DetailAlbedoMap:
                ModelEditHelper.SetMatDetailMainTexture(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.DetailNormalMap:
                 name = string.Empty;
                if (matTex != null) //如果不是 null的话
                {
                    name = matTex.name;
                }
                if (!AssetEditorHelper.TexturesType.ContainsKey(name))
                {
                    // This repeats the BumpMap conversion, except that an exception from
                    // ToNormalMap is not caught here.
                    matTex = AssignMaterial.ToNormalMap(matTex);
                }
                if (matTex != null)//如果不是 null的话
                {
                    matTex.name = name;
                }
                options = 1;
                ModelEditHelper.SetMatDetailNormal(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            case TextureType.ParallaxMap:
                ModelEditHelper.SetParallaxMapTexture(Singleton<ModelEditModel>.Instance.selected, matTex);
                break;
            default:
                break;
        }
    }
}
