/*
 * Lets the user pick an output size before capturing a new or replacement plan effect image or
 * panorama. Each of the three toggle rows writes its own value: image size to imageSizeType,
 * panorama size to panormaSizeType, and panorama layout straight into PlanEffectModel.curPmaType.
 * Each handler also recolors its row's labels. InitView or FillType sets type: 0 shows the
 * image-size row and captures with CaptureCamera, any other value shows the panorama rows and uses
 * CapturePanorama. Create passes null or updatePic to the capture, then hides the panel.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SelectResolutionPanel : MonoBehaviour
{
    public Transform selectResolutionPanel;
    public Button selectCloseBtn;
    public Button createBtn;

    public Transform toggleTol;
    public Toggle hdToggle;
    public Toggle k4Toggle;
    public Toggle k8Toggle;

    public Transform pnoToggleTol;
    public Toggle k3Toggle;
    public Toggle k6Toggle;
    public Toggle k12Toggle;

    /// <summary>
    /// Groups gathered in Awake from each row's children, so ChangeSelectColor can recolor a whole
    /// row at once.
    /// </summary>
    Toggle[] toggles;
    Toggle[] pnoToggles;
    Toggle[] typeToggles;

    public Transform typeToggleTol;
    public Toggle sixToggle;
    public Toggle oneToggle;
    public Toggle cubeToggle;


    ImageSizeType imageSizeType;
    PanoramaSizeType panormaSizeType;

    /// <summary>
    /// 0 means effect image. InitView sets 2 for a panorama, FillType can set any value, and the
    /// code handles any nonzero value as a panorama.
    /// </summary>
    int type;

    /// <summary>
    /// Chooses whether Create hands the capture null or updatePic.
    /// </summary>
    public bool isCreateEffect;

    /// <summary>
    /// 更新图
    /// </summary>
    public EffectPicture updatePic;

    /// <summary>
    /// Listeners are attached before HD, 3K and six-sided are switched on, so a default toggle that
    /// starts off fires its handler and sets the value and label colors. The panel then hides
    /// itself until it is opened.
    /// </summary>
    void Awake()
    {
        selectCloseBtn = transform.Find("Close").GetComponent<Button>();
        createBtn = transform.Find("CreateBtn").GetComponent<Button>();

        toggleTol = transform.Find("ToggleTol");
        hdToggle = transform.Find("ToggleTol/HDToggle").GetComponent<Toggle>();
        k4Toggle = transform.Find("ToggleTol/K4Toggle").GetComponent<Toggle>();
        k8Toggle = transform.Find("ToggleTol/K8Toggle").GetComponent<Toggle>();

        pnoToggleTol = transform.Find("PnoToggleTol");
        k3Toggle = transform.Find("PnoToggleTol/K3Toggle").GetComponent<Toggle>();
        k6Toggle = transform.Find("PnoToggleTol/K6Toggle").GetComponent<Toggle>();
        k12Toggle = transform.Find("PnoToggleTol/K12Toggle").GetComponent<Toggle>();

        typeToggleTol = transform.Find("TypeToggleTol");
        sixToggle = transform.Find("TypeToggleTol/SixToggle").GetComponent<Toggle>();
        oneToggle = transform.Find("TypeToggleTol/OneToggle").GetComponent<Toggle>();
        cubeToggle = transform.Find("TypeToggleTol/CubeToggle").GetComponent<Toggle>();


        selectCloseBtn.onClick.AddListener(CloseSelectBtnClick);
        createBtn.onClick.AddListener(CreateBtnClick);

        toggles = transform.Find("ToggleTol").GetComponentsInChildren<Toggle>();
        hdToggle.onValueChanged.AddListener(HDToggleChanged);
        k4Toggle.onValueChanged.AddListener(K4ToggleChanged);
        k8Toggle.onValueChanged.AddListener(K8ToggleChanged);

        pnoToggles = pnoToggleTol.GetComponentsInChildren<Toggle>();
        k3Toggle.onValueChanged.AddListener(K3ToggleChanged);
        k6Toggle.onValueChanged.AddListener(K6ToggleChanged);
        k12Toggle.onValueChanged.AddListener(K12ToggleChanged);

        typeToggles = typeToggleTol.GetComponentsInChildren<Toggle>();
        sixToggle.onValueChanged.AddListener(SixToggleChanged);
        oneToggle.onValueChanged.AddListener(OneToggleChanged);
        cubeToggle.onValueChanged.AddListener(CubeToggleChanged);

        hdToggle.isOn = true;
        k3Toggle.isOn = true;
        sixToggle.isOn = true;

        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// 矩形球面投影
    /// </summary>
    private void CubeToggleChanged(bool isTrue)
    {
        // Handlers act only when their toggle turns on and ignore the false call, so the last
        // toggle switched on in a row decides the value.
        if (isTrue)
        {
            Debug.Log("矩形球面投影");
            ChangeSelectColor(typeToggles);
            Singleton<PlanEffectModel>.Instance.curPmaType =
                PanoramaLayoutType.Equirectangular;
        }
    }

    /// <summary>
    /// 立方体图像条
    /// </summary>
    private void OneToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("立方体图像条");
            ChangeSelectColor(typeToggles);
            Singleton<PlanEffectModel>.Instance.curPmaType = PanoramaLayoutType.Compact;
        }
    }

    /// <summary>
    /// 立方体面片
    /// </summary>
    private void SixToggleChanged(bool isTrue)
    {
        if (isTrue)
        {
            Debug.Log("立方体面片");
            ChangeSelectColor(typeToggles);
            Singleton<PlanEffectModel>.Instance.curPmaType = PanoramaLayoutType.SixSided;
        }
    }

    /// <summary>
    /// With a picture, PanoId 0 gives type 0 and any other value gives 2; for example, PanoId 7
    /// shows the panorama rows at height 542. With a null picture the previous type is kept, so
    /// FillType should be called first for a new capture.
    /// </summary>
    public void InitView(EffectPicture pic, bool isCreate = true)
    {
        isCreateEffect = isCreate;
        updatePic = pic;
        if (updatePic != null)
        {
            if (updatePic.PanoId == 0)
            {
                type = 0;
            }
            else
            {
                type = 2;
            }
        }

        // Only the height changes, 417 for the image-size row and 542 for the two panorama rows;
        // the width is kept.
        if (type == 0)
        {
            toggleTol.gameObject.SetActive(true);
            pnoToggleTol.gameObject.SetActive(false);
            typeToggleTol.gameObject.SetActive(false);
            (transform as RectTransform).sizeDelta =
                new Vector2((transform as RectTransform).sizeDelta.x, 417);
        }
        else
        {
            toggleTol.gameObject.SetActive(false);
            pnoToggleTol.gameObject.SetActive(true);
            typeToggleTol.gameObject.SetActive(true);
            (transform as RectTransform).sizeDelta =
                new Vector2((transform as RectTransform).sizeDelta.x, 542);
        }
    }

    public void FillType(int type)
    {
        this.type = type;
    }

    /// <summary>
    /// 切换颜色
    /// </summary>
    /// <param name="toggleList"></param>
    void ChangeSelectColor(Toggle[] toggleList)
    {
        // Colors every label in the group from its own isOn, orange when on and light grey when
        // off; each toggle needs a Label child with a Text.
        for (int i = 0; i < toggleList.Length; i++)
        {
            if (toggleList[i].isOn)
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color =
                    new Color(252 / 255f, 162 / 255f, 0);
            }
            else
            {
                toggleList[i].transform.Find("Label").GetComponent<Text>().color =
                    new Color(220 / 255f, 220 / 255f, 220 / 255f);
            }
        }
    }

    private void K4ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("4k视频");
            ChangeSelectColor(toggles);
            imageSizeType = ImageSizeType._4K;
        }
    }

    private void HDToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("高清视频");
            ChangeSelectColor(toggles);

            imageSizeType = ImageSizeType.HD;
        }
    }

    private void K8ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("8k视频");
            ChangeSelectColor(toggles);

            imageSizeType = ImageSizeType._8K;
        }
    }

    private void K12ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("12k全景");
            ChangeSelectColor(pnoToggles);

            panormaSizeType = PanoramaSizeType._12K;
        }
    }

    private void K6ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("6k全景");
            ChangeSelectColor(pnoToggles);

            panormaSizeType = PanoramaSizeType._6K;
        }
    }

    private void K3ToggleChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.Log("3k全景");
            ChangeSelectColor(pnoToggles);

            panormaSizeType = PanoramaSizeType._3K;
        }
    }

    private void CreateBtnClick()
    {
        // The layout is not passed to CapturePanorama; it reaches the model through curPmaType,
        // which the layout toggles set.
        if (type == 0)
        {
            if (isCreateEffect)
            {
                Singleton<PlanEffectModel>.Instance.CaptureCamera(null, imageSizeType);
            }
            else
            {
                Singleton<PlanEffectModel>.Instance.CaptureCamera(updatePic, imageSizeType);
            }
        }
        else
        {
            if (isCreateEffect)
            {
                Singleton<PlanEffectModel>.Instance.CapturePanorama(null, panormaSizeType);
            }
            else
            {
                Singleton<PlanEffectModel>.Instance.CapturePanorama(updatePic, panormaSizeType);
            }
        }

        // The panel hides right after the capture call returns.
        this.transform.gameObject.SetActive(false);
    }

    private void CloseSelectBtnClick()
    {
        // Closing only hides the panel; the selections and type remain for the next opening.
        this.gameObject.SetActive(false);
    }
}
