/*
 * Drives the upload panel. Each of the three upload buttons opens a file dialog. CreatItem then
 * checks the chosen file against a per-button size limit, adds a row to the panel's scroll list
 * and hands a ResourceItem to the UploadResourceModel singleton, which starts or queues the
 * upload. Rows are appended to the view's itemViews in the same order the model appends items, so
 * an index in one list names the same upload in the other; GetIndex and deletion rely on that.
 * SetView must run before any button is clicked, since it stores the view and attaches every
 * handler.
 */
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class UploadResourceController : UIController
{
    /// <summary>
    /// 上传资源界面
    /// </summary>
    private UploadResourceView uploadResourceView;
    /// <summary>
    /// 文件信息
    /// </summary>
    private FileInfo fileInfo;
    /// <summary>
    /// Holds the paths chosen by the last dialog; each click clears it and adds one path, and
    /// CreatItem then walks it.
    /// </summary>
    private List<string> fileNameList = new List<string>();

    public UploadResourceController() : base(UIType.UploadResourceView, UILayer.Top, UIDepth.Forward)
    {

    }

    public override void PassValue(object[] args)
    {
        base.PassValue(args);
    }
    /// <summary>
    /// Position of a row in itemViews, which is also the position of its item in the model's list.
    /// A row not in the list also yields 0, the same as the first row.
    /// </summary>
    public int GetIndex(ResourceItemView item)
    {
        if (uploadResourceView.itemViews.Contains(item))
        {
            // 获取item在列表中的序号  
            return uploadResourceView.itemViews.IndexOf(item);

        }
        return 0;
    }

    protected override void SetView()
    {
        base.SetView();
        // Every later handler reads uploadResourceView, so this cast must yield the
        // UploadResourceView this controller was built for.
        uploadResourceView = view as UploadResourceView;
        UIClickListener.Get(uploadResourceView._uploadModel.gameObject).ClickHandler += OnUploadModelBtnClick;
        UIClickListener.Get(uploadResourceView._uploadImage.gameObject).ClickHandler += OnUploadImageBtnClick;
        uploadResourceView._uploadHouse.onClick.AddListener(OnUploadHouseBtnClick);
        UIClickListener.Get(uploadResourceView._closeBtn.gameObject).ClickHandler += OnCloseBtnClick;
        UIClickListener.Get(uploadResourceView._videoCourse.gameObject).ClickHandler += OnVideoCourseClick;
    }


    private void OnCloseBtnClick(GameObject obj)
    {
        Singleton<UIManager>.Instance.HideUI(UIType.UploadResourceView);
    }

    private void OnVideoCourseClick(GameObject obj)
    {
        ConfigHelper.OpenURL("http://tutorial.example/jc.html");
    }


    /// <summary>
    /// 删除单个上传资源
    /// </summary>
    public void OnDeleteItem(ResourceItemView resourceItemView)
    {
        // The view removes the item from the model before dropping the row, so the count checked
        // next already excludes it; at 0 the empty-list image is shown again.
        uploadResourceView.DeleteResourceItemView(resourceItemView);
        if (Singleton<UploadResourceModel>.Instance.GetResourceNum() == 0)
        {
            uploadResourceView._noData.gameObject.SetActive(true);
        }
    }

    private void OnUploadModelBtnClick(GameObject obj)
    {
        fileNameList.Clear();
        // The filter is a description and a semicolon-separated pattern list joined by \0, the
        // Windows dialog filter format.
        fileNameList.Add(FileBrowser.OpenFileDialog("模型文件(*.fbx,*.max,*.skp,*.obj)\0*.fbx;*.max;*.skp;*.unitypackage;*.obj;*.dae", "打开"));
        CreatItem("model", 100);
    }

    private void OnUploadImageBtnClick(GameObject obj)
    {
        fileNameList.Clear();
        fileNameList.Add(FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开"));
        CreatItem("image", 10);
    }

    private void OnUploadHouseBtnClick()
    {
        fileNameList.Clear();
        fileNameList.Add(FileBrowser.OpenFileDialog("模型文件(*.fbx,*.max,*.skp,*.obj)\0*.fbx;*.max;*.skp;*.unitypackage;*.obj;*.dae", "打开"));
        // House uploads take the same model path and model counter, only with a 1000 MB limit
        // instead of 100.
        CreatItem("model", 1000);
    }

    /// <summary>
    /// maxSize is in megabytes of 1024 × 1024 bytes, and imageType is "model" or "image". A file
    /// over the limit is reported and skipped; any other file gets a row and is passed to the
    /// model.
    /// </summary>
    private void CreatItem(string imageType, float maxSize)
    {
        for (int i = 0; i < fileNameList.Count; i++)
        {
            // A null or empty entry is skipped without a row or an error.
            if (fileNameList[i] == null || fileNameList[i] == string.Empty)
            {
                continue;
            }

            fileInfo = new FileInfo(fileNameList[i]);

            // The cast to int limits lengths to about 2 GB; the size checks below read the full
            // length, so a larger file is refused before len is used.
            int len = (int)fileInfo.Length;

            // Example: a 157,286,400-byte file is 150 MB, over the 100 MB model limit, so it is
            // refused, but it passes the 1000 MB house limit. A 12 MB file fails the 10 MB image
            // limit below.
            if (Math.Round(fileInfo.Length / Mathf.Pow(1024, 2), 3) > maxSize && imageType.Equals("model"))
            {
                Debug.Log("所上传模型大小限制在" + 100 + "M以内");
                HTTPEvents.ErrorHandle(-1, InfoStr.Model_Beyond_The_Limit);
                continue;
            }
            else if (Math.Round(fileInfo.Length / Mathf.Pow(1024, 2), 3) > maxSize && imageType.Equals("image"))
            {
                Debug.Log("所上传图片大小限制在" + 10 + "M以内");
                HTTPEvents.ErrorHandle(-1, InfoStr.Image_Beyond_The_Limit);
                continue;
            }

            GameObject resourseItem = GameObject.Instantiate<GameObject>(uploadResourceView._resourceItem);
            resourseItem.transform.SetParent(uploadResourceView._scrollView.content);
            // The first-sibling position shows the newest row at the top, while itemViews still
            // gets it at the end.
            resourseItem.transform.SetAsFirstSibling();
            resourseItem.transform.localPosition = Vector3.zero;
            resourseItem.transform.localScale = Vector3.one;
            resourseItem.SetActive(true);
            ResourceItemView itemView = resourseItem.GetComponent<ResourceItemView>();

            if (imageType.Equals("model"))
            {
                itemView.texImage.gameObject.SetActive(false);
            }
            else
            {
                itemView.modelImage.gameObject.SetActive(false);
            }
            itemView.fileNameAndSize.text = GetNameAndSize(fileNameList[i], len);
            // The row joins itemViews before the model receives the item, keeping both lists the
            // same length and in the same order.
            uploadResourceView.itemViews.Add(itemView);
            ResourceItem resourceItem = new ResourceItem();
            resourceItem.ImageType = imageType;
            resourceItem.length = len;
            resourceItem.fileNameAndSize = itemView.fileNameAndSize.text;
            resourceItem.path = fileNameList[i];
            Singleton<UploadResourceModel>.Instance.AddResourceItem(resourceItem);
            if (Singleton<UploadResourceModel>.Instance.GetResourceNum() > 0)
            {
                uploadResourceView._noData.gameObject.SetActive(false);
            }
            if (imageType.Equals("model"))
            {
                // These counters feed the "(n)" labels; Init recomputes them when the panel is
                // shown again.
                uploadResourceView.modelNum++;
                uploadResourceView._uploadModelNum.text = "(" + uploadResourceView.modelNum + ")";
            }
            else
            {
                uploadResourceView.imageNum++;
                uploadResourceView._uploadImageNum.text = "(" + uploadResourceView.imageNum + ")";
            }

        }
    }

    /// <summary>
    /// Example: "D:\m\chair.v2.fbx" with 1,500,000 bytes takes the text before the first dot,
    /// "chair", passed through StringUtility.GetString(…, 20, true). The size gives 1,500,000 /
    /// 1,048,576 rounded to 1.431, so the result is that name, four spaces and "1.431 M".
    /// </summary>
    private string GetNameAndSize(string path, int Length)
    {
        string namestr = StringUtility.GetString(Path.GetFileName(path).Split('.')[0], 20, true);
        string lengthstr = Math.Round(Length / Mathf.Pow(1024, 2), 3) + " M";
        path = namestr + "    " + lengthstr;
        return path;
    }
}
