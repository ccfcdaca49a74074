/*
 * Builds a panel of sliders that edit an object's length, width and normalized start point, and
 * reports changes through the scale and move events. Init must run after the controller has set
 * sizeValue, scaleValue and positionValue, because the slider ranges and starting values are
 * derived from them. Length and width are shown as size times scale. When both lock toggles are
 * on, moving one slider copies its ratio to the other. The constraint button and the toggles share
 * a three-state display kept by UpdateConstraintState, and Visible fades the panel in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextureControlView : ViewPresenter
{
    // 缩放
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;
    // 移动
    public event ObjectBehaviour<Vector2> OnTransBehaviour;


    private Tweener tweener;

    private SliderGroup length;
    private SliderGroup width;

    private Toggle lengthToggle;
    private Toggle widthToggle;

    private SliderGroup startPointX;
    private SliderGroup startPointY;

    [HideInInspector]
    public Vector3 scaleValue;
    [HideInInspector]
    public Vector3 sizeValue;
    [HideInInspector]
    public Vector3 positionValue;
    [HideInInspector]
    public bool initialized = false;

    private Button constraint;
    private ConstraintState constraintState;

    public void Init()
    {
        lengthToggle = transform.Find("Properties/Length/Check").GetComponent<Toggle>();
        lengthToggle.onValueChanged.AddListener((bool isOn) =>
        {
            UpdateConstraintState();
        });
        // The range runs from one tenth to ten times the base size. For example, sizeValue.x 2
        // with scale 1 starts at 2 within 0.2 to 20.
        length = new SliderGroup(transform.Find("Properties/Length"), sizeValue.x * scaleValue.x, sizeValue.x * 0.1f, sizeValue.x * 10f, 0.01f, value =>
        {
            // Scale is the slider value divided by the base size, so length 4 on a size of 2 gives
            // an x scale of 2.
            scaleValue = new Vector3(value / sizeValue.x, width.Value / sizeValue.y, 1);
            if (lengthToggle.isOn && widthToggle.isOn)
            {
                // With both toggles locked, y takes the same ratio, and the width slider is
                // rewritten through InitValue so that both sides keep equal proportion to their
                // base sizes.
                scaleValue.y = (value / sizeValue.x);
                width.InitValue((sizeValue.y) * scaleValue.y);
            }
            OnScaleBehaviour(Behaviour.Scale, scaleValue);
        });

        widthToggle = transform.Find("Properties/Width/Check").GetComponent<Toggle>();
        widthToggle.onValueChanged.AddListener((bool isOn) =>
        {
            UpdateConstraintState();
        });
        width = new SliderGroup(transform.Find("Properties/Width"), sizeValue.y * scaleValue.y, sizeValue.y * 0.1f, sizeValue.y * 10f, 0.01f, value =>
        {
            scaleValue = new Vector3(length.Value / sizeValue.x, value / sizeValue.y, 1);
            if (widthToggle.isOn && lengthToggle.isOn)
            {
                // This mirrors the length handler: the width ratio is copied to x, and the length
                // slider is rewritten to match.
                scaleValue.x = value / sizeValue.y;
                length.InitValue((sizeValue.x) * scaleValue.x);
            }
            OnScaleBehaviour(Behaviour.Scale, scaleValue);
        });

        // The start point is normalized to the 0 to 1 range, and each slider changes only its own
        // axis of positionValue.
        startPointX = new SliderGroup(transform.Find("Properties/StartPointX"), positionValue.x, 0, 1f, value =>
        {
            positionValue.x = (startPointX.Value);
            OnTransBehaviour(Behaviour.Trans, positionValue);
        });
        startPointY = new SliderGroup(transform.Find("Properties/StartPointY"), positionValue.y, 0, 1f, value =>
        {
            positionValue.y = ((startPointY.Value));
            OnTransBehaviour(Behaviour.Trans, positionValue);
        });

        transform.Find("Properties/Reset").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Reset returns both dimensions to their base size, which is scale 1, and moves the
            // start point to 0, 0.
            length.SetValue(sizeValue.x);
            width.SetValue(sizeValue.y);
            startPointX.SetValue(0);
            startPointY.SetValue(0);
        });

        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            Visible(false);
        });


        constraint = transform.Find("Properties/Constraint").GetComponent<Button>();
        constraint.onClick.AddListener(() =>
        {
            // A click while fully checked clears both toggles. From the partial or unchecked state
            // it sets both. Each toggle change then refreshes the display through its listener.
            if (constraintState == ConstraintState.Check)
            {

                lengthToggle.isOn = false;
                widthToggle.isOn = false;
            }
            else
            {
                lengthToggle.isOn = true;
                widthToggle.isOn = true;
            }
        });
    }

    void UpdateConstraintState()
    {
        // The state is Check when both toggles are on, NotAll when exactly one is, and UnCheck
        // when neither is. The full and half checkmark images show which.
        bool allOn = lengthToggle.isOn && widthToggle.isOn;
        bool partOn = lengthToggle.isOn || widthToggle.isOn;
        GameObject max = constraint.transform.Find("Background/Checkmark").gameObject;
        GameObject min = constraint.transform.Find("Background/HalfCheckmark").gameObject;

        if (allOn)
        {
            constraintState = ConstraintState.Check;
            max.SetActive(true);
            min.SetActive(false);
        }
        else
        {
            if (partOn)
            {
                constraintState = ConstraintState.NotAll;
                max.SetActive(false);
                min.SetActive(true);
            }
            else
            {
                constraintState = ConstraintState.UnCheck;
                max.SetActive(false);
                min.SetActive(false);
            }
        }
    }

    public void Visible(bool show)
    {
        if (tweener != null)
        {
            // Kill(true) completes any running fade first, so a pending hide's OnComplete
            // deactivation runs before a new show reactivates the object.
            tweener.Kill(true);
        }

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        if (show)
        {
            gameObject.SetActive(true);
            tweener = canvasGroup.DOFade(1, 0.5f).Play();
        }
        else
        {
            // The object is deactivated only after the half-second fade-out ends.
            tweener = canvasGroup.DOFade(0, 0.5f).OnComplete(() => { gameObject.SetActive(false); }).Play();
        }
    }
}
