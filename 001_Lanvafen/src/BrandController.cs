/*
 * Fills the brand manager view from the server. SetView wires close, search and create, then makes
 * the first listing. Every search edit or Refresh calls APIHelper.GetBrands again and rebuilds the
 * rows from the reply by cloning the hidden template row.
 */
using System.Collections.Generic;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Brand manager page (品牌管理): lists the brands matching the search text and opens the
/// create-brand page.
/// </summary>
public class BrandController : UIController
{
    public BrandController() : base(UIType.BrandManagerView, UILayer.Forward, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        BrandManagerView brandView = view as BrandManagerView;
        // Closing destroys the whole UI by its type rather than hiding it.
        brandView.close.AddClickListener(go => Singleton<UIManager>.Instance.DestroyUI(UIType.BrandManagerView));
        // onEndEdit hands the typed text over as the keyword, so a search runs when editing ends,
        // not on each keystroke.
        brandView.search.inputField.onEndEdit.AddListener(FillBrands);
        brandView.create.button.onClick.AddListener(() => Singleton<UIManager>.Instance.ShowUI(UIType.CreateBrandView));
        FillBrands(string.Empty);
    }

    /// <summary>
    /// Lists again for the current search text, e.g. after a brand was created.
    /// </summary>
    public override void Refresh()
    {
        FillBrands((view as BrandManagerView).search.TextContent);
    }

    private void FillBrands(string keyword)
    {
        APIHelper.GetBrands(keyword, (List<Brand> list, HTTPStatus status) =>
        {
            BrandManagerView brandView = view as BrandManagerView;
            // The reply comes later; a failed request or a missing view leaves the rows as they
            // are.
            if (status != HTTPStatus.OK || brandView == null)
            {
                return;
            }
            foreach (Transform row in brandView.grid)
            {
                // The template row lives inside grid, so it is skipped. Unity's Destroy takes
                // effect at frame end, so this loop over the children is not disturbed.
                if (row.gameObject != brandView.brandItem)
                {
                    Destroy(row.gameObject);
                }
            }
            foreach (Brand brand in list)
            {
                GameObject row = Object.Instantiate(brandView.brandItem, brandView.grid);
                // Each row is named by its brand id.
                row.name = brand.Id.ToString();
                row.SetActive(true);
                row.transform.Find("Name").GetComponent<Text>().text = brand.Name;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, brand.Logo, row.transform.Find("Logo").GetComponent<RawImage>());
            }
        });
    }
}
