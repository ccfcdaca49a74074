/*
 * Unity view for the upload panel. It finds its widgets by child path, rebuilds one row per model
 * item each time it is enabled, destroys them when disabled, and repaints a row whenever
 * UploadResourceModel raises OnProgress. Rows in itemViews follow ResourceItemList order, so the
 * index in a progress event selects the row directly. While enabled, Update asks the model every
 * two seconds to poll the server for items still being processed.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UploadResourceView : ViewPresenter
{
    /// <summary>
    /// 上传界面背景
    /// </summary>
    public Image _uploadModelBack;

    public Button _videoCourse;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button _closeBtn;
    /// <summary>
    /// 模型上传
    /// </summary>
    public Button _uploadModel;
    /// <summary>
    /// 模型数量
    /// </summary>
    public Text _uploadModelNum;
    /// <summary>
    /// 图片上传
    /// </summary>
    public Button _uploadImage;

    /// <summary>
    /// 上传资源数量
    /// </summary>
    public Text _uploadImageNum;
    /// <summary>
    /// 资源item
    /// </summary>
    public GameObject _resourceItem;
    /// <summary>
    /// 上传列表
    /// </summary>
    public ScrollRect _scrollView;
    /// <summary>
    /// 无数据图片
    /// </summary>
    public Image _noData;

    //每帧间隔
    private float lastTime = 0;
    /// <summary>
    /// Time.time values used to space polls at least two seconds apart.
    /// </summary>
    private float curTime = 0;

    /// <summary>
    /// Row counts by type, shown as "(n)" in the labels; house uploads count as models.
    /// </summary>
    public int modelNum;
    public int imageNum;
    public Button _uploadHouse;
    /// <summary>
    /// 资源itemView列表
    /// </summary>
    public List<ResourceItemView> itemViews;

    /// <summary>
    /// These child paths must match the panel's hierarchy; a missing child gives a null from Find
    /// and the GetComponent call on it throws.
    /// </summary>
    protected override void WhenAwake()
    {
        _uploadModelBack = transform.Find("UploadModelBack").GetComponent<Image>();
        _videoCourse = transform.Find("UploadModelBack/VideoCourse").GetComponent<Button>();
        _closeBtn = transform.Find("UploadModelBack/CloseBtn").GetComponent<Button>();
        _uploadModel = transform.Find("UploadModelBack/UploadModel").GetComponent<Button>();
        _uploadModelNum = transform.Find("UploadModelBack/UploadModelNum").GetComponent<Text>();
        _uploadImage = transform.Find("UploadModelBack/UploadImage").GetComponent<Button>();
        _uploadImageNum = transform.Find("UploadModelBack/UploadImageNum").GetComponent<Text>();
        _resourceItem = transform.Find("UploadModelBack/ResourceItem").gameObject;
        _scrollView = transform.Find("UploadModelBack/ScrollView").GetComponent<ScrollRect>();
        _noData = transform.Find("UploadModelBack/NoData").GetComponent<Image>();
        _uploadHouse = transform.Find("UploadModelBack/UploadHouse").GetComponent<Button>();
        itemViews = new List<ResourceItemView>();
    }

    protected override void WhenStart()
    {
        base.WhenStart();
        // The house button also gets a guide-tip action that opens the QR code view with the
        // purchase link.
        GuideTipsBoxManager.RegisterAction(_uploadHouse.transform, () => Singleton<UIManager>.Instance.ShowUI(UIType.QrCodeView,null, UserHelper.PurchaseLink), null, null);
    }

    /// <summary>
    /// 删除资源itemView
    /// </summary>
    /// <param name="resourceItemView"></param>
    public void DeleteResourceItemView(ResourceItemView resourceItemView)
    {
        //删除item
        Singleton<UploadResourceModel>.Instance.DeleteResource(itemViews.IndexOf(resourceItemView));
        //清空itemview
        itemViews.Remove(resourceItemView);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // The counters restart at zero because rows are rebuilt from the whole model list on every
        // enable.
        modelNum = 0;
        imageNum = 0;

        for (int i = 0; i < Singleton<UploadResourceModel>.Instance.ResourceItemList.Count; i++)
        {
            GameObject resourseItem = GameObject.Instantiate<GameObject>(_resourceItem);
            resourseItem.transform.SetParent(_scrollView.content);
            // Each new row goes to the top, so the last item appears first, as CreatItem arranges
            // it, while itemViews keeps model order.
            resourseItem.transform.SetAsFirstSibling();
            resourseItem.transform.localPosition = Vector3.zero;
            resourseItem.transform.localScale = Vector3.one;
            resourseItem.SetActive(true);
            ResourceItemView itemView = resourseItem.GetComponent<ResourceItemView>();
            ResourceItem item = Singleton<UploadResourceModel>.Instance.ResourceItemList[i];
            if (item.ImageType.Equals("model"))
            {
                modelNum++;
            }
            else
            {
                imageNum++;
            }
            // UpdateItemView paints the item's stored state, so progress made while the panel was
            // hidden appears here.
            UpdateItemView(item, itemView);
            itemViews.Add(itemView);
            if (Singleton<UploadResourceModel>.Instance.GetResourceNum() > 0)
            {
                _noData.gameObject.SetActive(false);
            }
        }
        _uploadModelNum.text = "(" + modelNum + ")";
        _uploadImageNum.text = "(" + imageNum + ")";
    }

    private void OnEnable()
    {
        // Rows are built before subscribing, so events arriving afterwards find them in place.
        Init();
        Singleton<UploadResourceModel>.Instance.OnProgress += OnProgressAction; ;
    }

    private void OnDisable()
    {
        // Rows are destroyed and the handler removed together. The model keeps its items, and Init
        // redraws them on the next enable.
        foreach (ResourceItemView view in itemViews)
        {
            Destroy(view.gameObject);
        }

        itemViews.Clear();
        Singleton<UploadResourceModel>.Instance.OnProgress -= OnProgressAction; ;
    }

    private void OnProgressAction(int index, ResourceItem value)
    {
        ShowItemDetail(index, value);
    }

    private void ShowItemDetail(int index, ResourceItem value)
    {
        ResourceItem item = value;
        // Out-of-range indexes, including -1 for a deleted item, are ignored.
        if (itemViews != null && itemViews.Count > index && index >= 0)
        {
            ResourceItemView itemView = itemViews[index];
            UpdateItemView(item, itemView);
        }
    }

    /// <summary>
    /// Status codes: 3 (processing) and 4 (waiting) disable the button, and 5 (done) enables it
    /// labelled 编辑. Below 0 is an error and shows the warning icon; only -3 (processing failed)
    /// also adds the tips tooltip and re-enables the button.
    /// </summary>
    private void UpdateItemView(ResourceItem item, ResourceItemView itemView)
    {
        if (item.ImageType.Equals("model"))
        {
            itemView.texImage.gameObject.SetActive(false);
        }
        else
        {
            itemView.modelImage.gameObject.SetActive(false);
        }
        itemView.sigh.gameObject.SetActive(false);
        itemView.fileNameAndSize.text = item.fileNameAndSize;
        if (item.inHandle != string.Empty)
        {
            itemView.inHandle.gameObject.SetActive(true);
            itemView.inHandle.text = item.inHandle;
        }
        else
        {
            itemView.inHandle.gameObject.SetActive(false);
        }
        // -1 is the model's signal that the upload step is over, so the bar and percentage are
        // hidden.
        if (item.uploadProgress == -1)
        {
            itemView.uploadProgress.gameObject.SetActive(false);
            itemView.progressBar.gameObject.SetActive(false);
        }
        else
        {
            itemView.uploadProgress.gameObject.SetActive(true);
            itemView.progressBar.gameObject.SetActive(true);
            // The percentage is truncated, so 0.456 shows as 45%.
            itemView.uploadProgress.text = ((int)(item.uploadProgress * 100)).ToString() + "%";
            itemView.progressBar.value = item.uploadProgress;

        }
        if (item.status == 3 || item.status == 4)
        {
            itemView.operationBtn.interactable = false;
            itemView.operationBtn.GetComponentInChildren<Text>().color = new Color(0.4f, 0.4f, 0.4f, 0.5f);

        }
        else if (item.status == 5)
        {
            itemView.operationBtn.interactable = true;
            itemView.operationBtn.GetComponentInChildren<Text>().text = "编辑";
            itemView.operationBtn.GetComponentInChildren<Text>().color = new Color(1f, 0.549f, 0.078f, 1f);
        }
        else if (item.status < 0)
        {
            itemView.sigh.gameObject.SetActive(true);
            if (item.status == -3)
            {
                UITipListener.Get(itemView.inHandle.gameObject).SetTextInfo(item.tips, 1f);
                itemView.operationBtn.interactable = true;
                itemView.operationBtn.GetComponentInChildren<Text>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
            }
        }
    }

    private void Update()
    {
        curTime = Time.time;
        // Time.time is scaled game time; lastTime starts at 0, so the first poll comes two seconds
        // in.
        if (curTime - lastTime >= 2)
        {
            lastTime = curTime;
            Singleton<UploadResourceModel>.Instance.GetWaitGetListStatus();
        }
    }
}
