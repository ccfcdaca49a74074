/*
 * Lays out options of varying width left to right in rows inside the bar, with a flag placed just
 * after the last option and removed options parked under a pool child for reuse. GetNewOption
 * takes a pooled or new instance and parents it to the bar, then AddOptionToBar places it at
 * nextOptionPos and moves the flag. DeleteOption pools an option and reflows the ones after it.
 * Start must run before any of these.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 底部选项栏
/// </summary>
public class OptionBar : MonoBehaviour
{
    public float spacingX;
    public float spacingY;
    public RectTransform flag;
    public GameObject option;
    public Transform poolRoot;  //存放多余的option

    

    private float flagWidth;
    private float optionHeight; //option选项的高度
    private float rowWidth; //一行的宽度
    private List<RectTransform> optionPool; //选项对象池
    /// <summary>
    /// Cursor for the next added option: x grows by width plus spacingX per option and resets to 0
    /// on a new row, while y drops by optionHeight plus spacingY.
    /// </summary>
    private Vector2 nextOptionPos;

    // Start is called before the first frame update
    void Start()
    {
        nextOptionPos = Vector2.zero;
        flagWidth = flag.sizeDelta.x;
        optionPool = new List<RectTransform>();
        optionHeight = option.GetComponent<RectTransform>().sizeDelta.y;
        rowWidth = GetComponent<RectTransform>().sizeDelta.x;
        // The public poolRoot is replaced here by the child named Pool, which must exist under the
        // bar.
        poolRoot = transform.Find("Pool");
    }

    /// <summary>
    /// 删除一个选项
    /// </summary>
    /// <param name="option"></param>
    /// <param name="isAnim"></param>
    public void DeleteOption(RectTransform option,bool isAnim = true)
    {
        // Moving the flag and pool to the end keeps them behind every option, so once the deleted
        // option leaves, children 0 to childCount-3 are exactly the remaining options.
        flag.SetAsLastSibling();
        poolRoot.SetAsLastSibling();
        Vector2 deleletePos = new Vector2(option.anchoredPosition.x, option.anchoredPosition.y);
        int optionIndex = option.GetSiblingIndex();
        AddOptionToPool(option);
        List<Vector2> positionList = new List<Vector2>();
        int count = transform.childCount - 2;

        //计算删除option后剩儿子的位置
        for (int i = optionIndex; i < count; i++)
        {
            RectTransform currentOption = transform.GetChild(i).GetComponent<RectTransform>();
            RectTransform preOption = i > optionIndex ? transform.GetChild(i-1).GetComponent<RectTransform>() : null;
            if (i == optionIndex)
            {
                //如果被删除的option一行装不下了，则子控件位置由后续计算，不需删除的位置
                if(deleletePos.x + currentOption.sizeDelta.x > rowWidth)
                {
                    positionList.Add(currentOption.anchoredPosition);
                }
                else
                {
                    positionList.Add(deleletePos);
                }
            }
            else
            {
                int posCount = positionList.Count;
                //判断下一个option加入时是否会导致旗子折行，如果折行，则从下一行开始加入option
                if (positionList[posCount- 1].x + preOption.sizeDelta.x + spacingX + currentOption.sizeDelta.x > rowWidth)
                {
                    positionList.Add(new Vector2(0, positionList[posCount-1].y - spacingY - optionHeight));
                }
                else
                {
                    positionList.Add(new Vector2(positionList[posCount - 1].x + preOption.sizeDelta.x + spacingX, positionList[posCount - 1].y));
                }
            }
        }

        int count_ = 0;
        for (int i = optionIndex; i < count; i++)
        {
            if (isAnim)
            {   
                // DOTween moves each option to its new position over one second; without animation
                // the position is set at once.
                transform.GetChild(i).GetComponent<RectTransform>().DOAnchorPos(positionList[count_], 1).Play();
            }
            else
            {
                transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = positionList[count_];
            }
            count_++;
        }

        //更新旗子的位置
        if(count_ <= 0)
        {
            flag.anchoredPosition = deleletePos;
            nextOptionPos = deleletePos;
        }
        else
        {
            RectTransform lastOption = transform.GetChild(count - 1).GetComponent<RectTransform>();
            // The flag goes right after the last option, or to the start of the next row if its
            // width plus spacing would pass rowWidth.
            if (positionList[count_ - 1].x + lastOption.sizeDelta.x + spacingX + flagWidth > rowWidth)
            {
                flag.anchoredPosition = new Vector2(0, positionList[count_ - 1].y - optionHeight - spacingY);
            }
            else
            {
                flag.anchoredPosition = new Vector2(positionList[count_ - 1].x + lastOption.sizeDelta.x + spacingX, positionList[count_ - 1].y);
            }
            // nextOptionPos is not wrapped here; AddOptionToBar wraps it through IsOverRow when
            // the next option is placed.
            nextOptionPos = new Vector2(positionList[count_ - 1].x + lastOption.sizeDelta.x + spacingX, positionList[count_ - 1].y);
        }
    }


    /// <summary>
    /// 获取一个新的选项卡
    /// </summary>
    /// <returns></returns>
    public RectTransform GetNewOption()
    {
        RectTransform newOption;
        if (optionPool.Count > 0)
        {
            // The first pooled option is reused before a new one is instantiated; SetParent with
            // false keeps its local layout values rather than its world position.
            newOption = optionPool[0];
            optionPool.Remove(newOption);
            newOption.SetParent(transform,false);
        }
        else
        {
            newOption = Instantiate(option).GetComponent<RectTransform>();
            newOption.SetParent(transform,false);
        }
        return newOption;
    }

    /// <summary>
    /// 将选项加入选项栏
    /// </summary>
    /// <param name="newOption"></param>
    public void AddOptionToBar(RectTransform newOption)
    {
        if (IsOverRow(newOption))
        {
            float newPos_Y = nextOptionPos.y - optionHeight - spacingY;
            nextOptionPos = new Vector2(0, newPos_Y);
            newOption.anchoredPosition = nextOptionPos;
        }
        else
        {
            newOption.GetComponent<RectTransform>().anchoredPosition = nextOptionPos;
        }

        if (nextOptionPos.x + newOption.sizeDelta.x + spacingX + flagWidth > rowWidth)
        {
            flag.anchoredPosition = new Vector2(0, nextOptionPos.y - optionHeight - spacingY);
        }
        else
        {
            flag.anchoredPosition = new Vector2(nextOptionPos.x + newOption.sizeDelta.x + spacingX, nextOptionPos.y);
        }
        nextOptionPos = nextOptionPos + new Vector2((newOption.sizeDelta.x + spacingX), 0);
    }

    /// <summary>
    /// 判断加入新选项后是否会超出一行
    /// </summary>
    /// <param name="option"></param>
    /// <returns></returns>
    private bool IsOverRow(RectTransform option)
    {
        return (nextOptionPos.x + option.sizeDelta.x) > rowWidth;
    }

    /// <summary>
    /// 将多余的option放入pool(关闭显示)
    /// </summary>
    private void AddOptionToPool(RectTransform option)
    {
        option.SetParent(poolRoot, false);
        optionPool.Add(option);
    }

}
