/*
 * Runs the company certification form. On awake it fills a founding-year dropdown, groups the
 * staff-size toggles, and hooks the licence picture picker and the add-area button; on start it
 * fetches any saved certificate to fill the fields. Chosen service areas are kept in servedareas
 * as area items are added or deleted. Apply checks each field in turn, joins the areas with
 * underscores and sends them with the picture as JPEG bytes. The licence texture path received
 * from the server is released on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

public class CompanyContent : ViewPresenter
{
    public InputFieldView companyNameInput;
    public InputFieldView nameInput;
    public InputFieldView phoneInput;
    public InputFieldView companyIntroduceInput;
    public RawImageView pic;
    public ButtonView selectPic;

    private Dropdown year;
    private MyToggleGroup companyPeopleContent;
    private Transform zoneContent;
    private GetLocalPic getpic;
    private string texPath;
    public SelectAreaBtn add;
    private Transform initItem;
    private List<string> servedareas;
    protected override void WhenAwake()
    {
        year = m_transform.Find("FoundedTimeDropdown/Dropdown").GetComponent<Dropdown>();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        int now = System.DateTime.Now.Year;
        // Twenty options, newest first: with current year Y they read Y, Y-1 down to Y-19, so
        // option 0 is the current year.
        for (int i = 0; i < 20; i++)
        {
            options.Add(new Dropdown.OptionData((now - i).ToString())); 
        }
        year.options = options;

        var toggleArray = m_transform.Find("CompanyPeopleContent").GetComponentsInChildren<ToggleButton>();
        companyPeopleContent = new MyToggleGroup(toggleArray);

        zoneContent = m_transform.Find("ZoneContent");

        getpic = new GetLocalPic();
        getpic.callback = t => 
        {
            if (t != null)
            {
                pic.rawImage.texture = t;
            }
        };
        selectPic.button.onClick.AddListener(getpic.SelectFile);

        add.SelectAction += AddArea;
        // The template for area items sits beside the add button's parent, two levels up, not
        // inside the grid it is cloned into.
        initItem = add.transform.parent.parent.Find("InitItem");
        servedareas = new List<string>();
    }

    protected override void WhenStart()
    {
        FillData();
    }
    
    protected override void WhenDestroy()
    {
        selectPic.button.onClick.RemoveListener(getpic.SelectFile);
        Singleton<RawImageManager>.Instance.DestroyTex(texPath);
    }

    /// <summary>
    /// Checks company name, contact name, phone, staff size, served areas and picture in that
    /// order; the first missing one is reported through ErrorHandle with code -1 and ends the
    /// method before any request is sent.
    /// </summary>
    public void Apply(int typeid)
    {
        string companyname = companyNameInput.TextContent;
        if(string.IsNullOrEmpty(companyname))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CompanyName);
            return;
        }

        string name = nameInput.TextContent;
        if(string.IsNullOrEmpty(name))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }

        string phone = phoneInput.TextContent;
        if(string.IsNullOrEmpty(phone))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Contactphone);
            return;
        }

        // The year sent is the selected option's text parsed as an integer, not the dropdown
        // index.
        int yearindex = int.Parse(year.options[year.value].text);
        
        int people = companyPeopleContent.GetIsOnIndex();
        if(people == -1)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Companysize);
            return;
        }

        string serverarea = string.Empty;
        // Joins areas with underscores, e.g. ["A","B","C"] gives "A_B_C"; an empty list leaves the
        // string empty and fails the next check.
        for (int i = 0; i < servedareas.Count; i++)
        {
            if (!string.IsNullOrEmpty(serverarea))
            {
                serverarea += "_";
            }
            serverarea += servedareas[i];
        }

        if(string.IsNullOrEmpty(serverarea))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_ServerArea);
            return;
        }

        string intro = companyIntroduceInput.TextContent;
        byte[] texdata = null;
        if (pic.rawImage.texture)
        {
            // The texture is re-encoded as JPEG at quality 90, whatever format it was loaded from.
            texdata = (pic.rawImage.texture as Texture2D).EncodeToJPG(90);
        }
        else
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Businesslicense);
            return;
        }

        APIHelper.DoWaiting();
        APIHelper.ApplyEnterpriseCert(companyname, name, phone, yearindex, people, serverarea, intro, texdata, typeid
        , (e, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
            }
        });
    }

    void FillData()
    {
        APIHelper.GetEnterpriseCert((c, s) =>
        {
            if (s == HTTPStatus.OK && c != null)
            {
                companyNameInput.TextContent = c.CompanyName;
                nameInput.TextContent = c.Contact;
                phoneInput.TextContent = c.ContactPhone;
                // Selects the option whose text matches the saved year, so Apply sends that year.
                int savedYear = year.options.FindIndex(o => o.text == c.Established.ToString());
                if (savedYear >= 0)
                {
                    year.value = savedYear;
                }
                // Saved areas use the same underscore separator as Apply; each part clicks the
                // first zone toggle whose label matches exactly, and parts with no match are
                // skipped.
                string[] temp = c.ServedAreas.Split('_');
                var toggleButtons = zoneContent.GetComponentsInChildren<ToggleButton>();
                for (int i = 0; i < temp.Length; i++)
                {
                    for (int j = 0; j < toggleButtons.Length; j++)
                    {
                        if (temp[i] == toggleButtons[j].text.text)
                        {
                            toggleButtons[j].OnClick();
                            break;
                        }
                    }
                }
                companyIntroduceInput.TextContent = c.Introduction;
                // The path is kept so WhenDestroy can release the same texture from
                // RawImageManager.
                texPath = c.BusinessLicense;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, texPath, pic.rawImage);
            }
        });
    }
    
    void AddArea(string s)
    {
        // Duplicate area names are ignored, so each name appears once in the list and in the grid.
        if(servedareas.Contains(s))
        {
            return;
        }
        var clone = UnityEngine.Object.Instantiate(initItem.gameObject);
        UIClickListener.Get(clone).ClickHandler = DeleteArea;
        clone.transform.SetParent(add.gameObject.transform.parent, false);
        // After parenting, the clone is the last child; index childCount - 2 moves it just ahead
        // of the child that was last before it.
        clone.transform.SetSiblingIndex(add.gameObject.transform.parent.childCount - 2);
        clone.SetActive(true);
        clone.GetComponentInChildren<Text>().text = s;
        var layout = clone.transform.parent.GetComponent<GridLayoutGroup>();
        // A remainder of 1 means this child starts a new grid row. Example: constraintCount 3,
        // cellSize.y 40, spacing.y 10 and childCount 7 give 3 rows and height 3*40 + 2*10 = 140,
        // and the parent rect grows by 140/3, about 46.7.
        if (add.gameObject.transform.parent.childCount % layout.constraintCount == 1)
        {
            var cc = Mathf.CeilToInt(add.gameObject.transform.parent.childCount * 1.0f / layout.constraintCount);
            var height = cc * layout.cellSize.y + (cc - 1) * layout.spacing.y;
            zoneContent.GetComponent<LayoutElement>().preferredHeight = height;
            var temp = m_transform.parent as RectTransform;
            temp.sizeDelta = new Vector2(temp.sizeDelta.x, temp.sizeDelta.y + height / cc);
        }
        servedareas.Add(s);
    }

    void DeleteArea(GameObject go)
    {
        string s = go.GetComponentInChildren<Text>().text;
        if(servedareas.Contains(s))
        {
            servedareas.Remove(s);
        }
        UnityEngine.Object.Destroy(go);
    }
}
