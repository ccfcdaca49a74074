/*
 * Controller for the MyGoodView page on the middle layer. PassValue is ignored unless
 * ModelEditModel has its view open; a true first argument refreshes the whole page with
 * UpdateInfo, and false refreshes only its buttons.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class GoodsController : UIController
{
    public GoodsController() : base(UIType.MyGoodView, UILayer.Middle, UIDepth.Forward)
    {
    }

    public override void PassValue(object[] args)
    {
        if (!Singleton<ModelEditModel>.Instance.isOpenView)
        {
            return;
        }
        base.PassValue(args);
        if (args.Length > 0)
        {
            bool flag = (bool)args[0];
            if (flag)
            {
                (view as MyGoodView).UpdateInfo();
            }
            else
            {
                (view as MyGoodView).UpdateBtn();
            }
        }
    }

    /// <summary>
    /// Finds the list row whose asset GUID text equals id and triggers its edit button; it stops at
    /// the first match and does nothing if none matches.
    /// </summary>
    public void EnterModelEdit(string id)
    {
        foreach (Transform transform in (view as MyGoodView).supScrollView.content)
        {
            if (id == transform.GetComponent<MyGood>().personalAssetGuid.text)
            {
                transform.GetComponent<MyGood>().EditBtnClick();
                return;
            }
        }
    }

    protected override void SetView()
    {
        if (view != null)
        {
            base.SetView();
        }
    }
}
