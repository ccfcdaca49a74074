/*
 * Lets the user pick one of three access settings: private, public or everybody. Each click sets
 * an access-level and copy-permission pair, marks the chosen button, highlights its text and
 * broadcasts the pair as a JurisdictionSelect event. Button references are found in Awake and
 * wired in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SelectAuthority : MonoBehaviour {

    private GameObject privateBtn;

    private GameObject publicBtn;

    private GameObject everybodyBtn;

    /// <summary>
    /// The buttons set these pairs: private 0/0, public 2/0, everybody 2/2. Until a click they hold
    /// accessLevel 1 and allowCopying 0.
    /// </summary>
    private int allowCopying = 0;
    private int accessLevel=1;

    /// <summary>
    /// Text colour of the chosen button; the other two are reset to normalColor.
    /// </summary>
    private Color selectColor=new Color(254f/255f,141f / 255f,19f/255f);
    private Color normalColor=Color.white;

    void Awake()
    {
        privateBtn = transform.Find("PrivateBtn").gameObject;
        publicBtn = transform.Find("PublicBtn").gameObject;
        everybodyBtn = transform.Find("EverybodyBtn").gameObject;
    }

    void Start()
    {
        AddListener();
    }

    void AddListener()
    {

        // Plain assignment replaces any handler already on each listener instead of adding
        // another.
        UIClickListener.Get(privateBtn).ClickHandler = PrivateBtnClick; 
        UIClickListener.Get(publicBtn).ClickHandler = PublicBtnClick;
        UIClickListener.Get(everybodyBtn).ClickHandler = EverybodyBtnClick;
    }

    void SureBtnBtnClick(GameObject obj)
    {
        // Sends the current pair unchanged and then hides the panel.
        EventDispatcher.TriggerEvent<int, int>(ModelEventType.JurisdictionSelect, accessLevel, allowCopying);
        this.gameObject.SetActive(false);
    }

    void CloseBtnClick(GameObject obj)
    {
        this.gameObject.SetActive(false);
    }

    public void EverybodyBtnClick(GameObject obj)
    {
        // Child 0 of each button serves as its selected marker; only the clicked button's marker
        // is left on.
        privateBtn.transform.GetChild(0).gameObject.SetActive(false);
        publicBtn.transform.GetChild(0).gameObject.SetActive(false);
        everybodyBtn.transform.GetChild(0).gameObject.SetActive(true);
        accessLevel = 2;
        allowCopying = 2;

        // The event fires on every choice, so listeners receive each change at once.
        EventDispatcher.TriggerEvent<int, int>(ModelEventType.JurisdictionSelect, accessLevel, allowCopying);
        ChangeColor(everybodyBtn);
    }

    public void PublicBtnClick(GameObject obj)
    {
        privateBtn.transform.GetChild(0).gameObject.SetActive(false);
        everybodyBtn.transform.GetChild(0).gameObject.SetActive(false);
        publicBtn.transform.GetChild(0).gameObject.SetActive(true);
        accessLevel = 2;
        allowCopying = 0;
        EventDispatcher.TriggerEvent<int, int>(ModelEventType.JurisdictionSelect, accessLevel, allowCopying);
        ChangeColor(publicBtn);
    }

    public void PrivateBtnClick(GameObject obj)
    {
        everybodyBtn.transform.GetChild(0).gameObject.SetActive(false);
        publicBtn.transform.GetChild(0).gameObject.SetActive(false);
        privateBtn.transform.GetChild(0).gameObject.SetActive(true);
        accessLevel = 0;
        allowCopying = 0;
        EventDispatcher.TriggerEvent<int, int>(ModelEventType.JurisdictionSelect, accessLevel, allowCopying);
        ChangeColor(privateBtn);
    }

    /// <summary>
    /// Takes the first three children of this panel to be the three buttons, each with a "Text"
    /// child. Only the button equal to obj gets selectColor.
    /// </summary>
    void ChangeColor(GameObject obj)
    {
        List<GameObject> list = new List<GameObject>();
        GameObject obj1 = transform.GetChild(0).gameObject;
        list.Add(obj1);
        obj1 = transform.GetChild(1).gameObject;
        list.Add(obj1);
        obj1 = transform.GetChild(2).gameObject;
        list.Add(obj1);
        for (int i = 0; i < list.Count; i++)
        {
            if(list[i] != obj)
            {
                list[i].transform.Find("Text").GetComponent<Text>().color = normalColor;
            }
            else
            {
                list[i].transform.Find("Text").GetComponent<Text>().color = selectColor;
            }
        }
    }

}
