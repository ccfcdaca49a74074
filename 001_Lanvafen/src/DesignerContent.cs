using Lanvafen.MelvoVio;
using System.Collections.Generic;

/// <summary>
/// Designer form of the certification page: name, phone, working years, the styles the designer
/// is good at, id number and a photo of the id card. It goes through the same certificate request
/// as the company form, with the designer's role as its type.
/// </summary>
public class DesignerContent : ViewPresenter
{
    public InputFieldView nameInput;
    public InputFieldView phoneInput;
    public InputFieldView workingYearsInput;
    public InputFieldView idNumberInput;
    public InputFieldView introduceInput;
    public ToggleView[] styles;
    public RawImageView idPic;
    public ButtonView selectPic;

    private GetLocalPic getpic;

    protected override void WhenStart()
    {
        getpic = new GetLocalPic();
        // A failed pick keeps the current photo.
        getpic.callback = t =>
        {
            if (t != null)
            {
                idPic.rawImage.texture = t;
            }
        };
        selectPic.button.onClick.AddListener(getpic.SelectFile);
    }

    protected override void WhenDestroy()
    {
        if (getpic != null)
        {
            selectPic.button.onClick.RemoveListener(getpic.SelectFile);
            getpic.Destroy();
        }
    }

    /// <summary>
    /// Checks the fields in order (the first missing one is reported) and sends the request; only
    /// a success leaves the page. The id number goes in the company-name slot of the request and
    /// the chosen styles, joined by '_', in the served-areas slot.
    /// </summary>
    public void Apply(int typeid)
    {
        string name = nameInput.TextContent;
        if (string.IsNullOrEmpty(name))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }
        string phone = phoneInput.TextContent;
        if (string.IsNullOrEmpty(phone))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Contactphone);
            return;
        }
        int years;
        if (!int.TryParse(workingYearsInput.TextContent, out years))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_WorkingYears);
            return;
        }
        List<string> chosen = new List<string>();
        foreach (ToggleView style in styles)
        {
            if (style.toggle.isOn)
            {
                chosen.Add(style.LabelContent);
            }
        }
        if (chosen.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_GoodatStyle);
            return;
        }
        string idNumber = idNumberInput.TextContent;
        if (string.IsNullOrEmpty(idNumber))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber);
            return;
        }
        if (!idPic.rawImage.texture)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber_Pic);
            return;
        }
        byte[] photo = (idPic.rawImage.texture as UnityEngine.Texture2D).EncodeToJPG(90);
        APIHelper.DoWaiting();
        APIHelper.ApplyEnterpriseCert(idNumber, name, phone, years, 0, string.Join("_", chosen.ToArray()), introduceInput.TextContent, photo, typeid,
            (e, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
    }
}
