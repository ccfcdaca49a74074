/*
 * Finds the storage panel's child elements by fixed paths on wake and exposes them for
 * SpaceCapacityController, which fills the texts and the fill image and wires the two buttons.
 */
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 查看存储空间
/// </summary>
public class SpaceCapacityView : ViewPresenter
{
    public GameObject spaceCapacityPanel;
    public Text userName;
    public Button closeBtn;
    public Button goDilatationBtn;
    public Image dilatationImage;
    public Text surplusNum;
    public Text alreadyUse;
    public Text projectsNum;
    public Text materialsNum;
    public Text picturesNum;

    protected override void WhenAwake()
    {
        // The base wake runs before any lookup.
        base.WhenAwake();
        // All other lookups go through spaceCapacityPanel. A missing child makes its GetComponent
        // call throw.
        spaceCapacityPanel = transform.Find("SpaceCapacityPanel").gameObject;
        userName = spaceCapacityPanel.transform.Find("Title/Name").GetComponent<Text>();
        closeBtn = spaceCapacityPanel.transform.Find("CloseBtn").GetComponent<Button>();
        goDilatationBtn = spaceCapacityPanel.transform.Find("GoDilatationBtn").GetComponent<Button>();
        dilatationImage = spaceCapacityPanel.transform.Find("DilatationImage").GetComponent<Image>();
        surplusNum = spaceCapacityPanel.transform.Find("SurplusNum").GetComponent<Text>();
        alreadyUse = spaceCapacityPanel.transform.Find("AlreadyUse").GetComponent<Text>();
        projectsNum = spaceCapacityPanel.transform.Find("ProjectsNum").GetComponent<Text>();
        materialsNum = spaceCapacityPanel.transform.Find("MaterialsNum").GetComponent<Text>();
        picturesNum = spaceCapacityPanel.transform.Find("PicturesNum").GetComponent<Text>();
    }
}
