/*
 * Controls a render panel: Start finds the close, save and local-upload buttons and two toggles by
 * child name and wires their handlers, and FillInfo supplies the save and upload callbacks that
 * the button clicks invoke. Enabling the panel calls ModelEditHelper.SetScaneModel and turns off
 * the main camera's TransformGizmo; disabling it hides the scene model and re-enables the gizmo
 * when the dynamic element view is open.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 渲染图片
/// </summary>
public class RenderingPanel : MonoBehaviour
{
    private GameObject closeBtn;
    public Button preservationBtn;  //保存按钮
    public Button localUploadBtn;   //本地上传按钮
    public System.Action preserAction; //保存事件
    public System.Action localAction;
    public Color NormalColor = new Color(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Highlight color for the chosen toggle's label, given as 0-255 components divided by 255.
    /// </summary>
    public Color SelectColor = new Color(1.0f, 141.0f / 255.0f, 19.0f / 255.0f);
    private Toggle one;
    private Toggle two;

    // Start is called before the first frame update
    void Start()
    {
        closeBtn = transform.Find("CloseBtn").gameObject;
        preservationBtn = transform.Find("preservationBtn").GetComponent<Button>();
        localUploadBtn = transform.Find("LocalUpload").GetComponent<Button>();
        one = transform.Find("ToggleGroupBg/One").GetComponent<Toggle>();
        two = transform.Find("ToggleGroupBg/Two").GetComponent<Toggle>();
        // The toggles use UIClickListener instead of onValueChanged; each handler colors the
        // clicked toggle's label with SelectColor and the other label with NormalColor.
        UIClickListener.Get(one.gameObject).ClickHandler = OneClickHandler;
        UIClickListener.Get(two.gameObject).ClickHandler = TwoClickHandler;
        preservationBtn.onClick.AddListener(PreservationBtnClick);
        localUploadBtn.onClick.AddListener(LocalUploadBtnClick);
        AddListener();
    }
    /// <summary>
    /// Must be called before either button is clicked, since the click handlers invoke these
    /// actions.
    /// </summary>
    public void FillInfo(System.Action preserAction, System.Action localAction)
    {
        this.preserAction = preserAction;
        this.localAction = localAction;
    }
    private void PreservationBtnClick()
    {
        Debug.Log("保存按钮点击");
        preserAction();
    }

    private void LocalUploadBtnClick()
    {
        Debug.Log("本地上传按钮点击");
        localAction();
    }

    private void AddListener()
    {
        UIClickListener.Get(closeBtn).ClickHandler += CloseBtnClick;
    }

    /// <summary>
    /// Closing only deactivates this panel and asks UIManager to destroy the hollow-out mask view.
    /// </summary>
    private void CloseBtnClick(GameObject obj)
    {
        transform.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.DestroyUI(UIType.HollowOutMaskView,null);
    }

    private void OneClickHandler(GameObject obj)
    {
        one.GetComponentInChildren<Text>().color = SelectColor;
        two.GetComponentInChildren<Text>().color = NormalColor;
    }

    private void TwoClickHandler(GameObject obj)
    {
        one.GetComponentInChildren<Text>().color = NormalColor;
        two.GetComponentInChildren<Text>().color = SelectColor;    
    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnEnable()
    {
        ModelEditHelper.SetScaneModel();
        TransformGizmo editor = Camera.main.gameObject.GetComponent<TransformGizmo>();
        if (editor != null)
        {
            editor.enabled = false;
        }
    }
    private void OnDisable()
    {
        // The gizmo is re-enabled only when the dynamic element view has been created and is
        // active.
        if (Singleton<UIManager>.Instance.UIViews.ContainsKey(UIType.DynamicElementView))
        {
            if (Singleton<UIManager>.Instance.UIViews[UIType.DynamicElementView].activeSelf == false)
            {
                ModelEditHelper.HideSceneModel();
            }
            else
            {
                TransformGizmo editor = Camera.main.gameObject.GetComponent<TransformGizmo>();
                editor.enabled = true;
            }
        }
        ModelEditHelper.HideSceneModel();
    }
}
