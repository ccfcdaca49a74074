/*
 * Recycles a pool of child objects inside a vertical ScrollRect so that only rows near the
 * viewport exist, laying children out in rows placed by anchoredPosition from a top-left pivot.
 * Start measures how many children fit in a row and launches Show, which waits on iScrollView for
 * counts, fills the first rows and sizes the content. After that, drag, wheel and Update movement
 * call the Is* tests, which compare verticalNormalizedPosition with row offsets. The tests then
 * drop rows at one edge or load rows at the other, reporting new children through the load
 * callbacks with a data index. A cursor above the first row, a cursor after the last child, and
 * firstRowIndex and endRowIndex are the shared state that every add and remove keeps in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class ScrollViewEx : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    public ScrollRect scrollRect;
    public Transform scrollRectContent;
    public Transform grid;
    public GameObject child;
    /// <summary>
    /// Data source polled for counts. A negative first load count or total count keeps Show
    /// waiting.
    /// </summary>
    public IScrollView iScrollView;
    public int perRowChildCount;
    public int topReservedRow;
    public int bottomReservedRow;
    /// <summary>
    /// Vertical velocity threshold. Below it in magnitude the list settles and may auto-preload
    /// once, and above it rows are recycled every frame.
    /// </summary>
    public float preloadSpeed = 2f;
    /// <summary>
    /// Pooled children. Those pooled by MoveChildToPool stay under grid as trailing inactive
    /// siblings, while PutChildIntoPool moves them under the hidden poolRoot.
    /// </summary>
    public List<GameObject> childPool = new List<GameObject>();
    public float spacingX;
    public float spacingY;
    public float childWidth;
    public float childHeight;
    public System.Action<List<Transform>> firstLoadAction;
    public System.Action<List<Transform>, int> loadBottomAction;
    public System.Action<List<Transform>, int> loadTopAction;
    public System.Action<Transform, Vector2> childAnimation;
    public System.Action<GameObject> childToPoolAction;
    Transform poolRoot;
    /// <summary>
    /// Set after a drag ends or a wheel step, and cleared when a drag begins or once the slow-speed
    /// preload has run.
    /// </summary>
    bool isCheckOnUpdate;
    /// <summary>
    /// Content height minus viewport height, used to turn pixel offsets into normalized positions.
    /// Below zero the content fits and no recycling happens.
    /// </summary>
    float scrollHeigh;
    float contentWidth;
    float scrollSpeed;
    float visualHeight;
    float rowEndX;
    /// <summary>
    /// Absolute indices of the first and last laid-out rows. endRowIndex starts at -1, so the first
    /// child appended makes it 0.
    /// </summary>
    public int endRowIndex = -1, firstRowIndex = 0;
    float scrollContentWidth;

    /// <summary>
    /// Slot for the next child added above the first row. X runs right to left from rowEndX, and Y
    /// rises one row step per row.
    /// </summary>
    float nextFirstChildX;
    float nextFirstChildY;

    /// <summary>
    /// Slot for the next appended child. X runs left to right from 0, and Y falls one row step per
    /// wrap.
    /// </summary>
    float nextEndChildX;
    float nextEndChildY;

    /// <summary>
    /// Offsets saved at the last bottom load and the last top load. The auto-preload tests fire
    /// only while the scroll offset lies between these and the current edge rows.
    /// </summary>
    float upSpaceWhenAutoPreloadBottom;
    float upSpaceWhenAutoPreloadTop;

    public bool canDragItem = true;
    public DragPanel dragItem;
    private RectTransform m_Transform;

    void Awake()
    {
        m_Transform = transform as RectTransform;

        if (canDragItem)
        {
            dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        }
    }
    /// <summary>
    /// Forwards to the drag helper every frame. Then, only while isCheckOnUpdate is set and the
    /// content can scroll, it reads vertical velocity: positive moves toward the bottom, negative
    /// toward the top.
    /// </summary>
    void Update()
    {
        if (dragItem != null)
        {
            dragItem.Update();
        }

        if (!isCheckOnUpdate)
        {
            return;
        }
        if (scrollHeigh < 0)
            return;
        scrollSpeed = scrollRect.velocity.y;
        // A slow glide ends checking and runs at most one auto-preload in the direction of travel.
        if (0 < scrollSpeed && scrollSpeed < preloadSpeed)
        {
            isCheckOnUpdate = false;
            if (IsAutoPreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (-preloadSpeed < scrollSpeed && scrollSpeed < 0)
        {
            isCheckOnUpdate = false;
            if (IsAutoPreloadTop())
            {
                LoadTop();
            }
        }
        // A fast glide recycles a row off the trailing edge and force-loads at the leading edge on
        // every frame it lasts.
        if (scrollSpeed > preloadSpeed)
        {
            if (IsRemoveFirstRow())
            {
                RemoveFirstRow();
            }
            if (IsForcePreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (scrollSpeed < -preloadSpeed)
        {
            if (IsRemoveEndRow())
            {
                RemoveEndRow();
            }
            if (IsForcePreloadTop())
            {
                LoadTop();
            }
        }
    }
    void Start()
    {
        // Children placed under this inactive root are hidden without being deactivated
        // themselves.
        poolRoot = new GameObject().transform;
        poolRoot.SetParent(this.transform.parent);
        poolRoot.name = "PoolRoot";
        poolRoot.gameObject.SetActive(false);
        scrollContentWidth = scrollRectContent.GetComponent<RectTransform>().sizeDelta.x;
        scrollRect.scrollSensitivity = 60f;
        visualHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
        child.GetComponent<RectTransform>().pivot = new Vector2(0f, 1);
        nextEndChildX = 0;
        nextEndChildY = 0;
        contentWidth = grid.GetComponent<RectTransform>().sizeDelta.x;
        upSpaceWhenAutoPreloadBottom = 0;
        upSpaceWhenAutoPreloadTop = 0;
        perRowChildCount = 1;
        // Counts the slots in a row. With childWidth 100, spacingX 10 and contentWidth 400 the
        // loop stops at 3, because three children need 320 and a fourth would need 430.
        while ((childWidth + perRowChildCount * (childWidth + spacingX)) <= contentWidth)
        {
            perRowChildCount = perRowChildCount + 1;
        }
        // rowEndX is the left edge of a row's last slot, 220 in that example. The top cursor
        // starts there, one row above row 0.
        rowEndX = (perRowChildCount - 1) * (childWidth + spacingX);
        nextFirstChildX = rowEndX;
        nextFirstChildY = childHeight + spacingY;
        StartCoroutine(Show());
    }
    /// <summary>
    /// Waits for a non-negative first load count and lays out that many children. It then waits for
    /// firstLoadAction to be assigned before handing them over. Finally it waits for the total
    /// count to size the content and set scrollHeigh.
    /// </summary>
    IEnumerator Show()
    {
        while (iScrollView.GetFirstLoadCount() < 0)
        {
            yield return null;
        }
        List<Transform> targetList = new List<Transform>();
        for (int i = 0; i < iScrollView.GetFirstLoadCount(); i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToEnd(newChild);
            targetList.Add(newChild.transform);
        }
        while (firstLoadAction == null)
        {
            yield return null;
        }
        firstLoadAction(targetList);
        while (iScrollView.GetFirstTotalCount() < 0)
        {
            yield return null;
        }
        SetContentSize(iScrollView.GetFirstTotalCount());
        scrollHeigh = scrollRectContent.GetComponent<RectTransform>().sizeDelta.y - visualHeight;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        isCheckOnUpdate = false;
        if (dragItem != null)
        {
            dragItem.BeginDrag(eventData);
        }
    }
    public void OnScroll(PointerEventData eventData)
    {
        float newScrollSpeed = eventData.scrollDelta.y;
        if (scrollHeigh < 0)
            return;
        // A negative wheel delta scrolls toward the bottom, so the first row may be dropped and
        // the bottom loaded. A positive delta does the reverse.
        if (newScrollSpeed < 0)
        {
            if (IsRemoveFirstRow())
            {
                RemoveFirstRow();
            }
            if (IsForcePreloadBottom())
            {
                LoadBottom();
            }
        }
        else if (newScrollSpeed > 0)
        {
            if (IsRemoveEndRow())
            {
                RemoveEndRow();
            }
            if (IsForcePreloadTop())
            {
                LoadTop();
            }
        }
        // Lets Update keep checking while the ScrollRect's inertia carries on after the wheel
        // step.
        isCheckOnUpdate = true;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (dragItem != null)
        {
            dragItem.Drag(eventData);
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        isCheckOnUpdate = true;
        if (dragItem != null)
        {
            dragItem.EndDrag(eventData);
        }
    }
    void LoadTop()
    {

        // Data index of the current first child, taken before the new children lower
        // firstRowIndex.
        int firstChildDataIndex = firstRowIndex * perRowChildCount;
        upSpaceWhenAutoPreloadTop = (firstRowIndex + 1) * (childHeight + spacingY);
        int loadCount = iScrollView.GetTopLoadCount();
        if (loadCount == 0)
        {
            return;
        }
        List<Transform> targetList = new List<Transform>();
        // Each new child becomes first sibling and takes the next slot up and to the left. So
        // targetList[0] sits just before the old first child, and later entries go further back.
        for (int i = 0; i < loadCount; i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToFirst(newChild);
            targetList.Add(newChild.transform);
        }
        if (loadTopAction != null)
        {
            loadTopAction(targetList, firstChildDataIndex);
        }
    }
    bool IsForcePreloadTop()
    {
        // True when the offset from the top, (1 - verticalNormalizedPosition) * scrollHeigh, is
        // under the first loaded row's top plus one row. With row step 110, firstRowIndex 2 and
        // scrollHeigh 1100, the threshold is 0.7, so 0.75 (offset 275 < 330) loads.
        float upSpace = (firstRowIndex + 1) * (childHeight + spacingY);
        if (scrollRect.verticalNormalizedPosition > (1f - upSpace / scrollHeigh))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// True when no top load has been saved yet. It is also true when the offset lies between the
    /// current first row's bound and the bound saved by the last LoadTop, which is larger because
    /// LoadTop lowers firstRowIndex.
    /// </summary>
    bool IsAutoPreloadTop()
    {
        if (upSpaceWhenAutoPreloadTop <= 0)
        {
            return true;
        }
        if (scrollRect.verticalNormalizedPosition >= (1f - upSpaceWhenAutoPreloadTop / scrollHeigh))
        {
            float upSpace = (firstRowIndex + 1) * (childHeight + spacingY);
            if (scrollRect.verticalNormalizedPosition <= (1f - upSpace / scrollHeigh))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes a visible child and closes the gap. Each later active child moves into its
    /// predecessor's slot, and the freed end slot becomes the next append position. A row left
    /// empty shrinks the content and endRowIndex before an auto-preload may refill the bottom.
    /// </summary>
    public void DeleteChild(GameObject child)
    {
        int index = child.transform.GetSiblingIndex();
        // Read from the last active child, the sibling just before the pooled tail, before the
        // deleted child joins the pool.
        float firstChildX = grid.GetChild(grid.childCount - childPool.Count - 1).GetComponent<RectTransform>().anchoredPosition.x;
        MoveChildToPool(child);
        RectTransform rt = child.GetComponent<RectTransform>();
        float lastChildX = rt.anchoredPosition.x;
        float lastChildY = rt.anchoredPosition.y;
        // MoveChildToPool moved the deleted child to the end, so index now names the child after
        // it. Each pass hands that child the previously freed slot.
        for (int i = index; i < grid.childCount - childPool.Count; i++)
        {
            float tempX = grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x;
            float tempY = grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y;
            grid.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(lastChildX, lastChildY);
            lastChildX = tempX;
            lastChildY = tempY;
        }
        this.nextEndChildX = lastChildX;
        this.nextEndChildY = lastChildY;
        // An x of 0 means that last child was alone in its row, which is now empty.
        if (firstChildX == 0)
        {
            this.endRowIndex--;
            upSpaceWhenAutoPreloadBottom -= childHeight + spacingY;
            scrollRectContent.GetComponent<RectTransform>().sizeDelta -= new Vector2(0, childHeight + spacingY);
        }
        if (IsAutoPreloadBottom())
        {
            LoadBottom();
        }
    }
    /// <summary>
    /// Scrolls to the top, resets the cursors, and trims or grows the active children to loadCount.
    /// It then lays the first loadCount siblings out from slot 0 and sizes the content for
    /// totalCount before calling resetAction.
    /// </summary>
    public void ResetScrollView(int loadCount, int totalCount, System.Action<List<Transform>> resetAction)
    {
        ResetParams();

        int currentChildCount = grid.childCount - childPool.Count;
        if (currentChildCount > loadCount)
        {
            // Surplus children are pooled from the highest index down. Each one moves to the end,
            // so the lower indices stay put.
            for (int i = currentChildCount - 1; i > loadCount - 1; i--)
            {
                GameObject child = grid.GetChild(i).gameObject;
                MoveChildToPool(child);
            }
        }
        else if (currentChildCount < loadCount)
        {
            for (int i = currentChildCount; i < loadCount; i++)
            {
                GameObject child = GetNewChild();
                child.transform.SetParent(grid, false);
                // New children go first so they stay ahead of the pooled siblings at the end of
                // grid.
                child.transform.SetAsFirstSibling();
            }
        }
        List<Transform> targetList = new List<Transform>();
        for (int i = 0; i < loadCount; i++)
        {
            AddChildToEnd(grid.GetChild(i).gameObject);
            targetList.Add(grid.GetChild(i));
        }
        float contentHeight = SetContentSize(totalCount);
        scrollHeigh = contentHeight - visualHeight;
        if (resetAction != null)
            resetAction(targetList);
    }

    public int GetChildIndex(Transform child)
    {
        // Maps a laid-out child to its data index. With firstRowIndex 2, three per row and sibling
        // index 4, it returns 10.
        return this.firstRowIndex * perRowChildCount + child.GetSiblingIndex();
    }

    /// <summary>
    /// RemoveFirstRow
    /// </summary>
    void RemoveFirstRow()
    {
        // The top cursor drops one row so that the next LoadTop refills the slot just vacated.
        nextFirstChildY -= childHeight + spacingY;
        for (int i = 0; i < perRowChildCount; i++)
        {
            PutChildIntoPool(grid.GetChild(0).gameObject);
        }
        // Keeps the saved top bound in step with firstRowIndex, unless no top load has been saved
        // yet.
        if (upSpaceWhenAutoPreloadTop > 0)
        {
            upSpaceWhenAutoPreloadTop += childHeight + spacingY;
        }
        firstRowIndex++;
    }
    bool IsRemoveFirstRow()
    {
        // True once the offset passes topReservedRow + firstRowIndex + 1 rows. With row step 110,
        // topReservedRow 1 and firstRowIndex 0, that is 220 pixels.
        if (scrollRect.verticalNormalizedPosition < (1f - ((childHeight + spacingY) * (topReservedRow + firstRowIndex + 1) / scrollHeigh)))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    ///RemoveEndRow
    /// </summary>
    void RemoveEndRow()
    {

        int last = grid.childCount;

        // The last row holds childCount % perRowChildCount children, or a full row when that is 0.
        // For example, 8 children at 3 per row removes 2.
        int remainderNum = last % perRowChildCount;
        int currentRowChildNum = remainderNum > 0 ? remainderNum : perRowChildCount;

        // The append cursor returns to the left edge of the removed row, so the next AddChildToEnd
        // raises endRowIndex again.
        nextEndChildX = 0;
        nextEndChildY = grid.GetChild(last - 1).GetComponent<RectTransform>().anchoredPosition.y;
        while (currentRowChildNum > 0)
        {
            GameObject child = grid.GetChild(last - 1).gameObject;
            PutChildIntoPool(child);
            currentRowChildNum--;
            last--;
        }

        upSpaceWhenAutoPreloadBottom -= childHeight + spacingY;
        endRowIndex--;
    }
    bool IsRemoveEndRow()
    {
        // True when the viewport bottom is above the top of the row bottomReservedRow rows before
        // the last. Row step 110, endRowIndex 10, reserve 2 and viewport 500 give 380, so offsets
        // under 380 remove.
        float index = (childHeight + spacingY) * (endRowIndex - bottomReservedRow) - visualHeight;
        if (scrollRect.verticalNormalizedPosition > (1f - index / scrollHeigh))
        {
            return true;
        }
        return false;
    }
    void LoadBottom()
    {
        // Saves the current force-preload bound before loading, so that IsAutoPreloadBottom can
        // test against it later.
        upSpaceWhenAutoPreloadBottom = endRowIndex * (childHeight + spacingY) - visualHeight;
        int loadCount = iScrollView.GetBottomLoadCount();
        if (loadCount == 0)
        {
            return;
        }
        int lastChildIndex = 0;
        // lastChildIndex is the current last child's data index, found from endRowIndex and how
        // full its row is. With endRowIndex 4 at 3 per row, 14 children give 4*3+2-1 = 13 and 15
        // children give 14.
        int remainderNum = grid.childCount % perRowChildCount;
        if (remainderNum == 0)
        {
            lastChildIndex = (endRowIndex + 1) * perRowChildCount - 1;
        }
        else
        {
            lastChildIndex = endRowIndex * perRowChildCount + remainderNum - 1;
        }
        List<Transform> targetList = new List<Transform>();
        for (int i = 0; i < loadCount; i++)
        {
            GameObject newChild = GetChildFromPool();
            AddChildToEnd(newChild);
            targetList.Add(newChild.transform);
        }
        if (loadBottomAction != null)
        {
            loadBottomAction(targetList, lastChildIndex);
        }
    }
    bool IsForcePreloadBottom()
    {
        // True when the offset plus the viewport height has passed the top of the last laid-out
        // row.
        float downSpace = endRowIndex * (childHeight + spacingY) - visualHeight;
        if (scrollRect.verticalNormalizedPosition < (1f - downSpace / scrollHeigh))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    bool IsAutoPreloadBottom()
    {
        // True when the offset lies between the bound saved by the last LoadBottom (0 before any
        // load) and the current last row's bound.
        if (scrollRect.verticalNormalizedPosition <= (1f - upSpaceWhenAutoPreloadBottom / scrollHeigh))
        {
            float downSpace = endRowIndex * (childHeight + spacingY) - visualHeight;
            if (scrollRect.verticalNormalizedPosition >= (1f - downSpace / scrollHeigh))
            {
                return true;
            }
        }
        return false;
    }
    void AddChildToFirst(GameObject newChild)
    {
        newChild.transform.SetParent(grid, false);
        newChild.transform.SetAsFirstSibling();
        newChild.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextFirstChildX, nextFirstChildY);
        // At rowEndX the child opens a new row above, so firstRowIndex drops. At x 0 the row is
        // full, and the cursor moves up to the next row's right end.
        if (nextFirstChildX == rowEndX)
        {
            firstRowIndex = firstRowIndex - 1;
        }
        if (nextFirstChildX == 0)
        {
            nextFirstChildY = nextFirstChildY + childHeight + spacingY;
            nextFirstChildX = rowEndX;
        }
        else
        {
            nextFirstChildX = nextFirstChildX - childWidth - spacingX;
        }
    }
    void AddChildToEnd(GameObject newChild)
    {
        newChild.transform.SetParent(grid, false);
        // An x of 0 means this child starts a new row.
        if (nextEndChildX == 0)
        {
            endRowIndex = endRowIndex + 1;
        }
        newChild.GetComponent<RectTransform>().anchoredPosition = new Vector2(nextEndChildX, nextEndChildY);
        // Wraps when another child would not fit. With width 100, spacing 10 and contentWidth 400,
        // x goes 0, 110, 220; at 220 the test gives 430 > 400, so the cursor moves to x 0 one row
        // down.
        if (nextEndChildX + childWidth * 2 + spacingX > contentWidth)
        {
            nextEndChildX = 0;
            nextEndChildY = nextEndChildY - childHeight - spacingY;
        }
        else
        {
            nextEndChildX = nextEndChildX + childWidth + spacingX;
        }
    }
    float SetContentSize(int childTotalCount)
    {
        // columnNum is the total divided by perRowChildCount, rounded up, and spacing is counted
        // only between rows. For example, 10 children at 3 per row with height 100 and spacing 10
        // give 4 rows and 430.
        int columnNum = childTotalCount % perRowChildCount > 0 ? childTotalCount / perRowChildCount + 1 : childTotalCount / perRowChildCount;
        scrollRectContent.GetComponent<RectTransform>().sizeDelta = new Vector2(scrollContentWidth, columnNum * childHeight + (columnNum - 1) * spacingY);
        return scrollRectContent.GetComponent<RectTransform>().sizeDelta.y;
    }
    void ResetParams()
    {
        scrollRect.verticalNormalizedPosition = 1;
        nextFirstChildX = rowEndX;
        nextFirstChildY = childHeight + spacingY;
        nextEndChildX = 0;
        nextEndChildY = 0;
        firstRowIndex = 0;
        endRowIndex = -1;
        upSpaceWhenAutoPreloadBottom = 0;
        upSpaceWhenAutoPreloadTop = 0;
    }
    /// <summary>
    /// Pools a child in place, as an inactive last sibling under grid, so other code counts active
    /// children as grid.childCount minus childPool.Count. childToPoolAction is then told about the
    /// child.
    /// </summary>
    void MoveChildToPool(GameObject child)
    {
        child.SetActive(false);
        child.transform.SetAsLastSibling();
        childPool.Add(child);
        if (childToPoolAction != null)
        {
            childToPoolAction(child);
        }
    }

    /// <summary>
    /// Takes the oldest pooled child or a new copy of the template and always activates it, leaving
    /// parenting to the caller.
    /// </summary>
    GameObject GetNewChild()
    {
        GameObject newChild = null;
        if (childPool.Count > 0)
        {
            // This reactivates the child, which matters for children deactivated by
            // MoveChildToPool.
            newChild = childPool[0];
            childPool.RemoveAt(0);
        }
        else
        {
            newChild = GameObject.Instantiate(child);
        }
        newChild.SetActive(true);
        return newChild;
    }

    /// <summary>
    /// Hides a child by moving it under the inactive poolRoot. The Contains check stops a child
    /// being pooled twice.
    /// </summary>
    void PutChildIntoPool(GameObject child)
    {
        child.transform.SetParent(poolRoot, false);
        if (!childPool.Contains(child))
        {
            childPool.Add(child);
        }
    }
    /// <summary>
    /// Reuses the oldest pooled child and reactivates it, or else instantiates the template. A
    /// fresh copy keeps the template's own active state.
    /// </summary>
    GameObject GetChildFromPool()
    {
        GameObject newChild = null;
        if (childPool.Count > 0)
        {
            newChild = childPool[0];
            childPool.RemoveAt(0);
            newChild.SetActive(true);
        }
        else
        {
            newChild = GameObject.Instantiate(child);
        }
        return newChild;
    }
}
