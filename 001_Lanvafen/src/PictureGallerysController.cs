/*
 * Fetches the gallery list from the server and flattens it into one indexed list for a recycling
 * scroll view. Each gallery with pictures adds a header entry followed by one entry per picture.
 * SetView wires the close button, registers FillItem as the per-row callback and requests the
 * galleries. On HTTP OK, FillScrollItem rebuilds the dictionary and gives the scroll view its row
 * count. FillItem then hands each row the entry at its index.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An entry holds either a header (gallery set, effectPicture null) or a picture row (effectPicture
/// set, gallery null). PictureGallerysItem picks its layout by checking effectPicture for null.
/// </summary>
public class GalleryAndPicture
{
    public EffectPicture effectPicture;
    public Gallery gallery;
}

public class PictureGallerysController : UIController
{
    private Dictionary<int, GalleryAndPicture> effectPictureDict = new Dictionary<int, GalleryAndPicture>();

    public PictureGallerysController() : base(UIType.PictureGallerysView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as PictureGallerysView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as PictureGallerysView).supScrollView.FillItem = FillItem;
            APIHelper.GetGallerys((list, states) =>
            {
                if (states == HTTPStatus.OK)
                {
                    FillScrollItem(list);
                }
            });
        }
    }

    private void FillItem(int index, Transform tranform)
    {
        PictureGallerysItem picture = tranform.GetComponent<PictureGallerysItem>();
        // The index must be below the count passed to FillCurScrollView, or the dictionary lookup
        // throws.
        picture.FillData(effectPictureDict[index].effectPicture, effectPictureDict[index].gallery);
    }

    /// <summary>
    /// 填充滑动列表
    /// </summary>
    /// <param name="galleryList"></param>
    private void FillScrollItem(List<Gallery> galleryList)
    {
        // Example: galleries A, B and C with 2, 0 and 1 pictures give key 0 header A, keys 1–2 A's
        // pictures, key 3 header C and key 4 C's picture, so count is 5. An empty gallery adds no
        // rows.
        effectPictureDict = new Dictionary<int, GalleryAndPicture>();
        int count = 0;
        for (int i = 0; i < galleryList.Count; i++)
        {
            if (galleryList[i].Pictures.Count != 0)
            {
                GalleryAndPicture galleryAndPicture = new GalleryAndPicture();
                galleryAndPicture.gallery = galleryList[i];
                effectPictureDict.Add(count, galleryAndPicture);
                count++;
            }
            for (int j = 0; j < galleryList[i].Pictures.Count; j++)
            {
                GalleryAndPicture galleryAndPicture = new GalleryAndPicture();
                galleryAndPicture.effectPicture = galleryList[i].Pictures[j];
                effectPictureDict.Add(count, galleryAndPicture);
                count++;
            }
        }
        (view as PictureGallerysView).supScrollView.FillCurScrollView(count, count);
    }
}
