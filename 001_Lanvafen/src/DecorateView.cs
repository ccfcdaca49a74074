/*
 * Builds the decoration bar's view on awake. It collects every ToggleButton under
 * MenuBg/DecorateMenu, including inactive ones, into a MyToggleGroup, and gives the close button
 * hover colors. The orange set on mouse enter is undone by CloseBtnMouseExit, which
 * DecorateController also calls before hiding the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DecorateView : ViewPresenter
{
    public MyToggleGroup decorateGroup;
    public ToggleButton[] buttons;
    public ButtonView CloseBtn;
    protected override void WhenAwake()
    {
        Transform decorateMenu = m_transform.Find("MenuBg/DecorateMenu");
        ToggleButton[] togButton = decorateMenu.GetComponentsInChildren<ToggleButton>(true);        
        decorateGroup = new MyToggleGroup(togButton);
        buttons = decorateGroup.childrens;


        UIClickListener.Get(CloseBtn.gameObject).MouseEnterHandler = CloseBtnMouseEnter;
        UIClickListener.Get(CloseBtn.gameObject).MouseExitHandler = CloseBtnMouseExit;
    }

    private void CloseBtnMouseEnter(GameObject obj)
    {
        // Expects a Button/Background child carrying an Image.
        Transform bgTrans = obj.transform.Find("Button/Background");
        Image bgImg = bgTrans.GetComponent<Image>();
        bgImg.color = new Color32(255, 140, 20, 255);
    }

    public void CloseBtnMouseExit(GameObject obj)
    {
        Transform bgTrans = obj.transform.Find("Button/Background");
        Image bgImg = bgTrans.GetComponent<Image>();
        bgImg.color = Color.white;
    }
}
