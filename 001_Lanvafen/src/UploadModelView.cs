/*
 * Shows a two-level category picker, then takes a model or image file from the user and sends it
 * to the server and into the model editor. First-level items are built once at start, and picking
 * one refills the second-level grid from pooled items. Picking a second-level item turns on
 * isUpLoad, stores its id in oldID, and sets render type, layer and the category path on the
 * UploadModelManager singleton, so it must come before the upload click. FBX and unitypackage
 * files go straight to the server and are registered as assets. Other files are first loaded
 * locally (a model with its textures matched by file name, or an image on a floor prefab),
 * uploaded in the background, and opened in the model editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class UploadModelView : PersonalNextView
{
    private GameObject uploadBtn;
    private Text uploadBtnText;                                   //上传科技
    private CanvasGroup classifyCanvasGroup;                    //分类界面CanvasGroup
    private GameObject classifyPopup;
    private Transform firstClassifyGrid;                       //一级分类拉伸组
    private Transform secondClassifyGrid;                      //二级分类拉伸组
    private GameObject firstObj;
    private GameObject secondObj;
    private GameObject oldFirstObj;
    private Transform poolRoot;    // 对象缓存池根节点
    private Text selectedTx;                                       //选中的科技

    /// <summary>
    /// Default colour of first-level items, read in WhenStart from the template's second child so
    /// restored items match the template.
    /// </summary>
    private Color TxoldColor;
    /// <summary>
    /// True only while a second-level category is picked; a first-level pick clears it, and
    /// OnUploadBtnClick returns early while it is false.
    /// </summary>
    private bool isUpLoad = false;
    private Color oldColor;
    private GameObject closeBtn;
    private Transform moveObj;
    /// <summary>
    /// Items taken out of a grid wait here and are handed out again by GetOptionFromPool before any
    /// new clone is made.
    /// </summary>
    private List<GameObject> firstItemPool = new List<GameObject>();    //一级分类缓存池
    private List<GameObject> secondItemPool = new List<GameObject>();    //二级分类缓存池
    /// <summary>
    /// Label of the current first-level item; it starts empty, so the first click on any item with
    /// a non-empty label is never seen as a repeat.
    /// </summary>
    private string firstSelectedName = String.Empty;            // 一级分类普通状态名称
    private string secondSelectedName = String.Empty;           // 二级分类普通状态名称
    private Color TxnewColor = Color.blue;                    // 2面积选中状态颜色
    private Transform firstBg;
    private GameObject uploadPanel;
    private GameObject terminationBtn;
    private Text progressTx;
    /// <summary>
    /// Id of the last second-level pick, which every upload path sends as the asset's category.
    /// </summary>
    private int oldID;

    /// <summary>
    /// Finds the child objects by fixed paths, hooks the buttons and popup events, builds the
    /// first-level grid once and greys the upload button until a second-level pick.
    /// </summary>
    protected override void WhenStart()
    {
        base.WhenStart();
        moveObj = transform.Find("moveObj");
        uploadBtn = moveObj.Find("UploadBtn").gameObject; //初始化创建提交的按钮
        oldColor = uploadBtn.GetComponent<Image>().color;
        classifyCanvasGroup = transform.Find("ClassifyPopupWindow").GetComponent<CanvasGroup>();
        uploadBtnText = moveObj.Find("UploadBtn/Text").GetComponent<Text>();            //上传按钮文本框（模型倒入之后变为“重新倒入”）
        uploadPanel = transform.Find("UploadPanel").gameObject;
        terminationBtn = uploadPanel.transform.Find("TerminationBtn").gameObject;
        progressTx = uploadPanel.transform.Find("ProgressTx").GetComponent<Text>();
        classifyPopup = transform.Find("ClassifyPopupWindow").gameObject;                //分类界面
        firstClassifyGrid = transform.Find("classification/FirstLevelsBg/Grid"); //layoutGroup（一级分类）
        firstBg = transform.Find("classification/FirstLevelsBg/firstBg");                //一级分类背景
        secondClassifyGrid = transform.Find("classification/SecondLevelsBg/Grid"); //layoutGroup（二级分类）
        firstObj = transform.Find("Template/fisrt").gameObject;                     //一级分类克隆模版
        TxoldColor = firstObj.transform.GetChild(1).GetComponent<RawImage>().color;//一级分类缺省文本颜色
        secondObj = transform.Find("Template/second").gameObject;                  //二级分类克隆模版
        selectedTx = transform.Find("SelectedTx").GetComponent<Text>();             // 当前路径
        closeBtn = transform.Find("CloseBtn").gameObject;

        UIClickListener.Get(closeBtn).ClickHandler += OnCloseBtnClick;
        UIClickListener.Get(uploadBtn).ClickHandler += OnUploadBtnClick;
        UIClickListener.Get(selectedTx.gameObject).ClickHandler += SelectTxClick;

        classifyPopup.GetComponent<ClassifyPopup>().OnCloseBtnAction += OnClassifyCloseClick;            //将分类界面关闭方法添加到avtion中
        classifyPopup.GetComponent<ClassifyPopup>().OnConfirmBtnAction += OnClassifyConfirmClick;      //将分类界面确认上传方法添加到avtion中
        ShowFirstLevel();
        SetClick(isUpLoad);
    }

    private void Update()
    {
    }

    private void OnCloseBtnClick(GameObject obj)
    {
        // Goes back to the goods list by hiding this view and showing MyGoodView.
        UIManager.Instance.HideUI(UIType.UploadModelView, null);
        UIManager.Instance.ShowUI(UIType.MyGoodView, null, false);
    }

    //选中分类下的treeClassify
    private void SelectTxClick(GameObject obj)
    {
        // Both panels follow the first panel's state: if the first is shown and the second hidden,
        // both end up hidden.
        var a = firstClassifyGrid.parent.gameObject.activeSelf;
        firstClassifyGrid.parent.gameObject.SetActive(!a);
        secondClassifyGrid.parent.gameObject.SetActive(!a);
    }

    /// <summary>
    /// 设置点击属性
    /// </summary>
    /// <param name="key"></param>
    private void SetClick(bool key)
    {
        // Changes only the colour; the real gate on uploading is the isUpLoad check in
        // OnUploadBtnClick.
        Image upIma = uploadBtn.GetComponent<Image>();
        if (key)
        {
            upIma.color = oldColor;
        }
        else
        {
            upIma.color = Color.gray;
        }
    }

    //创建一级模板
    private void ShowFirstLevel()
    {
        // Builds one pooled item per major category in list order; an empty list leaves the grid
        // empty.
        var majorCategories = WebConfigHelper.MajorCategorys;
        for (int i = 0; i < majorCategories.Count; i++)
        {
            var major = majorCategories[i];
            GameObject go = GetOptionFromPool(firstItemPool, firstObj);
            // The index is stored as the name because OnFirstClassifyBtnClick parses it back to
            // choose the layout.
            go.name = i.ToString();
            go.transform.SetParent(firstClassifyGrid, false);                      //设置父级Grid
            go.transform.Find("Text").GetComponent<Text>().text = major.Name;       //按钮文本赋值
            string imageName = major.Alias;

            // Items cycle through six colours by index, so items 0 and 6 get the same colour.
            SetCircularColor(i, go.transform.GetChild(0).gameObject);

            // The icon is loaded from Resources under the category's alias.
            go.transform.Find("Image").GetComponent<RawImage>().texture = Resources.Load<Texture>("Textures/NewDecorateSort/" + imageName);
            go.GetComponent<ClassifyItem>().id = major.Id;
            // Its toggle, switched on, picks the category as the click does (a repeat is ignored).
            go.GetComponent<ClassifyItem>().action = (id, name) => OnFirstClassifyBtnClick(go);
            UIClickListener.Get(go).ClickHandler += OnFirstClassifyBtnClick;       //给新克隆出来的按钮挂载点击器
        }
        // Sizes the grid from its child count, including items left in it earlier.
        SetGridSize(firstClassifyGrid, firstClassifyGrid.childCount, 1302);
    }

    private void SetCircularColor(int number, GameObject obj)
    {
        // The remainder picks one of six fixed colours, so index 7 gives 7 % 6 = 1 and the second
        // colour; the red default is replaced on every path because the remainder of a
        // non-negative index is always 0 to 5.
        int buildingState = number % 6;
        //初始化城市面积的颜色颜色
        Color cityColor = Color.red;
        switch (buildingState)
        {
            case 0:
                cityColor = new Color32(118, 167, 236, 255);
                break;
            case 1:
                cityColor = new Color32(242, 181, 121, 255);
                break;
            case 2:
                cityColor = new Color32(252, 228, 101, 255);
                break;
            case 3:
                cityColor = new Color32(96, 215, 239, 255);
                break;
            case 4:
                cityColor = new Color32(242, 133, 134, 255);
                break;
            case 5:
                cityColor = new Color32(173, 150, 231, 255);
                break;
        }
        obj.GetComponent<Image>().color = cityColor;
    }

    private void SetGridSize(Transform grid, int count, float sizeX)
    {
        // Height is the count times three, so twelve children give a height of 36 at the given
        // width.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, count * 3);
    }

    //点击一级分类
    private void OnFirstClassifyBtnClick(GameObject go)
    {
        // The repeat check compares labels, not objects, so two items with the same text count as
        // the same pick.
        if (IsRepeatClick(firstSelectedName, go)) return;

        //是否存在（当前点击）

        GridLayoutGroup layoutGroup = firstClassifyGrid.GetComponent<GridLayoutGroup>();
        // Parses the index stored as the item's name by ShowFirstLevel.
        int number = Int32.Parse(go.name);
        RectTransform firstRectBg = firstBg.GetComponent<RectTransform>();

        //由于一级分类数量不同  判断当前一级分类数量是否小于9（小于固定大小、大于吸附大小）
        if (number / 9 < 1)
        {
            layoutGroup.spacing = new Vector2(0, 145);
            secondClassifyGrid.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-35.3f, 325);
            firstRectBg.sizeDelta = new Vector2(1302, 435);
            firstRectBg.anchoredPosition = Vector2.zero;
        }
        else
        {
            layoutGroup.spacing = new Vector2(0, 0);
            secondClassifyGrid.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-35.3f, 190);
            firstRectBg.sizeDelta = new Vector2(1302, 290);
            firstRectBg.anchoredPosition = new Vector2(0, 72.5f);
        }
        moveObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -145f);


        // Clearing the second-level name and emptying the grid means a new first-level pick never
        // leaves an old second-level choice active.
        secondSelectedName = String.Empty;                                             //将二级分类缓存清除
        secondClassifyGrid.parent.gameObject.SetActive(true);                           //打开二级分类Grid父级
        ClearGridChild(secondClassifyGrid, secondItemPool);                             //清除二级分类缓存

        // Upload stays off until a second-level item of the new group is picked.
        isUpLoad = false;
        SetClick(isUpLoad);

        var categorys = WebConfigHelper.GetCategorysByMajorId(go.GetComponent<ClassifyItem>().id);          //从二级组件中拿到二级缓存数组

        for (int i = 0; i < categorys.Count; i++)
        {
            Lanvafen.HouseBox.Models.Category category = categorys[i];
            GameObject goo = GetOptionFromPool(secondItemPool, secondObj);          //克隆新的二级分类按钮
            goo.transform.SetParent(secondClassifyGrid, false);                  //设置父级
            goo.transform.Find("Text").GetComponent<Text>().text = category.Name;   //给克隆出来东西赋值
            goo.GetComponent<ClassifyItem>().id = category.Id;                   //给克隆出来的将id赋值
            goo.GetComponent<ClassifyItem>().layer = WebConfigHelper.GetAttachLayer(category); //拿到模型物体对应的层级
            goo.GetComponent<ClassifyItem>().type = WebConfigHelper.GetResType(category);   //拿到模型物体对应的类型
            // The toggle's action runs the same handler as a click, with the pooled object
            // captured for this item.
            goo.GetComponent<ClassifyItem>().action = (id, name) => OnSecondClassifyBtnClick(goo);

            UIClickListener.Get(goo).ClickHandler += OnSecondClassifyBtnClick;       //给二级分类按钮添加点击事件
        }
        SetGridSize(secondClassifyGrid, secondClassifyGrid.childCount, 1302);
        // Stored only after the grid is rebuilt, so the next click on this same item is ignored by
        // IsRepeatClick.
        firstSelectedName = go.transform.Find("Text").GetComponent<Text>().text;       //获取到当前分类名

        // The first-level item's id is what is stored in SecondId.
        UploadModelManager.Instance.SecondId = go.GetComponent<ClassifyItem>().id;    //设置当前二级级分类id
    }

    /// <summary>
    /// Moves the highlight: restores the previous item's text, icon and background to the default
    /// colour, colours the given item, and remembers it for the next call.
    /// </summary>
    private void SetObjColor(GameObject obj)
    {
        if (oldFirstObj != null)
        {
            oldFirstObj.transform.Find("Text").GetComponent<Text>().color = TxoldColor;      //判断是否为第一次点击
            oldFirstObj.transform.Find("Image").GetComponent<RawImage>().color = TxoldColor;
            oldFirstObj.transform.GetComponent<Image>().color = TxoldColor;
        }

        obj.transform.Find("Text").GetComponent<Text>().color = TxnewColor;                //点击后将所有属性变为新颜色
        obj.transform.Find("Image").GetComponent<RawImage>().color = TxnewColor;
        obj.transform.GetComponent<Image>().color = TxnewColor;

        oldFirstObj = obj;
    }

    //点击二级分类
    private void OnSecondClassifyBtnClick(GameObject go)
    {
        // The label is kept so the category path reads as the first and second labels joined by a
        // dash, for example "A-B".
        secondSelectedName = go.transform.Find("Text").GetComponent<Text>().text;// 获取当前二级科技名
        var selectedTx = firstSelectedName + "-" + secondSelectedName;
        isUpLoad = true;
        SetClick(isUpLoad);
        var mouldType = go.GetComponent<ClassifyItem>().layer;      //模型类型（木头 钢铁 玻璃。。。。。。）
        var type = go.GetComponent<ClassifyItem>().type;             //当前二级分类的类型（损坏。 默认)

        // Texture-type categories upload images shown as maps; every other type uploads a model,
        // and the file dialog filter follows this choice.
        if (type.Equals(ResType.Texture))
        {
            UploadModelManager.Instance.renderType = RenderType.Map;
            uploadBtnText.text = ModelStringConstant.UploadMap;
        }
        else
        {
            UploadModelManager.Instance.renderType = RenderType.Model;
            uploadBtnText.text = ModelStringConstant.UploadModel;
        }

        // Layer, assist plane and path are stored on the manager for the editor that opens after
        // the file loads.
        UploadModelManager.Instance.mouldType = mouldType;                      //给模型设置模型类型
        UploadModelManager.Instance.SetAssistPlaneType(mouldType);
        UploadModelManager.Instance.selectedTx = selectedTx;                       //选中模型的分类

        // Remembered as the category id used by every upload path.
        oldID = go.GetComponent<ClassifyItem>().id;
    }

    #region 过渡模板赋值

    //清空Grid缓存索引
    private void ClearGridChild(Transform grid, List<GameObject> pool)
    {
        // The child count is read once, and each pass takes child 0 because moving it to the pool
        // removes it from the grid; with 5 children the loop runs 5 times, always on the current
        // first child.
        for (int i = grid.childCount, j = 0; j < i; j++)
        {
            // An active toggle is switched off first so a reused item does not come back already
            // selected.
            if (grid.GetChild(0).GetComponent<ToggleButton>().isActive)
            {
                grid.GetChild(0).GetComponent<ToggleButton>().IsOn(false);
            }
            AddOptionToPool(grid.GetChild(0).gameObject, pool);
        }
    }

    /// <summary>
    /// 将实例化对象添加到缓存池
    /// </summary>
    /// <param name="classifyOption"></param>
    /// <param name="pool"></param>
    private void AddOptionToPool(GameObject classifyOption, List<GameObject> pool)
    {
        // Moving the item under poolRoot is what takes it out of the grid; the Contains check
        // keeps an item from sitting in the pool twice.
        classifyOption.transform.SetParent(poolRoot, false);
        if (!pool.Contains(classifyOption))
        {
            pool.Add(classifyOption);
        }
    }

    /// <summary>
    /// 判断是否重复点击
    /// </summary>
    /// <param name=""></param>
    /// <returns></returns>
    private bool IsRepeatClick(string btnName, GameObject btn)
    {
        if (btnName == btn.transform.Find("Text").GetComponent<Text>().text) return true;
        else return false;
    }

    /// <summary>
    /// 从对象缓冲池获取对象,若对象池中没有获取则挡取传入物体进行克隆
    /// </summary>
    /// <param name="pool"></param>
    /// <returns></returns>
    private GameObject GetOptionFromPool(List<GameObject> pool, GameObject obj)
    {
        GameObject go = null;
        // Takes the oldest pooled item first; only an empty pool makes a new clone of the
        // template.
        if (pool.Count > 0)
        {
            go = pool[0];
            pool.RemoveAt(0);
        }
        else go = Instantiate(obj);
        return go;
    }

    #endregion

    #region 模型上传

    //模型上传
    private void OnUploadBtnClick(GameObject go)
    {
        // The category is written before the isUpLoad check, so it changes even when the click is
        // refused.
        UploadModelManager.Instance.personalAssetDetail.Category = oldID;
        #region 拿取选中的文件路径
        if (!isUpLoad) return;
        string fn = String.Empty;
        // The dialog filter depends on the render type chosen by the second-level pick; a
        // cancelled dialog gives an empty name and ends the click.
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Model))
        {
            fn = FileBrowser.OpenFileDialog("模型文件(*.fbx,*.max,*.skp,*.obj)\0*.fbx;*.max;*.skp;*.unitypackage;*.obj;*.dae", "打开");
        }
        else
        {
            fn = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        }

        #endregion
        if (string.IsNullOrEmpty(fn))
            return;
        // A new model starts the upload manager anew: nothing of the last upload (its record's
        // size, tags and layer, which the size step compares against) is kept but the kind picked here.
        UploadModelManager.Instance.CleanObj();
        // Written again because CleanObj resets the record that holds the category.
        UploadModelManager.Instance.personalAssetDetail.Category = oldID;
        // The check is on the path text, so files containing ".fbx", ".FBX" or ".unitypackage" are
        // uploaded directly without local loading; all others go through the waiting indicator and
        // SelectFileCallback.
        if (fn.Contains(".FBX") || fn.Contains(".unitypackage") || fn.Contains(".fbx"))
            UpLoadFbx(fn);
        else
        {
            HTTPEvents.StartWaitingHandle();
            StartCoroutine(SelectFileCallback(fn));
        }
    }

    /// <summary>
    /// Replaces the record's file info with a new one that holds only the server Guid.
    /// </summary>
    private void AddFiles(AssetFile file)
    {
        UploadModelManager.Instance.personalAssetDetail.File = new BundleInfo();
        UploadModelManager.Instance.personalAssetDetail.File.Guid = file.Guid;
        Debug.Log(file.Guid);
    }

    private void UpLoadFbx(string fn)
    {

        // The progress panel opens without its stop button, so an upload here cannot be stopped.
        uploadPanel.SetActive(true);
        terminationBtn.SetActive(false);

        // The file's MD5 is the lookup key: a success with no record means the server lacks the
        // file and the bytes are uploaded; an existing record is reused without upload.
        string signature = AssignMaterial.GetMd5(fn);
        APIHelper.GetAssetFile(signature, (r, s) =>
        {
            if (s == HTTPStatus.Success)
            {
                if (r == null)
                {
                    byte[] fileBuffer = File.ReadAllBytes(fn);
                    string name = Path.GetFileName(fn);
                    // Progress shows the upload fraction as a whole percent, so 0.456 shows "45%".
                    APIHelper.ProgressAction((upload, download) =>
                    {
                        progressTx.text = (int)(upload * 100) + "%";
                    });
                    // On success the file is recorded and registered as an asset; on failure only
                    // the panel closes, with no message.
                    APIHelper.UploadAssetFile(WebConfigHelper.Config.AssetPath, fileBuffer, 0, name, String.Empty, null, (result, status) =>
                    {
                        if (status == HTTPStatus.Success)
                        {
                            uploadPanel.SetActive(false);
                            AddFiles(result);
                            AddPersonalGood(result.Guid);
                        }
                        else
                        {
                            uploadPanel.SetActive(false);
                        }
                    });
                }
                else
                {
                    AddFiles(r);
                    AddPersonalGood(r.Guid);
                }
            }
            else
            {
                uploadPanel.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Registers the uploaded file as a new asset under the picked category, with empty text
    /// fields, zero size, offset, price and shop, and resource type 1.
    /// </summary>
    private void AddPersonalGood(string link)
    {
        APIHelper.AddAsset(String.Empty //tile
            , oldID //categroy
            , String.Empty // brand
            , 1 //resType 1实物
            , String.Empty // tag
            , Vector3.zero.ToString() // size
            , Vector3.zero.ToString() // centerOffset
            , link //files
            , 0 //price
            , 0 //shopid
            , String.Empty // shape
            , 0 // shapeType
            , (r, s) =>
            {
                if (s == HTTPStatus.Success)
                {
                    // The action method is passed as one of the message box's button callbacks;
                    // nothing happens on failure.
                    MessageBoxView.DisplayWithContent("提示", "素材正在处理中，预计需要几十秒时间，您可以返回素材库查看处理进度，待服处理完毕后进行效果编辑，", "继续添加素材", "返回素材库", string.Empty, null, action, null);
                    Debug.Log(r.Guid);
                }
            });
    }

    /// <summary>
    /// Hides this view and shows the goods list.
    /// </summary>
    private void action()
    {
        this.gameObject.SetActive(false);
        UIManager.Instance.ShowUI(UIType.MyGoodView, null, true);
    }

    #endregion


    //加载选中文件加并弹出分类界面
    IEnumerator SelectFileCallback(string fn)
    {
        // The half-second wait runs after the waiting indicator starts and before loading.
        yield return new WaitForSeconds(.5f);

        GameObject model = null;
        Texture2D matTex = null;
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Model))
        {
            // For models the indicator ends before the null check, so a file that fails to load
            // still clears it and stops the coroutine.
            model = LoadModel.GetModel(fn);                                   //加载选中文件中的模型
            HTTPEvents.EndWaitingHandle(true, string.Empty);
            if (model == null)
            {
                yield break;
            }
            UploadModelManager.Instance.model = model;                      //将模型赋值给当前查看的模型
            // Textures are matched to the model's materials right after loading, before editing
            // starts.
            SetImage(fn);                                                     //将贴图赋值
            model.AddComponent<ModelController>();
        }
        else
        {
            HTTPEvents.EndWaitingHandle(true, string.Empty);
            // Images are shown on a floor prefab whose material gets the image as its main
            // texture.
            model = Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
            UploadModelManager.Instance.model = model;
            matTex = TextureHelper.LoadTexture(fn);
            Material mat = model.GetComponent<MeshRenderer>().material;
            mat.SetTexture("_MainTex", matTex);
        }
        string signature = AssignMaterial.GetMd5(fn);
        // The server lookup and upload run asynchronously; the coroutine does not wait for them,
        // so the editor opens before the Guid is known.
        APIHelper.GetAssetFile(signature, (r, s) =>
        {
            if (s == HTTPStatus.Success)
            {
                if (r == null)
                {
                    byte[] fileBuffer = File.ReadAllBytes(fn);
                    string name = Path.GetFileName(fn);
                    APIHelper.UploadAssetFile(WebConfigHelper.Config.AssetPath, fileBuffer, 0, name, string.Empty, null, (result, status) =>
                    {
                        Debug.Log(result);
                        if (status == HTTPStatus.Success)
                        {
                            AddFiles(result);
                            // For maps the texture is named with the file's Guid once the upload
                            // returns.
                            if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
                            {
                                matTex.name = result.Guid;
                            }
                        }
                    });
                }
                else
                {
                    AddFiles(r);
                    if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
                    {
                        matTex.name = r.Guid;
                    }
                }
            }
        });

        // Layer, centre and child colliders are adjusted on the loaded object before it is handed
        // to the editor.
        UploadModelManager.Instance.SetAsGoodLayer(model);                     //设置当前模型层级
        UploadModelManager.Instance.RegulateCenter(model);                     //调整当前加载的模型中心点
        UploadModelManager.Instance.ClearChildCollider(model);                //清除当前上传模型的子级碰撞体

        // Started before the editor opens; after half a second it hides this view and fades in the
        // classify popup.
        StartCoroutine(ShowClassify());                                       //开启等待协成
        MaterialControl.EnterModelEditorView(UploadModelManager.Instance.model);
        // An empty Id marks the asset as new; the editor starts without the last edit's state, as
        // it does when opened on a listed asset (MyGoodView.EnterModleEdit).
        Singleton<ModelEditModel>.Instance.InitInfo();
        ModelRedoHelper.ClearInfo();
        UploadModelManager.Instance.personalAssetDetail.Id = string.Empty;
        // The editor reads the asset being edited from AssetEditorHelper, as after Open or Copy.
        AssetEditorHelper.AssetDetail = UploadModelManager.Instance.personalAssetDetail;
        UIManager.Instance.ShowUI(UIType.ModelEditView, null, 1);
    }

    //保存模型文件
    private void SaveMold()
    {
        // Copies the model into the temporary cache under its MD5 plus ".obj", and stops if that
        // copy already exists.
        string modelPath = UploadModelManager.Instance.ModelPath;    //拿到路径
        string path = modelPath.Replace("\\", "/").TrimEnd('/').ToLower();
        string[] dir = path.Split('/');
        int length = dir.Length;
        string md5 = AssignMaterial.GetMd5(modelPath) + ".obj";     //拿到MD5值
        // The material file is the path up to its first dot plus ".mtl", so "D:/a/Chair.obj" gives
        // "D:/a/Chair.mtl".
        string route = (UploadModelManager.Instance.ModelPath.Split('.'))[0] + ".mtl"; //拿到同名文件

        string uploadModelPath = MJPath.TemporaryCacheFilePath + "/Model/" + md5;
        
        if (File.Exists(uploadModelPath))
        {
            return;
        }

        if (!Directory.Exists(MJPath.TemporaryCacheFilePath + "/Model"))
        {
            Directory.CreateDirectory(MJPath.TemporaryCacheFilePath + "/Model");
        }

        File.Copy(modelPath, uploadModelPath, true);                     //将选中的个例文件复制到缓存  名字改为MD5
        // A model without a material file beside it is cached alone.
        if (!File.Exists(route))
        {
            return;
        }

        // The material copy takes the model's lower-cased base name, so "Chair.obj" is stored as
        // "chair.mtl".
        var modelPre = dir[length - 1].Split('.')[0];
        string xmlPath = MJPath.TemporaryCacheFilePath + "/Model/" + modelPre + ".mtl";
        File.Copy(route, xmlPath, true);
    }

    //等待操作，之后关闭该界面，打开分类界面
    IEnumerator ShowClassify()
    {
        yield return new WaitForSeconds(.5f);
        // The view is hidden first, then the popup fades in over half a second; raycasts are
        // enabled only when the fade ends.
        gameObject.SetActive(false);
        classifyCanvasGroup.DOFade(1, .5f).Play().OnComplete(() => { ViewGroup.blocksRaycasts = true; });
    }

    //人物分类界面点击关闭
    private void OnClassifyCloseClick()
    {
        // Closing the popup discards the loaded model, so the next upload loads the file again.
        Destroy(UploadModelManager.Instance.model);
        UploadModelManager.Instance.model = null;
        uploadBtnText.text = "重新上传";
        // The popup is turned off only after it has faded out.
        classifyCanvasGroup.DOFade(0, .5f).Play().OnComplete(() =>
        {
            classifyPopup.SetActive(false);
        });
    }


    //点击确定
    private void OnClassifyConfirmClick(int classifyId)
    {
    }

    /// <summary>
    /// Matches textures beside the model to its materials by file name: the name before its first
    /// dot is split on "_", the last part names the slot and every earlier part names a material.
    /// For example "wood_glass_nor.png" gives "wood" and "glass" a normal map with _NORMALMAP
    /// enabled.
    /// </summary>
    public void SetImage(string modelPath)
    {
        Dictionary<string, Material> meshList = new Dictionary<string, Material>();
        string path = FolderPath(modelPath);                                                                   //拿到贴图文件夹下某个贴图的路径（文件夹路径）
        AddMaterialList(meshList, UploadModelManager.Instance.model.transform);                                     //将模型上的材质存入Material数组中
        List<string> filelist = GetFileName(modelPath);                                                        //拿到当前文件夹中图片名
        for (int i = 0; i < filelist.Count; i++)
        {
            string fileName = filelist[i].Split('.')[0];
            string[] fileNameArray = fileName.Split('_');
            var length = fileNameArray.Length;
            // A name without "_" has no slot part and is skipped.
            if (length <= 1) continue;
            for (int k = 0; k < length - 1; k++)
            {
                // Material names are matched case-sensitively against the names collected by
                // AddMaterialList.
                if (meshList.ContainsKey(fileNameArray[k]))
                {

                    string type = string.Empty;
                    // The slot part is lower-cased, so "NOR" and "nor" both select the normal map.
                    var fileP = fileNameArray[length - 1].ToLower();
                    if (fileP.Equals("main"))
                    {
                        type = "_MainTex";
                    }
                    else if (fileP.Equals("nor"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_NORMALMAP");
                        type = "_BumpMap";
                    }
                    else if (fileP.Equals("ml"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_METALLICGLOSSMAP");
                        type = "_MetallicGlossMap";
                    }
                    else if (fileP.Equals("da"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_DETAIL_MULX2");
                        type = "_DetailAlbedoMap";
                    }
                    else if (fileP.Equals("danor"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_DETAIL_MULX2");
                        type = "_DetailNormalMap";
                    }
                    else if (fileP.Equals("sp"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_SPECGLOSSMAP");
                        type = "_SpecGlossMap";
                    }
                    else if (fileP.Equals("em"))
                    {
                        meshList[fileNameArray[k]].EnableKeyword("_EMISSION");
                        type = "_EmissionMap";
                    }
                    else if (fileP.Equals("ao"))
                    {
                        type = "_OcclusionMap";
                    }
                    else continue;
                    // Uses the first file of this name found anywhere under the model's folder.
                    LoadTex(Directory.GetFiles(path, filelist[i], SearchOption.AllDirectories)[0].Replace("\\", "/"), type, meshList[fileNameArray[k]], filelist[i]);
                }
            }
        }

    }

    //拿到贴图文件夹下某个贴图的路径（文件夹路径）
    private string FolderPath(string path)
    {
        string fileName;
        // Lower-cases the path and drops its last segment, so "C:\\Models\\Chair.obj" gives
        // "c:/models".
        string folderPath = path.Replace("\\", "/").TrimEnd('/').ToLower();
        string[] dir = folderPath.Split('/');
        fileName = dir[0];
        for (int i = 1; i < dir.Length - 1; i++)
        {
            fileName += "/" + dir[i];
        }
        return fileName;
    }

    private void LoadTex(string path, string type, Material mat, string fileName)
    {
        Texture2D matTex;

        string tempPath = "file:///" + path;

        #region 将贴图缓存并转变为boj

        MJTextureLoader loader = new MJTextureLoader(null, true, null, null);
        // The callback gets the loaded texture; the texture's MD5 decides whether a cached texture
        // is reused.
        matTex = loader[tempPath, (t) =>
        {
            matTex = t;
            string md5 = AssignMaterial.GetMd5(path);
            if (!UploadModelManager.Instance.TexCache.ContainsKey(md5))
            {
                matTex.name = md5;
                // Normal maps are rebuilt so that red, green and blue take the source's green and
                // alpha takes the source's red; a pixel (0.8, 0.4, 0.1, 1) becomes (0.4, 0.4, 0.4,
                // 0.8).
                if (type.Equals("_BumpMap") || type.Equals("_DetailNormalMap"))
                {
                    var normalMap = new Texture2D(matTex.width, matTex.height, TextureFormat.ARGB32, true);
                    Color p, normalMapPixel;
                    p = new Color();
                    normalMapPixel = new Color();
                    for (int x = 0; x < matTex.width; x++)
                    {
                        for (int y = 0; y < matTex.height; y++)
                        {
                            p = matTex.GetPixel(x, y);
                            normalMapPixel.r = p.g;
                            normalMapPixel.b = p.g;
                            normalMapPixel.g = p.g;
                            normalMapPixel.a = p.r;
                            normalMap.SetPixel(x, y, normalMapPixel);
                        }
                    }
                    normalMap.Apply();
                    normalMap.name = md5 + "_nor";
                    mat.SetTexture(type, normalMap);
                    // The rebuilt texture, not the loaded one, is what gets cached.
                    matTex = normalMap;
                }
                else
                {
                    mat.SetTexture(type, matTex);
                }
                // The cached copy keeps the source extension and sits in the "Model" folder of the
                // temporary cache.
                string folder = MJPath.TemporaryCacheFilePath + "Model";
                // The cached file keeps the file's extension, so
                // "c:/m/wood_main.jpg" is stored as md5 + ".jpg".
                string k = MJPath.TemporaryCacheFilePath + "Model/" + md5 + Path.GetExtension(path);
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.Copy(path, k, true);                                 //将选中的个例文件复制到缓存  名字改为MD5
                if (!UploadModelManager.Instance.TexCache.ContainsKey(md5))
                {
                    // The texture is added to both TexCache and Tex under the same MD5 key.
                    UploadModelManager.Instance.TexCache.Add(md5, matTex);
                    UploadModelManager.Instance.Tex.Add(md5, matTex);
                }
            }
            else
            {
                // A texture already cached by MD5 is reused without copying or rebuilding.
                mat.SetTexture(type, UploadModelManager.Instance.TexCache[md5]);
            }
            #endregion
        }, false, Priority.Normal, PlaceHolderType.X1x1];

    }

    //获取贴图文件名
    private List<String> GetFileName(string path)
    {
        List<String> list = new List<string>();
        string fileName;
        // Finds the folder the same way as FolderPath, then lists every file below it.
        string folderPath = path.Replace("\\", "/").TrimEnd('/').ToLower();
        string[] dir = folderPath.Split('/');
        fileName = dir[0];
        for (int i = 1; i < dir.Length - 1; i++)
        {
            fileName += "/" + dir[i];
        }

        string filePath = fileName;
        if (Directory.Exists(filePath))
        {
            DirectoryInfo dInfo = new DirectoryInfo(filePath);
            FileInfo[] files = dInfo.GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < files.Length; i++)
            {
                // Only names ending in lower-case ".jpg" or ".png" are kept; the folder not
                // existing gives an empty list.
                if (files[i].Name.EndsWith(".meta")) continue;
                if (files[i].Name.EndsWith(".jpg") || files[i].Name.EndsWith(".png"))
                {
                    list.Add(files[i].Name);
                }
            }
        }
        return list;

    }

    //添加到Material字典中
    private void AddMaterialList(Dictionary<string, Material> meshList, Transform mouldMeshItem)
    {
        MeshRenderer checkItemList = mouldMeshItem.GetComponent<MeshRenderer>();
        if (checkItemList != null)
        {
            AddMaterial(checkItemList, meshList);
        }
        for (int i = 0; i < mouldMeshItem.childCount; i++)
        {
            Transform mouldItem = mouldMeshItem.GetChild(i);
            AddMaterialList(meshList, mouldItem);
        }
    }

    //将模型的children上的Material赋值
    public void AddMaterial(MeshRenderer checkItemList, Dictionary<string, Material> modelData)
    {
        // Renderers without a shared material are skipped; the shared one is stored, so textures
        // set on it affect every user of that material.
        if (checkItemList.sharedMaterial == null)
        {
            return;
        }
        string checkMatName = checkItemList.sharedMaterial.name;
        // The name is cut at its first space, so "Wood (Instance)" is stored as "Wood".
        if (checkMatName.Contains(" "))
        {
            checkMatName = checkItemList.sharedMaterial.name.Split(' ')[0];
        }
        // When two renderers use the same name, the first one found is kept.
        if (modelData.ContainsKey(checkMatName))
        {
            return;
        }
        modelData.Add(checkMatName, checkItemList.sharedMaterial);
    }
}
