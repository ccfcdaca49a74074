/*
 * Shows one design as a grid thumbnail and, on click, opens a detail row below its row of four.
 * Four InitEmpty placeholders are cloned into ImageGrid, and the first one hosts an
 * InitDesignDesign clone whose NewSingleDesignView is filled with this plan. All thumbnails share
 * the static imageId (the selected thumbnail's name), index (where the row was inserted) and init
 * (the detail view), so only one expansion is tracked at a time. Clicking the same thumbnail
 * collapses it, a thumbnail in the same row refills the detail view, and one in another row
 * rebuilds it.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections;
using UnityEngine;


public class NewSingleImageView : ViewPresenter
{
    public ImageView backGroud;
    public RawImageView showImage;
    public TextView text;
    public ImageView image;
    public Transform imageList;
    private static string imageId;


    public Transform initDesign;
    public GameObject initEmpth;
    public int siblingIndex;
    

    HousePlanInfo info;

    private static int index = -1;


   private static Transform init;




    public static Texture noPic;


    /// <summary>
    /// Looks the containers up under a fixed scene path, so NewMyDesignView(Clone) must already
    /// exist under UIRoot/UIForward.
    /// </summary>
    protected override void WhenAwake()
    {
        backGroud.AddClickListener(rawImageClick);
        var parentView= GameObject.Find("UIRoot/UIForward/NewMyDesignView(Clone)");
        imageList = parentView.transform.Find("ImageList");
        initDesign = parentView.transform.Find("InitDesignDesign");
        initEmpth= parentView.transform.Find("InitEmpty").gameObject;
        base.WhenAwake();
    }

    public void UpdateThumb()
    {
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, () =>
            {
                UIUtility.ImageResize(showImage.rawImage);
            }, PlaceHolderType.X1x1);
        }
    }

    /// <summary>
    /// Any open expansion is removed and imageId cleared before binding. siblingIndex is captured
    /// only while it is still 0.
    /// </summary>
    public void FillData(HousePlanInfo info)
    {
        if(noPic == null)
        {
            noPic = showImage.RawImageTexture;
        }
        if (imageId != null)
        {
            DestroyShow();
            imageId = null;
        }
            this.info = info;
        name = info.Id;
        if (!string.IsNullOrEmpty(info.Thumb))
        {
           Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, null,PlaceHolderType.X1x1);

        }
        else
        {
            if (noPic != null)
            {
                showImage.rawImage.texture = noPic;
            }
        }
        text.TextContent = info.Name;

        if (siblingIndex == 0) siblingIndex = this.transform.GetSiblingIndex();

    }


  public void rawImageClick(GameObject go)
    {
        // no is the sibling index where the next row of four starts: siblingIndex 0 to 3 gives 4,
        // and 5 gives (5 / 4 + 1) * 4 = 8.
        int no = siblingIndex < 4 ? 4 : (siblingIndex / 4 + 1) * 4;

        if (imageId == null)
        {
            image.gameObject.SetActive(true);
            imageId = this.transform.name;
            StartCoroutine(ShowDesign(no));
        }

        //点击当前图片 ， 收起png和initDesign，并且清空 imageId
        else if (imageId.Equals(this.transform.name))
        {
            DestroyShow();
            image.gameObject.SetActive(false);
            imageId = null;
        }
        //点击不同的图片
        else if (!imageId.Equals(this.transform.name))
        {
            // A thumbnail in the already expanded row reuses init; any other row gets a fresh
            // expansion. In both cases the previous thumbnail's highlight Image is hidden.
            if(index== no)
            {
                if (init)
                {
                    init.GetComponent<NewSingleDesignView>().FillData(info);
                    init.GetComponent<NewSingleDesignView>().pic.texture = showImage.RawImageTexture;
                    init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);
                }
            }
            else
            {
                DestroyShow();
                StartCoroutine(ShowDesign(no));
            }
            //clear
            imageList.Find("ImageGrid/" + imageId + "/Image").gameObject.SetActive(false);

            //new
            imageId = this.transform.name;

            image.gameObject.SetActive(true);
        }

    }


    /// <summary>
    /// 展开当前行
    /// </summary>
    /// <param name="number"></param>
    IEnumerator ShowDesign(int number)
    {
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < 4; i++)
        {
            GameObject o = Instantiate(initEmpth);
            o.transform.SetParent(imageList.Find("ImageGrid").transform, false);
            o.SetActive(true);
            if (i == 0)
            {
                init= Instantiate(initDesign);
                init.SetParent(o.transform, false);
                init.transform.localPosition = Vector2.zero;
                init.gameObject.SetActive(true);
                Debug.Log("CCCCCCCCCCCCCCCCCC");

                init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);
                Debug.Log("XXXXXXXXXXXXXXXXX");
                init.GetComponent<NewSingleDesignView>().FillData(info);
                init.GetComponent<NewSingleDesignView>().pic.texture = showImage.RawImageTexture;


            }

            //插入到imageId对应视图的下一个位置
            o.transform.SetSiblingIndex(number + i);
        }
        // Records the insert position so that a later click in the same row can reuse the detail
        // view.
        index = number;
    }


    /// <summary>
    /// 展开后再次点击收起，销毁
    /// </summary>
    public void DestroyShow()
    {
        Transform list = imageList.Find("ImageGrid");
        foreach (Transform trans in list)
        {
            // Placeholders are recognised by the name Instantiate gives clones of InitEmpty, so
            // renaming that prefab stops this cleanup.
            if (trans.name.Equals("InitEmpty(Clone)"))
            {
                Destroy(trans.gameObject);
            }
        }
    }

   



    void OnDestroy()
    {
        backGroud.RemoveClickListener(rawImageClick);
    }
}
