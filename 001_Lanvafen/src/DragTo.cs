/*
 * Lets an image piece be dragged between numbered slots that sit directly under the TextureGroup
 * panel. On press, the piece leaves its slot and becomes a child of the panel, and it then follows
 * the pointer by a fixed offset. While it is dragged, MovePicture shifts neighbouring pieces one
 * slot at a time so that the empty slot moves toward the slot number in TextureCell.publiNumber.
 * downNumber tracks that empty slot, and on release the piece drops into it. The Mask child stays
 * active during the gesture, and the piece's own raycasts are off until release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class DragTo : MonoBehaviour, IPointerDownHandler, IDragHandler, IEndDragHandler,IPointerUpHandler {
    // 拖动对象
    private RectTransform t;
    // 如果你不是在画布的中心点按下的鼠标
    // 那么UI拖动对象的锚点会与鼠标点击的位置重合
    // 拖动的偏移量(鼠标在空间中的位置 - UI拖动对象的坐标)
    private Vector2 offset;
    //鼠标按下的时候标记一下 方便移动图片时候进行判断
    public int downNumber;
    // 画布的变换组件
    private RectTransform panelRectTransform;
    /// <summary>
    /// Refers to the same object as panelRectTransform; slots are found by name among its direct
    /// children.
    /// </summary>
    private Transform panelTrans;
    //鼠标按这碎片的编号
    public int Id;

    private GameObject frame, mask;

    // Use this for initialization
    void Start () {
        // 拖动区域就是对象本身
        t = transform as RectTransform;
        // 获取画布的变换组件
        panelRectTransform = GameObject.Find("TextureGroup").transform as RectTransform;
        panelTrans = panelRectTransform;
        //获取边框以及遮罩层
        frame = transform.Find("Frame").gameObject;
        mask = transform.Find("Mask").gameObject;
	}
    //鼠标按下判定鼠标按在那块碎片上
    public void OnPointerDown(PointerEventData eventData)
    {
        //打开碎片 拖动的遮罩层 让鼠标事件仅在画布（canvas）上响应；
        if (!mask.activeSelf)
        {
            mask.SetActive(true);
        }
        // Slots are named by their index, so the parent's name is parsed as the slot number; a
        // name that is not an integer makes int.Parse throw.
        downNumber = int.Parse(transform.parent.name);
        //让当前拖动的碎片显示在最上层
	    t.transform.SetParent(panelTrans);
        t.SetAsLastSibling();
        // 将鼠标的屏幕坐标转换成画布(img)中的二维点
        // ScreenPointToLocalPointInRectangle
        // eventData.position 鼠标在屏幕上的二维坐标
        // out 变量   这个二维点在大界面中的位置
        Vector2 point;
        // 当你把屏幕坐标转换成对象中的一个二维坐标的时候
        // 传递一个摄像机
        // 如果画布背景是屏幕覆盖，那么传递一个null
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out point))
        {
            // 拖动的偏移量(鼠标在空间中的位置 - UI拖动对象的坐标)
            offset = t.anchoredPosition - point;
        }
        //按下的时候关闭射线检测 不然会遇上下层图片的射线检测发生混淆
        GetComponent<RawImage>().raycastTarget = false;
    }
    //松开拖动的图片
    public void OnPointerUp(PointerEventData eventData)
    {
        //关闭拖动的图片
        if (mask.activeSelf)
        {
            mask.SetActive(false);
        }
        //获取到标记的鼠标按下时的一个位置
        Transform downTransform = panelTrans.Find(downNumber.ToString());
        t.transform.SetParent(downTransform);
        // Zero anchoredPosition snaps the piece onto the anchor of its new slot.
        t.anchoredPosition = Vector2.zero;
        //松开鼠标的时候打开射线检测 不然会遇上下层图片的射线检测发生混淆
        GetComponent<RawImage>().raycastTarget = true;
    }
    // 拖动中
    public void OnDrag(PointerEventData eventData)
    {
        if (!mask.activeSelf)
        {
            mask.SetActive(true);
        }
        //鼠标在画布上的二维坐标
        Vector2 point;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, eventData.position, eventData.pressEventCamera, out point))
        {
            // Example: with the piece at (100,50) and the pointer pressed at (110,40), offset is
            // (-10,10); if the pointer moves to (200,40), the piece goes to (190,50), keeping the
            // grabbed point under the pointer.
            t.anchoredPosition = point + offset;
        }
        //拖动时候调用交换碎片的函数
        MovePicture(downNumber, TextureCell.publiNumber);
    }
    //交换碎片
    public void MovePicture(int from, int to)
    {
        //如果你是原来的碎片 return 去
        if (from == to) return;
        // Example: from 2 to 5 moves the pieces in slots 3, 4 and 5 into slots 2, 3 and 4, leaving
        // downNumber at 5; the dragged piece belongs to no slot during the drag, so slot "from" is
        // the gap.
        if (from < to)
        {
            for (int i = from; i < to; i++)
            {
                Transform downTransform = panelTrans.Find(i.ToString());
                int count = panelTrans.Find((i + 1).ToString()).transform.childCount;
                if (count != 0)//为 0 表示原来位置为空 不需要交换碎片
                {
                    Transform TransformsRrc = panelTrans.Find((i + 1).ToString()).transform.GetChild(0);
                    RectTransform rectTransform = TransformsRrc as RectTransform;
                    // The shifted piece cannot be dragged or hit by raycasts until its tween
                    // completes.
                    rectTransform.GetComponent<DragTo>().enabled = false;
                    rectTransform.GetComponent<RawImage>().raycastTarget = false;
                    // Keeping the world position makes DOAnchorPos slide the piece over 0.4 s from
                    // where it was to the centre of its new slot.
                    TransformsRrc.SetParent(downTransform, true);
                    //添加动画让图片在交换的时候等于原来的位置
                    rectTransform.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() => {
                        rectTransform.GetComponent<DragTo>().enabled = true;
                        rectTransform.GetComponent<RawImage>().raycastTarget = true;
                    });
                    // The gap moves one step per filled slot, so the next OnDrag starts from here
                    // and returns early once it reaches the target.
                    downNumber = i + 1;
                }

            }
        }
        if (from > to)
        {
            // Mirror of the loop above: pieces in slots from-1 down to "to" each move up one slot,
            // and the gap moves downward.
            for (int i = from; i > to; i--)
            {
                Transform downTransform = panelTrans.Find(i.ToString());
                int count = panelTrans.Find((i - 1).ToString()).transform.childCount;
                if (count != 0)//为 0 表示原来位置为空 不需要交换碎片
                {
                    Transform TransformsRrc = panelTrans.Find((i - 1).ToString()).transform.GetChild(0);
                    RectTransform rectTransform = TransformsRrc as RectTransform;
                    rectTransform.GetComponent<DragTo>().enabled = false;
                    rectTransform.GetComponent<RawImage>().raycastTarget = false;
                    TransformsRrc.SetParent(downTransform, true);
                    //添加动画让图片在交换的时候等于原来的位置
                    rectTransform.DOAnchorPos(Vector2.zero, 0.4f).Play().OnComplete(() => {
                        rectTransform.GetComponent<DragTo>().enabled = true;
                        rectTransform.GetComponent<RawImage>().raycastTarget = true;
                    });
                    downNumber = i - 1;
                }

            }
        }
    }
    //鼠标移开时候关闭让鼠标事件仅在画布（canvas）上响应；
    public void OnEndDrag(PointerEventData eventData)
    {
        if (mask.activeSelf)
        {
            mask.SetActive(false);
        }
    }

    #region 鼠标移入移出时候加边框细节
    /// <summary>
    /// Hover feedback: the Frame child is switched on or off only when its state would actually
    /// change.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!frame.activeSelf)
        {
            frame.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (frame.activeSelf)
        {
            frame.SetActive(false);
        }
    }
    #endregion
}
