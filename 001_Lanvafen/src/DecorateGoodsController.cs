using System.Collections.Generic;
using Lanvafen.HouseBox.Models;

/// <summary>
/// Goods list of the decorate menu (装修产品列表界面): the goods of a second-level category (an int)
/// or of a keyword (a string), fetched as the material library does; a card drags into the room.
/// </summary>
public class DecorateGoodsController : UIController
{
    private readonly Dictionary<int, AssetItem> items = new Dictionary<int, AssetItem>();

    public DecorateGoodsController() : base(UIType.DecorateGoodsView, UILayer.Back, UIDepth.Forward) { }

    protected override void SetView()
    {
        (view as DecorateGoodsView).goods.FillItem = (index, cell) =>
        {
            if (items.ContainsKey(index))
            {
                cell.GetComponent<MatItem>().FillItem(items[index], index, false, false, (obj, item, isDown) => { }, i => { });
            }
        };
        base.SetView();
    }

    public override void PassValue(params object[] args)
    {
        MaterialLibraryModel model = Singleton<MaterialLibraryModel>.Instance;
        model.SelectPubOrPri(0);
        model.curInfo.id = args[0] is int ? (int)args[0] : -1;
        model.curInfo.keyword = args[0] as string ?? string.Empty;
        model.curInfo.brandId = -1;
        model.curInfo.curTwoItem = null;
        model.GetAssetItems(1, list =>
        {
            items.Clear();
            for (int i = 0; i < list.Items.Count; i++)
            {
                items.Add(i, list.Items[i]);
            }
            (view as DecorateGoodsView).goods.FillCurScrollView(list.Count, list.Items.Count);
        });
    }
}
