/*
 * Drives one upload slot of the panorama panel. The add button lets the user pick an image file,
 * shows it in the RawImage and records its bytes in UploadPnaPictureModel under posName; the
 * delete button undoes this. Both then call back with the slot's type so the controller can lock
 * or unlock the other panels. FillInfo must run before either button is clicked, since type and
 * posName come only from it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于贴全景图的盒子
/// </summary>
public class UploadPanItem : MonoBehaviour
{
    public RawImage rawImage;

    private Button corssAddBtn;
    private Button corssSubBtn;

    private int type;     //记录全景图类型
    private string posName; //位置名称

    public Action<int> selectAction;
    public Action<int> deleteAction;

    private Vector3 startSize;

    private void Awake()
    {
        rawImage = transform.GetComponent<RawImage>();
        rawImage.color = new Color(1, 1, 1, 0);

        corssAddBtn = transform.Find("CorssAddBtn").GetComponent<Button>();
        corssSubBtn = transform.Find("CorssSubBtn").GetComponent<Button>();

        corssAddBtn.onClick.AddListener(CorssAddBtnClick);
        corssSubBtn.onClick.AddListener(CorssSubBtnClick);
        corssSubBtn.gameObject.SetActive(false);

        // Size of the grandparent rect before any resize; only cross slots (type 3) change or
        // restore it.
        startSize = (transform.parent.parent as RectTransform).sizeDelta;
    }

    /// <summary>
    /// 记录信息
    /// </summary>
    public void FillInfo(int type, string posName, Action<int> selectAction, Action<int> deleteAction)
    {
        this.deleteAction = deleteAction;
        this.selectAction = selectAction;
        this.type = type;
        this.posName = posName;
    }

    /// <summary>
    /// 删除按钮点击
    /// </summary>
    private void CorssSubBtnClick()
    {
        Debug.Log("删除按钮的点击");
        rawImage.color = new Color(1, 1, 1, 0);
        // The displayed texture is the only copy this slot holds, so it is destroyed here; the
        // recorded bytes are cleared separately in the model.
        Destroy(rawImage.texture);
        rawImage.texture = null;
        corssAddBtn.gameObject.SetActive(true);
        corssSubBtn.gameObject.SetActive(false);

        Singleton<UploadPnaPictureModel>.Instance.RemoveTextureInfo(posName);
        //回调委托
        if (deleteAction != null)
        {
            deleteAction(type);
        }

        //还原大小
        if (type == 3)
        {
            (transform.parent.parent as RectTransform).sizeDelta = startSize;
        }
    }

    /// <summary>
    /// 添加按钮点击
    /// </summary>
    private void CorssAddBtnClick()
    {
        Debug.Log("添加按钮的点击");
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "上传");
        // A cancelled dialog gives an empty path and leaves the slot and the model unchanged.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        rawImage.color = new Color(1, 1, 1, 1);
        rawImage.texture = CreateTextrue(path);

        // The file is read again here, so the model keeps the original file bytes rather than the
        // decoded texture.
        Singleton<UploadPnaPictureModel>.Instance.RecordTexture(type, posName, path);

        corssAddBtn.gameObject.SetActive(false);
        corssSubBtn.gameObject.SetActive(true);
        //回调委托
        if (selectAction != null)
        {
            selectAction(type);
        }
    }

    private Texture2D CreateTextrue(string filePath)
    {
        Debug.Log("sss " + type);
        byte[] bytes = System.IO.File.ReadAllBytes(filePath);
        // LoadImage replaces the 1 by 1 placeholder with the decoded image's size. Clamp stops
        // edge pixels from wrapping round to the opposite side when sampled.
        Texture2D texture = new Texture2D(1, 1, TextureFormat.DXT5, false);
        ImageConversion.LoadImage(texture, bytes);
        texture.wrapMode = TextureWrapMode.Clamp;

        if (type == 3)
        {
            ChangeRectSize(texture);
        }

        return texture;
    }

    public void ChangeRectSize(Texture2D t2d)
    {
        // Resizes the grandparent rect to match a cross layout. 1:6 divides the current width by 6
        // (600 by 400 becomes 100 by 400). 2:3 sets the width to two thirds of the height (height
        // 600 gives width 400). 6:1 sets the height to the width over 6. 3:2 restores startSize,
        // and other ratios change nothing.
        float rate = t2d.width * 1f / t2d.height;
        RectTransform rectTransform = transform.parent.parent as RectTransform;
        //1:6
        if (rate <= 0.26666668f && rate >= 0.06666666f)
        {
            rectTransform.sizeDelta = new Vector3(rectTransform.sizeDelta.x * 1f / 6f, rectTransform.sizeDelta.y);
        }
        //3:2
        else if (rate <= 1.6f && rate >= 1.4f)
        {
            rectTransform.sizeDelta = startSize;
        }
        //2:3
        else if (rate <= 0.76666665f && rate >= 0.56666666f)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.y * 2 / 3, rectTransform.sizeDelta.y);
        }
        //6:1
        else if (rate <= 6.1f && rate >= 5.9f)
        {
            rectTransform.sizeDelta = new Vector3(rectTransform.sizeDelta.x, rectTransform.sizeDelta.x / 6);
        }
    }

    private void OnDestroy()
    {
        if (rawImage)
        {
            // Frees a texture still shown when the slot goes away.
            DestroyImmediate(rawImage.texture);
        }
    }
}
