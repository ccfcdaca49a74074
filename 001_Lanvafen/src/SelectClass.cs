/*
 * A two-level category picker. Start adds one toggle per major category to the second grid.
 * Clicking one stores its name, clears the third-level choice and rebuilds the third grid from
 * that major's categories. Clicking a third-level toggle stores its id and name. Ensure raises
 * ClassSelect with those values and hides the panel, while Close only hides it. Every toggle is
 * cloned from the "Toggle" child found in Awake, so Awake must have run before Start.
 */
using Lanvafen.HouseBox.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectClass : MonoBehaviour {

    private Transform secondGrid;
    private Transform thirdGrid;
    private Toggle tagTemplate;
    private GameObject colseBtn;
    private GameObject sureBtn;

    private string secondName;

    private string thirdName;

    /// <summary>
    /// Holds 0 while no third-level category is chosen; ClickAction sets it back to 0 each time the
    /// major category changes.
    /// </summary>
    private int iThird;

    private void Awake()
    {
        secondGrid = transform.Find("SecondView/Grid");
        thirdGrid = transform.Find("ThirdView/Grid");
        colseBtn = transform.Find("CloseBtn").gameObject;
        sureBtn = transform.Find("Ensure").gameObject;
        tagTemplate = transform.Find("Toggle").GetComponent<Toggle>();
    }

    // Use this for initialization
    void Start () {
        ShowSecondClass();
        AddListener();
    }
    //显示二级分类选择
    private void ShowSecondClass()
    {
        var classifys = WebConfigHelper.MajorCategorys;
        for (int i = 0; i < classifys.Count; i++)
        {
            var item = classifys[i];
            // The template stays inactive; each clone is activated and parented with
            // worldPositionStays false so it takes the grid's layout, and it is named after the
            // category id.
            var tag = Instantiate<Toggle>(tagTemplate);
            tag.name = item.Id.ToString();
            tag.gameObject.SetActive(true);
            tag.transform.SetParent(secondGrid, false);
            ClassifyItem cItem = tag.gameObject.AddComponent<ClassifyItem>();
            ToggleGroup toggleGroup = secondGrid.GetComponent<ToggleGroup>();
            tag.group = toggleGroup;
            cItem.FillInfo(item.Id, item.Name, ClickAction);
        }
    }


    private void ClickAction(int id,string txtName)
    {
        secondName = txtName; 
        // Clearing the third-level choice here stops a pick made under the previous major category
        // from being sent with the new one.
        iThird = 0;
        thirdName = null;
        var list = WebConfigHelper.GetCategorysByMajorId(id);
        UpDataThirdLevel(list);
    }
    /// <summary>
    /// Turns off the MyToggle of every child under parset whose object name differs from name, so
    /// only the toggle with that name can stay on.
    /// </summary>
    private void SetBtnStatu(string name, Transform parset)
    {
        for (int i = 0; i < parset.childCount; i++)
        {
            GameObject obj = parset.GetChild(i).gameObject;
            MyToggle myToggle = obj.GetComponent<MyToggle>();
            if (!name.Equals(obj.name)) {
                obj.GetComponent<MyToggle>().IsOn(false);
            } 
        }
    }
    private void UpDataThirdLevel(List<Category> thirdLevels)
    {
        var num = thirdLevels.Count;
        // Removes the old third-level toggles before the new major's categories are added; the
        // loop runs backwards from the last child.
        for (int i = thirdGrid.childCount - 1; i > -1; i--)
        {
            Destroy(thirdGrid.GetChild(i).gameObject);
        }

        for (int i = 0; i < num; i++)
        {
            var item = thirdLevels[i];
            var tag = Instantiate<Toggle>(tagTemplate);
            tag.name = item.Id.ToString();
            tag.gameObject.SetActive(true);
            tag.transform.SetParent(thirdGrid, false);
            ToggleGroup toggleGroup = thirdGrid.GetComponent<ToggleGroup>();
            tag.group = toggleGroup;
            ClassifyItem cfitem = tag.gameObject.AddComponent<ClassifyItem>();
            cfitem.FillInfo(item.Id, item.Name, ThirdHandle);
        }
    }
    private void ThirdHandle(int id, string name)
    {
        thirdName = name;
        iThird = id;
    }
    private void AddListener()
    {
        UIClickListener.Get(colseBtn).ClickHandler += ColseBtnClick;
        UIClickListener.Get(sureBtn).ClickHandler += SureBtnClick;
    }

    private void SureBtnClick(GameObject obj)
    {
        // If no third-level category was picked, this sends id 0, and the null thirdName adds
        // nothing, so the text ends with "-". With no major picked either, the text is just "-".
        EventDispatcher.TriggerEvent<int,string>(ModelEventType.ClassSelect, iThird, secondName+"-"+ thirdName);
        gameObject.SetActive(false);

    }

    private void ColseBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }
}
