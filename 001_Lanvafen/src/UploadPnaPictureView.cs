/*
 * Finds and caches the upload panel's parts by child path when the view awakes: a CanvasGroup and
 * a Mask for each of the cross, cube and sphere panels, the eight UploadPanItem slots, and the
 * save and close buttons. All masks start hidden, so every layout is usable until the controller's
 * SelectHandle locks the others. A renamed or moved child makes Find return null, and the
 * following GetComponent then throws.
 */
using UnityEngine;
using UnityEngine.UI;


public class UploadPnaPictureView : ViewPresenter
{
    public Transform uploadPnaPanel;

    public CanvasGroup corssPanel;
    public CanvasGroup cubePanel;
    public CanvasGroup spherePanel;

    public UploadPanItem crossRaw;
    public UploadPanItem leftRaw;
    public UploadPanItem rightRaw;
    public UploadPanItem forwardRaw;
    public UploadPanItem backRaw;
    public UploadPanItem downRaw;
    public UploadPanItem upRaw;
    public UploadPanItem sphereRaw;

    public Button previewBtn;
    public Button saveBtn;
    public Button close;

    public Transform corssMask;
    public Transform cubeMask;
    public Transform sphereMask;

    protected override void WhenAwake()
    {
        uploadPnaPanel = transform.Find("UploadPnaPanel");
        corssPanel = uploadPnaPanel.Find("CorssPanel").GetComponent<CanvasGroup>();
        cubePanel = uploadPnaPanel.Find("CubePanel").GetComponent<CanvasGroup>();
        spherePanel = uploadPnaPanel.Find("SpherePanel").GetComponent<CanvasGroup>();

        corssMask = corssPanel.transform.Find("Mask");
        cubeMask = cubePanel.transform.Find("Mask");
        sphereMask = spherePanel.transform.Find("Mask");

        // Each slot's parent.parent is its panel, CorssPanel for this one, and that is the rect
        // UploadPanItem resizes for cross images.
        crossRaw = corssPanel.transform.Find("CrossPicture/CrossRaw").GetComponent<UploadPanItem>();

        leftRaw = cubePanel.transform.Find("CubePicture/LeftRaw").GetComponent<UploadPanItem>();
        rightRaw = cubePanel.transform.Find("CubePicture/RightRaw").GetComponent<UploadPanItem>();
        forwardRaw = cubePanel.transform.Find("CubePicture/ForwardRaw").GetComponent<UploadPanItem>();
        backRaw = cubePanel.transform.Find("CubePicture/BackRaw").GetComponent<UploadPanItem>();
        downRaw = cubePanel.transform.Find("CubePicture/DownRaw").GetComponent<UploadPanItem>();
        upRaw = cubePanel.transform.Find("CubePicture/UpRaw").GetComponent<UploadPanItem>();

        sphereRaw = spherePanel.transform.Find("SpherePicture/SphereRaw").GetComponent<UploadPanItem>();

        saveBtn = uploadPnaPanel.Find("SaveBtn").GetComponent<Button>();
        close = uploadPnaPanel.Find("Close").GetComponent<Button>();

        corssMask.gameObject.SetActive(false);
        cubeMask.gameObject.SetActive(false);
        sphereMask.gameObject.SetActive(false);

    }

}
