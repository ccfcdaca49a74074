/*
 * Places a sun marker on an ellipse around the screen centre and lets the user drag it to set the
 * plan's sun direction. Awake precomputes 360 unit directions and the matching ellipse positions,
 * and SetPos places the marker from a stored direction. A press followed by mouse movement starts
 * a drag, which writes the whole-degree direction under the mouse to the plan every frame. The
 * UpdateSun event fires when SetPos changes the direction and when a drag ends. All input is
 * ignored while LineDraw.State is not none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 设置日照
/// </summary>
public class SetSunView : ViewPresenter, IPointerDownHandler
{
    RectTransform m_Transform;
    CanvasGroup tipGroup;

    Vector3 lastMouseDownPos;

    bool down, drag;

    float w;
    float h;

    Vector2[] vec;
    Vector2[] clamp;

    int index;
    int angle = 360;

    Vector2 midVec;

    protected override void WhenAwake()
    {
        m_Transform = transform as RectTransform;
        tipGroup = transform.Find("Tip").GetComponent<CanvasGroup>();
        tipGroup.alpha = 0;
        tipGroup.gameObject.SetActive(false);

        // The ellipse fits the UI root minus 650 in width and 300 in height. On a 1920x1080 root
        // the half-axes are 635 and 390, so slot 90 sits at about (0, 390).
        w = Singleton<UIManager>.Instance.uiRoot.rect.width - 650;
        h = Singleton<UIManager>.Instance.uiRoot.rect.height - 300;

        vec = new Vector2[angle];
        clamp = new Vector2[angle];

        for (int i = 0; i < angle; i++)
        {
            clamp[i] = new Vector2(Mathf.Cos(i * Mathf.Deg2Rad), Mathf.Sin(i * Mathf.Deg2Rad));
            vec[i] = new Vector2(w * clamp[i].x * 0.5f, h * clamp[i].y * 0.5f);
        }

        midVec = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    void OnEnable()
    {
        state = UIState.Show;
    }

    protected override void WhenDisable()
    {
        state = UIState.Hide;
        base.WhenDisable();
    }

    void Update()
    {
        if (LineDraw.State != DrawState.none)
            return;

        if (down && !Input.GetMouseButton(0))
            down = false;

        // A press that moves more than one pixel becomes a drag. Releasing before that clears
        // down, so a plain click never moves the marker.
        if (down && Vector3.Distance(Input.mousePosition, lastMouseDownPos) > 1)
        {
            OnBeginDrag();
            down = false;
        }

        if (drag)
        {
            SetPostion(Input.mousePosition);
            lastMouseDownPos = Input.mousePosition;
            if (Input.GetMouseButtonUp(0))
            {
                if (LineDraw.State==DrawState.none)
                {
                    drag = false;
                    EventDispatcher.TriggerEvent(MyEventType.UpdateSun, (Vector2)HousePlanHelper.Plan.SunLight.Position);
                }
            }
        }
    }

    public void SetPos(Vector2 clampPos)
    {
        if (clampPos == GlobalValue.initVec2)
        {
            m_Transform.anchoredPosition = clampPos;
        }
        // Exact comparison works for directions taken from clamp. A direction with no match leaves
        // index at its previous value.
        for (int i = 0; i < clamp.Length; i++)
        {
            if (clamp[i] == clampPos)
            {
                index = i;
                break;
            }
        }

        m_Transform.anchoredPosition = vec[index];

        if (HousePlanHelper.Plan == null)
        {
            return;
        }

        if (HousePlanHelper.Plan.SunLight == null)
        {
            HousePlanHelper.Plan.SunLight = new Lanvafen.MelvoVio.Models.SunLight { Time = 9 };
        }

        // The event fires only when the direction actually changes.
        if ((Vector2)HousePlanHelper.Plan.SunLight.Position != clamp[index])
        {
            HousePlanHelper.Plan.SunLight.Position = clamp[index];
            EventDispatcher.TriggerEvent(MyEventType.UpdateSun, (Vector2)HousePlanHelper.Plan.SunLight.Position);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (LineDraw.State != DrawState.none)
            return;

        tipGroup.gameObject.SetActive(true);
        tipGroup.DOFade(1, 0.2f).Play();

        lastMouseDownPos = Input.mousePosition;
        down = true;
        drag = false;
    }

    void SetPostion(Vector2 mousePosition)
    {
        // The mouse angle around the screen centre is truncated to an integer slot; for example,
        // 45.7 degrees uses slot 45.
        index = (int)MyMathf.GetDegree_360(midVec, mousePosition, Vector2.right);
        m_Transform.anchoredPosition = vec[index];

        if (HousePlanHelper.Plan == null)
        {
            return;
        }
        if (HousePlanHelper.Plan.SunLight == null)
        {
            HousePlanHelper.Plan.SunLight = new Lanvafen.MelvoVio.Models.SunLight { Time = 9 };
        }
        HousePlanHelper.Plan.SunLight.Position = clamp[index];
    }

    void OnBeginDrag()
    {
        tipGroup.DOFade(0, 0.2f).Play().OnComplete(() =>
        {
            tipGroup.gameObject.SetActive(false);
        });
        drag = true;
    }
}
