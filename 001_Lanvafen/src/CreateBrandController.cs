/*
 * Brand creation page: SetView wires the close, logo and submit buttons, and a picked picture is
 * kept as PNG bytes in logoData. Submit shows the waiting state and sends the form; only an OK
 * reply closes the page and refreshes the brand list.
 */
using Lanvafen.HouseBox;
using UnityEngine;

/// <summary>
/// Create-brand page (创建品牌界面): sends the name, logo, description and categories to the server;
/// once created, the page closes and the brand list is read again.
/// </summary>
public class CreateBrandController : UIController
{
    private GetLocalPic getPic;
    private byte[] logoData;

    public CreateBrandController() : base(UIType.CreateBrandView, UILayer.Forward, UIDepth.LastDepth) { }

    protected override void SetView()
    {
        CreateBrandView brandView = view as CreateBrandView;
        // Cleared each time the view is set, so an unpicked logo is sent as null.
        logoData = null;
        getPic = new GetLocalPic
        {
            callback = (Texture2D t) =>
            {
                // Submit sends these PNG bytes, while the texture only previews the logo.
                logoData = t.EncodeToPNG();
                (view as CreateBrandView).logo.texture = t;
            }
        };
        brandView.close.AddClickListener(go => Singleton<UIManager>.Instance.DestroyUI(UIType.CreateBrandView));
        brandView.logoBtn.button.onClick.AddListener(getPic.SelectFile);
        brandView.submit.button.onClick.AddListener(Submit);
    }

    private void Submit()
    {
        CreateBrandView brandView = view as CreateBrandView;
        APIHelper.DoWaiting();
        APIHelper.CreateBrand(brandView.nameInput.TextContent, logoData, brandView.descriptionInput.TextContent, brandView.categorysInput.TextContent, (e, s) =>
        {
            // On any other status the page stays open with its inputs.
            if (s == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.CreateBrandView);
                Singleton<UIManager>.Instance.Refresh(UIType.BrandManagerView);
            }
        });
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (getPic != null)
        {
            // The picker is released before the base destroys the view.
            getPic.Destroy();
            getPic = null;
        }
        base.DestroyView(callback);
    }
}
