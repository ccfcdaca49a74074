/*
 * Lets the user set a flat map model's length and width in the current display unit and applies
 * them as the model's local scale. Start registers the listeners before Init, so Init's writes to
 * the input texts pass through the value handlers. Values are kept in display units and divided by
 * ConfigHelper.Unit.Factor when applied. oldFactor lets a unit switch convert the stored numbers.
 * The edit button writes the model's angle and bounds size back to the asset detail, sends it with
 * APIHelper.AddAsset and raises StartEditModel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lanvafen.HouseBox;

public class MapPanel : MonoBehaviour
{
    private InputField widthInput;
    private InputField lengthInput;
    /// <summary>
    /// Length and width in the display unit; length feeds the model's X scale and width its Z
    /// scale.
    /// </summary>
    private float width;
    private float length;
    private Text lengtgCompany;
    private Text widthCompany;
    private float oldFactor;
    private Lanvafen.HouseBox.Models.PersonalAssetDetail personalAssetDetail;
    private GameObject goEditBtn;
    private void Awake()
    {
        personalAssetDetail = Singleton<UploadModelManager>.Instance.personalAssetDetail;
        widthInput = transform.Find("WidthInput").GetComponent<InputField>();
        lengtgCompany = transform.Find("lengtgCompany").GetComponent<Text>();
        widthCompany = transform.Find("widthCompany").GetComponent<Text>();
        lengthInput = transform.Find("LengthInput").GetComponent<InputField>();
        goEditBtn = transform.Find("goEditBtn").gameObject;
    }
    // Start is called before the first frame update
    void Start()
    {
        AddLisenter();
        ShowInfo();
        Init();
    }
    private void Init()
    {
        length = ConfigHelper.Unit.Factor;
        width = ConfigHelper.Unit.Factor;
        if (Singleton<UploadModelManager>.Instance.renderType.Equals(RenderType.Map))
        {
            Singleton<UploadModelManager>.Instance.model.transform.position = new Vector3(0, 0.01f, 0);
            if (string.IsNullOrEmpty(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size))
            {
                Texture2D texture2D = Singleton<UploadModelManager>.Instance.model.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex") as Texture2D;
                int textureHeight = texture2D.height;
                int textureWidth = texture2D.width;
                // The longer texture side keeps the full factor and the shorter one is scaled by
                // the aspect ratio, with the int cast dropping any fraction. With Factor 100 and a
                // texture 512 wide and 1024 high, length becomes 50 and width stays 100, so
                // SettingScale gives a scale of (0.05, 0.001, 0.1).
                if (textureHeight > textureWidth)
                {
                    length = (int)((float)textureWidth / (float)textureHeight * ConfigHelper.Unit.Factor);
                }
                else
                {
                    width = (int)((float)textureHeight / (float)textureWidth * ConfigHelper.Unit.Factor);
                }

                widthInput.text = width.ToString();
                lengthInput.text = length.ToString();
                SettingScale();
            }
            else
            {
                // A saved Size has its X and Z scaled by Factor / 100, so "(2.0, 1.0, 3.0)" with
                // Factor 100 gives length 2 and width 3. SettingScale is not called here: the text
                // writes below run the input handlers, which apply the scale when the text
                // changes.
                Vector3 info = getVector3(Singleton<UploadModelManager>.Instance.personalAssetDetail.Size);
                Debug.Log(info);
                length = info.x * ConfigHelper.Unit.Factor / 100;
                width = info.z * ConfigHelper.Unit.Factor / 100;

                widthInput.text = (info.z * ConfigHelper.Unit.Factor / 100).ToString();
                lengthInput.text = (info.x * ConfigHelper.Unit.Factor / 100).ToString();
            }
        }
        oldFactor = ConfigHelper.Unit.Factor;
        MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
    }

    /// <summary>
    /// Reads the form Vector3.ToString produces: it strips the parentheses, splits on commas and
    /// float.Parse reads the first three parts, throwing on non-numeric text.
    /// </summary>
    Vector3 getVector3(string info)
    {
        info = info.TrimStart('(').TrimEnd(')');
        string[] str3 = info.Split(',');
        return (Vector3)new Lanvafen.HouseBox.Models.IVector3() { X = float.Parse(str3[0]), Y = float.Parse(str3[1]), Z = float.Parse(str3[2]) };
    }

    private void ShowInfo()
    {
        lengtgCompany.text = ConfigHelper.Unit.Unit;
        widthCompany.text = ConfigHelper.Unit.Unit;
    }

    private void AddLisenter()
    {
        // These handlers must be in place before Init writes the input texts, since those writes
        // apply the scale for a saved Size.
        AddInputListener(widthInput, widthInputValue);
        AddInputListener(lengthInput, lengthInputValue);
        EventDispatcher.AddListener(MyEventType.SwitchUnit, SwitchUnit);
        UIClickListener.Get(goEditBtn).ClickHandler += GoEditBtnClick;
    }

    private void GoEditBtnClick(GameObject obj)
    {
        Transform model = Singleton<UploadModelManager>.Instance.model.transform;
        personalAssetDetail.Angle = model.eulerAngles.ToString();
        personalAssetDetail.Size = CombineMeshes.GetBounds(model.gameObject).size.ToString();
        // The callback stores the returned Guid as the asset Id only on HTTP OK; other statuses
        // leave Id unchanged.
        Lanvafen.HouseBox.APIHelper.AddAsset(personalAssetDetail.Id, personalAssetDetail.Category, personalAssetDetail.Tags, personalAssetDetail.AccessLevel,
            Singleton<UploadModelManager>.Instance.AddAttributes, personalAssetDetail.Size, personalAssetDetail.Angle, personalAssetDetail.File.Guid,
            personalAssetDetail.AllowCopying
            , 0, string.Empty, 0, (r, s) =>
            {
                if (s == HTTPStatus.OK)
                {
                    Debug.Log(r.Guid);
                    personalAssetDetail.Id = r.Guid;
                }
            }
        );
        EventDispatcher.TriggerEvent(ModelEventType.StartEditModel);
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
    }

    private void SwitchUnit()
    {
        lengtgCompany.text = ConfigHelper.Unit.Unit;
        widthCompany.text = ConfigHelper.Unit.Unit;
        // Converts by the ratio of factors, so width 50 at old Factor 100 becomes 500 at Factor
        // 1000. The text writes rerun the handlers, and SettingScale divides by the new Factor, so
        // the model's scale stays the same.
        width = width * ConfigHelper.Unit.Factor / oldFactor;
        length = length * ConfigHelper.Unit.Factor / oldFactor;
        oldFactor = ConfigHelper.Unit.Factor;
        widthInput.text = width.ToString();
        lengthInput.text = length.ToString();
    }

    private void lengthInputValue(string arg0)
    {
        // Clearing the field keeps the last value instead of setting zero.
        if (string.IsNullOrEmpty(arg0))
            return;
        length = float.Parse(arg0);
        SettingScale();
    }

    private void widthInputValue(string arg0)
    {
        if (string.IsNullOrEmpty(arg0))
            return;
        width = float.Parse(arg0);
        SettingScale();
    }

    private void SettingScale()
    {
        Vector3 vector = new Vector3(length, 1f, width);
        Singleton<UploadModelManager>.Instance.model.transform.localScale = vector / ConfigHelper.Unit.Factor / 10;
    }

    private void AddInputListener(InputField inputField, UnityAction<string> action)
    {
        inputField.onValueChanged.AddListener(action);
    }
}
