/*
 * Shows a download progress bar for one asset. A static Show call returns early if the asset is
 * already loaded, otherwise it instantiates the prefab under a UI parent and gives it a guid and
 * optionally a world position. Once enabled, a coroutine polls the progress each frame, updates
 * the fill and text, and destroys the view once progress reaches 1.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BundleProgressView : MonoBehaviour
{
    IVector3 targetPosition;
    string guid;
    RectTransform rect;
    Image progressImg;
    Text valueText;

    /// <summary>
    /// Raised in Awake and lowered in OnDestroy, so it counts the views that are alive.
    /// </summary>
    static int count = 0;
    public static int Count => count;

    public Vector3 Position { set => targetPosition = value; }

    public string Guid { set => guid = value; }

    public static void Show(Vector3 position, string guid)
    {
        float progress = AssetHelper.Progress(guid);
        if (progress == 1 || progress == 3) // 已加载
            return;
        GameObject original = Resources.Load<GameObject>("NewUI/Prefabs/Control/BundleProgressView");
        var go = Instantiate(original);
        go.name = original.name;
        go.transform.SetParent(UIManager.Instance.uiBack, false);
        // As first sibling under uiBack, the bar is drawn behind that parent's other children.
        go.transform.SetAsFirstSibling();
        var progressView = go.GetComponent<BundleProgressView>();
        progressView.Position = position;
        progressView.Guid = guid;
    }

    /// <summary>
    /// RectTransform 类型入口，专用于编辑视图中的进度显示
    /// </summary>
    public static void Show(RectTransform position, string guid, float placeHolderScale = 1f)
    {
        float progress = AssetHelper.Progress(guid);
        if (progress == 1 || progress == 3) // 已加载
            return;
        GameObject original = Resources.Load<GameObject>("NewUI/Prefabs/Control/BundleProgressView");
        var go = Instantiate(original);
        go.name = original.name;
        // No Position is set here, so the bar sits inside the given rect. Its scale multiplies the
        // prefab's own scale, so 0.5 halves it.
        go.transform.SetParent(position, false);
        go.transform.localScale *= placeHolderScale;
        var progressView = go.GetComponent<BundleProgressView>();
        progressView.Guid = guid;
    }

    private void Awake()
    {
        count++;

        rect = transform as RectTransform;
        progressImg = transform.Find("Progress").GetComponent<Image>();
        valueText = transform.Find("Progress/Value").GetComponent<Text>();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Only asks AssetHelper to unload this guid for the current plan. Nothing here
            // destroys the view.
            AssetHelper.UnLoad(HousePlanHelper.Plan.Id, guid);
        });
    }

    private void OnEnable()
    {
        StartCoroutine(CalcuProgress());
    }

    private void OnDisable()
    {
        StopCoroutine(CalcuProgress());
    }

    /// <summary>
    /// 计算下载进度
    /// </summary>
    IEnumerator CalcuProgress()
    {
        // Instantiate runs Awake and OnEnable before Show assigns Guid, so one frame is skipped
        // until the guid is set.
        yield return null;
        float progress = AssetHelper.Progress(guid);
        if (progress == 2)
        {
            valueText.text = "队列中";
            yield return new WaitUntil(() =>
            {
                progress = AssetHelper.Progress(guid);
                return progress != 2;
            });
        }
        // "p0" shows 0.42 as about 42%. Any value of 1 or more, including 3, ends the loop.
        while (progress < 1)
        {
            yield return null;
            progress = AssetHelper.Progress(guid);
            progressImg.fillAmount = progress;
            valueText.text = progress.ToString("p0");
        }
        Destroy(gameObject);  // 销毁进度条
    }

    /// <summary>
    /// 虚拟坐标系中定位进度条
    /// </summary>
    private void Update()
    {
        // Maps screen pixels onto a 2048 by 1536 space centred on zero. On a 1920-wide screen, x =
        // 480 gives 480/1920*2048-1024 = -512.
        if (targetPosition != null)
        {
            // 屏幕坐标（0 - Screen.width, 0 - Screen.height）
            Vector2 screenPos = Camera.main.WorldToScreenPoint(targetPosition);
            // 虚拟坐标系中的位置（-width/2 - width/2, -height/2 - height/2）
            rect.anchoredPosition = new Vector2(screenPos.x / Screen.width * 2048 - 1024, screenPos.y / Screen.height * 1536 - 768);
        }
    }

    private void OnDestroy()
    {
        count--;
    }
}
