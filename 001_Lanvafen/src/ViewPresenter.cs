using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of every screen view. Subclasses hook WhenAwake/WhenStart/WhenDestroy/WhenDisable instead of
/// the Unity messages, and set ShowTween/HideTween before calling base.Show/base.Hide to animate;
/// state tells whether the view is shown, hidden or in the middle of one of those tweens.
/// </summary>
public class ViewPresenter : MonoBehaviour
{
    public enum UIState
    {
        Show,
        Hide,
        Animation
    }

    public UIState state = UIState.Hide;

    /// <summary>
    /// Played by the next Show, then dropped; null shows at once.
    /// </summary>
    public Tween ShowTween;
    /// <summary>
    /// Played by the next Hide, then dropped; null hides at once.
    /// </summary>
    public Tween HideTween;

    private RectTransform rectTrans;
    private CanvasGroup viewGroup;

    /// <summary>
    /// The view's own RectTransform.
    /// </summary>
    protected RectTransform m_transform
    {
        get
        {
            if (!rectTrans)
            {
                rectTrans = transform as RectTransform;
            }
            return rectTrans;
        }
    }

    public RectTransform MyTransform
    {
        get { return m_transform; }
    }

    /// <summary>
    /// The CanvasGroup that fades and blocks the whole view; added when the prefab has none.
    /// </summary>
    public CanvasGroup ViewGroup
    {
        get
        {
            if (!viewGroup)
            {
                viewGroup = GetComponent<CanvasGroup>();
                if (!viewGroup)
                {
                    viewGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            return viewGroup;
        }
    }

    private void Awake()
    {
        state = gameObject.activeInHierarchy ? UIState.Show : UIState.Hide;
        WhenAwake();
    }

    private void Start()
    {
        WhenStart();
    }

    private void OnDisable()
    {
        WhenDisable();
    }

    private void OnDestroy()
    {
        KillTween(ref ShowTween);
        KillTween(ref HideTween);
        WhenDestroy();
    }

    protected virtual void WhenAwake()
    {
    }

    protected virtual void WhenStart()
    {
    }

    protected virtual void WhenDisable()
    {
    }

    protected virtual void WhenDestroy()
    {
    }

    /// <summary>
    /// Activates the view and plays ShowTween; the callback runs once the view is fully shown. A
    /// hide still running is stopped.
    /// </summary>
    public virtual void Show(Action callback = null)
    {
        KillTween(ref HideTween);
        gameObject.SetActive(true);
        if (ShowTween != null)
        {
            state = UIState.Animation;
            Tween tween = ShowTween;
            tween.OnComplete(() =>
            {
                if (ShowTween == tween)
                {
                    ShowTween = null;
                }
                state = UIState.Show;
                if (callback != null)
                {
                    callback();
                }
            }).Play();
        }
        else
        {
            state = UIState.Show;
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Plays HideTween and deactivates the view when it ends; the callback runs after that. A view
    /// already hidden only runs the callback. A show still running is stopped.
    /// </summary>
    public virtual void Hide(Action callback = null)
    {
        if (state == UIState.Hide && !gameObject.activeSelf)
        {
            KillTween(ref HideTween);
            if (callback != null)
            {
                callback();
            }
            return;
        }
        KillTween(ref ShowTween);
        if (HideTween != null)
        {
            state = UIState.Animation;
            Tween tween = HideTween;
            tween.OnComplete(() =>
            {
                if (HideTween == tween)
                {
                    HideTween = null;
                }
                gameObject.SetActive(false);
                state = UIState.Hide;
                if (callback != null)
                {
                    callback();
                }
            }).Play();
        }
        else
        {
            gameObject.SetActive(false);
            state = UIState.Hide;
            if (callback != null)
            {
                callback();
            }
        }
    }

    private static void KillTween(ref Tween tween)
    {
        if (tween != null)
        {
            tween.Kill();
            tween = null;
        }
    }
}
