/*
 * Builds an item-editing panel. It has a rotation slider and three size sliders (length, width,
 * height), and their callbacks turn a displayed size into a per-axis scale factor and raise
 * OnScaleBehaviour, while the toggles raise OnObjectBehaviour. Callers set sizeValue, scaleValue
 * and angleValue before Init, because Init reads them for each slider's start value and range;
 * ShowValues reloads them later without raising events. The three axis check toggles lock axes
 * together: when the moved axis is checked, every other checked axis takes the same scale factor
 * and its slider is redrawn. UpdateConstraintState keeps the Constraint button's state and mark in
 * step with those toggles, and Visible fades the panel through its CanvasGroup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoodsControlView : ViewPresenter
{
    /// <summary>
    /// The current fade tween; Visible finishes and kills it before starting another, so two fades
    /// never run on the same CanvasGroup.
    /// </summary>
    private Tweener tweener;
    private SliderGroup angle;
    private SliderGroup length;
    private SliderGroup width;
    private SliderGroup height;
    private Toggle lengthToggle;
    private Toggle widthToggle;
    private Toggle heightToggle;
    private Toggle sizeLineToggle;
    private Toggle posToggle;
    private Toggle rotateToggle;
    private Toggle scaleToggle;


    /// <summary>
    /// The item's scale factor per axis; multiplied by sizeValue it gives the length, width and
    /// height the sliders show.
    /// </summary>
    [HideInInspector] public Vector3 scaleValue;
    /// <summary>
    /// The item's base size per axis (x length, y width, z height); each size slider ranges from a
    /// tenth of it to ten times it, and the callbacks divide by it, so a zero component yields
    /// infinite or NaN factors.
    /// </summary>
    [HideInInspector] public Vector3 sizeValue;
    [HideInInspector] public float angleValue;
    [HideInInspector] public bool initialized = false;

    [HideInInspector] private Button constraint;

    /// <summary>
    /// Check, UnCheck or NotAll, written only by UpdateConstraintState; the Constraint button reads
    /// it to decide whether to clear or set all three axis toggles.
    /// </summary>
    private ConstraintState constraintState;

    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;

    /// <summary>
    /// Wires every control once; start values and ranges are captured from sizeValue, scaleValue
    /// and angleValue at this point, so those must already be set.
    /// </summary>
    public void Init()
    {
        // The angle slider covers 0 to 360 in whole degrees, and each change is passed on as a
        // Rotate behaviour carrying the new angle.
        angle = new SliderGroup(transform.Find("Properties/Angle"), (int) angleValue, 0, 360, delegate(int value)
            {
                // The event is invoked directly, so a listener must be attached before any control
                // is moved.
                OnObjectBehaviour.Invoke(Behaviour.Rotate, value);
            });

        lengthToggle = transform.Find("Properties/Length/Check").GetComponent<Toggle>();
        // Any change to an axis check recomputes the Constraint button's three-way state.
        lengthToggle.onValueChanged.AddListener((bool isOn) => { UpdateConstraintState(); });
        // The length slider shows base x times scale x; for example, size 2 and scale 1.5 show 3,
        // within a range of 0.2 to 20.
        length = new SliderGroup(transform.Find("Properties/Length"), sizeValue.x * scaleValue.x, sizeValue.x * 0.1f,
            sizeValue.x * 10,
            0.01f,
            delegate(float value)
            {
                // Starts from every axis's current display value divided by its base size, so an
                // unlocked axis keeps its present scale.
                Vector3 localScaleValue = new Vector3(value / sizeValue.x, width.Value / sizeValue.y,
                    height.Value / sizeValue.z);
                // Locking applies only when the moved axis is itself checked; each other checked
                // axis then takes the same factor. Example: with sizes (2, 4, 1), moving length to
                // 3 gives 1.5, so a checked width shows 6 and a checked height shows 1.5.
                if (lengthToggle.isOn)
                {
                    if (widthToggle.isOn)
                    {
                        localScaleValue.y = value / sizeValue.x;
                        // InitValue redraws the other slider without running its callback, so a
                        // locked pair sends one scale event instead of a chain of them.
                        width.InitValue(sizeValue.y * localScaleValue.y);
                    }

                    if (heightToggle.isOn)
                    {
                        localScaleValue.z = value / sizeValue.x;
                        height.InitValue(sizeValue.z * localScaleValue.z);
                    }
                }

                // A single event carries all three factors, including the ones just matched.
                OnScaleBehaviour.Invoke(Behaviour.Scale, localScaleValue);
            });

        widthToggle = transform.Find("Properties/Width/Check").GetComponent<Toggle>();
        widthToggle.onValueChanged.AddListener((bool isOn) => { UpdateConstraintState(); });
        width = new SliderGroup(transform.Find("Properties/Width"), sizeValue.y * scaleValue.y,
            sizeValue.y * 0.1f, sizeValue.y * 10, 0.01f,
            delegate(float value)
            {
                Vector3 localScaleValue = new Vector3(length.Value / sizeValue.x, value / sizeValue.y,
                    height.Value / sizeValue.z);
                // Mirrors the length callback with width as the driver: the shared factor is value
                // / sizeValue.y.
                if (widthToggle.isOn)
                {
                    if (lengthToggle.isOn)
                    {
                        localScaleValue.x = value / sizeValue.y;
                        length.InitValue(sizeValue.x * localScaleValue.x);
                    }

                    if (heightToggle.isOn)
                    {
                        localScaleValue.z = value / sizeValue.y;
                        height.InitValue(sizeValue.z * localScaleValue.z);
                    }
                }

                OnScaleBehaviour.Invoke(Behaviour.Scale, localScaleValue);
            });

        heightToggle = transform.Find("Properties/Height/Check").GetComponent<Toggle>();
        heightToggle.onValueChanged.AddListener((bool isOn) => { UpdateConstraintState(); });
        height = new SliderGroup(transform.Find("Properties/Height"), sizeValue.z * scaleValue.z, sizeValue.z * 0.1f,
            sizeValue.z * 10, 0.01f,
            delegate(float value)
            {
                Vector3 localScaleValue = new Vector3(length.Value / sizeValue.x, width.Value / sizeValue.y,
                    value / sizeValue.z);
                // Mirrors the length callback with height as the driver: the shared factor is
                // value / sizeValue.z.
                if (heightToggle.isOn)
                {
                    if (lengthToggle.isOn)
                    {
                        localScaleValue.x = value / sizeValue.z;
                        length.InitValue(sizeValue.x * localScaleValue.x);
                    }

                    if (widthToggle.isOn)
                    {
                        localScaleValue.y = value / sizeValue.z;
                        width.InitValue(sizeValue.y * localScaleValue.y);
                    }
                }

                OnScaleBehaviour.Invoke(Behaviour.Scale, localScaleValue);
            });

        // Reset goes through SetValue, so each callback fires: angle 0 raises a Rotate event, and
        // each size returned to its base size gives a factor of 1 on that axis.
        transform.Find("Properties/Reset").GetComponent<Button>().onClick.AddListener(delegate
        {
            angle.SetValue(0);
            length.SetValue(sizeValue.x);
            width.SetValue(sizeValue.y);
            height.SetValue(sizeValue.z);
        });

        transform.Find("Close").GetComponent<Button>().onClick.AddListener(delegate
        {
            Visible(false);
        });

        constraint = transform.Find("Properties/Constraint").GetComponent<Button>();
        // Works as a tri-state checkbox: when all three axes are checked it clears them, and
        // otherwise (none or some checked) it checks all three. Each isOn change runs
        // UpdateConstraintState through the toggle listeners.
        constraint.onClick.AddListener(delegate
        {
            if (constraintState == ConstraintState.Check)
            {
                lengthToggle.isOn = false;
                widthToggle.isOn = false;
                heightToggle.isOn = false;
            }
            else
            {
                lengthToggle.isOn = true;
                widthToggle.isOn = true;
                heightToggle.isOn = true;
            }
        });

        sizeLineToggle = transform.Find("Properties/SizeLine").GetComponent<Toggle>();
        posToggle = transform.Find("Properties/CoordinateXYZ/Pos").GetComponent<Toggle>();
        rotateToggle = transform.Find("Properties/CoordinateXYZ/Rotate").GetComponent<Toggle>();
        scaleToggle = transform.Find("Properties/CoordinateXYZ/Scale").GetComponent<Toggle>();
        // Each toggle gets a click handler that reads its state after the click, and a hover tip
        // text.
        UIClickListener.Get(sizeLineToggle.gameObject).ClickHandler = SizeLineClickHandler;
        UIClickListener.Get(posToggle.gameObject).ClickHandler = PosToggleClickHandler;
        UIClickListener.Get(rotateToggle.gameObject).ClickHandler = RotateToggleClickHandler;
        UIClickListener.Get(scaleToggle.gameObject).ClickHandler = ScaleToggleClickHandler;
        UITipListener.Get(sizeLineToggle.gameObject).SetTextInfo("尺寸线", 1f);
        UITipListener.Get(posToggle.gameObject).SetTextInfo("平移", 1f);
        UITipListener.Get(rotateToggle.gameObject).SetTextInfo("旋转", 1f);
        UITipListener.Get(scaleToggle.gameObject).SetTextInfo("缩放", 1f);
    }

    /// <summary>
    /// Sends 0 under SizeLine when the size-line toggle is on, and 1 when it is off.
    /// </summary>
    private void SizeLineClickHandler(GameObject obj)
    {
        if (sizeLineToggle.isOn)
            OnObjectBehaviour.Invoke(Behaviour.SizeLine, 0f);
        else
            OnObjectBehaviour.Invoke(Behaviour.SizeLine, 1f);
    }

    /// <summary>
    /// Pos, Rotate and Scale share the CoordinateXYZ behaviour and are told apart by the values 0,
    /// 1 and 2; each sends only when its toggle is on after the click.
    /// </summary>
    private void PosToggleClickHandler(GameObject obj)
    {
        if (posToggle.isOn)
            OnObjectBehaviour.Invoke(Behaviour.CoordinateXYZ, 0f);
    }

    private void RotateToggleClickHandler(GameObject obj)
    {
        if (rotateToggle.isOn)
            OnObjectBehaviour.Invoke(Behaviour.CoordinateXYZ, 1f);
    }

    private void ScaleToggleClickHandler(GameObject obj)
    {
        if (scaleToggle.isOn)
            OnObjectBehaviour.Invoke(Behaviour.CoordinateXYZ, 2f);
    }


    /// <summary>
    /// Maps the three axis checks to one state and shows the matching mark: all on gives Check with
    /// the full checkmark, none gives UnCheck with no mark, and one or two give NotAll with the
    /// half mark.
    /// </summary>
    private void UpdateConstraintState()
    {
        bool allCheck = lengthToggle.isOn && widthToggle.isOn && heightToggle.isOn;
        bool checked1 = lengthToggle.isOn || widthToggle.isOn || heightToggle.isOn;

        // Both marks are looked up by path on every call, so these children must exist under the
        // Constraint button.
        var g1 = constraint.transform.Find("Background/Checkmark").gameObject;
        var g2 = constraint.transform.Find("Background/HalfCheckmark").gameObject;

        if (allCheck)
        {
            constraintState = ConstraintState.Check;
            g1.SetActive(true);
            g2.SetActive(false);
        }
        else if (!checked1)
        {
            constraintState = ConstraintState.UnCheck;
            g1.SetActive(false);
            g2.SetActive(false);
        }
        else
        {
            constraintState = ConstraintState.NotAll;
            g1.SetActive(false);
            g2.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the values of another item on the sliders Init built, without sending them back to
    /// the item: each value is set before and after its new range, so no range change moves it.
    /// </summary>
    public void ShowValues()
    {
        angle.InitValue((int) angleValue);
        SliderGroup[] sliders = { length, width, height };
        for (int i = 0; i < 3; i++)
        {
            // Example: with size 2 and scale 3 the slider shows 6, inside the new range of 0.2 to
            // 20.
            sliders[i].InitValue(sizeValue[i] * scaleValue[i]);
            sliders[i].SetRanges(sizeValue[i] * 0.1f, sizeValue[i] * 10);
            sliders[i].InitValue(sizeValue[i] * scaleValue[i]);
        }
    }

    public void ChangeAngle()
    {
        // Steps to the next multiple of 90 and wraps at 360: 0 gives 90, 135 gives 180 (225 / 90
        // is 2 in integer division), and 270 gives 0. SetValue runs the slider callback, so a
        // Rotate event follows.
        angle.SetValue(((int) (angle.Value + 90) / 90 * 90) % 360);
    }

    public void Visible(bool show)
    {
        // Kill(true) completes the running fade first, so a pending hide's OnComplete deactivation
        // runs before a show reactivates the object.
        if (tweener != null)
            tweener.Kill(true);
        var group = GetComponent<CanvasGroup>();
        if (show)
        {
            // The object is activated before fading in so that the fade is visible; on hide,
            // deactivation waits for the 0.5 s fade to end.
            gameObject.SetActive(true);
            tweener = group.DOFade(1, 0.5f).Play();
        }
        else
        {
            tweener = group.DOFade(0, 0.5f).OnComplete(delegate { gameObject.SetActive(false); }).Play();
        }
    }


    private void Update()
    {
        // On releasing Space, turns on the toggle that matches CoordManager.selected; any other
        // value leaves all three toggles as they are.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (CoordManager.selected == CoordType.pos)
            {
                posToggle.isOn = true;
            }
            else if (CoordManager.selected == CoordType.rotate)
            {
                rotateToggle.isOn = true;
            }
            else if (CoordManager.selected == CoordType.scale)
            {
                scaleToggle.isOn = true;
            }
        }
    }
}
