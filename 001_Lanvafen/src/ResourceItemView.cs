/*
 * Drives one entry in the upload resource list. Awake binds its child widgets by name, wires the
 * action button and hides the status widgets. A click either removes the entry or switches to
 * editing it, and which action runs depends only on the text currently shown on the button's
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
public class ResourceItemView : MonoBehaviour
{
    public Image modelImage;
    public Image texImage;
    public Text fileNameAndSize;
    public Text inHandle;
    public Slider progressBar;
    public Text uploadProgress;
    public Image sigh;
    public Button operationBtn;
    void Awake()
    {
        // Each Find uses an exact child name. A renamed or missing child makes Find return null,
        // and the GetComponent call then throws.
        modelImage = transform.Find("modelImage").GetComponent<Image>();
		texImage = transform.Find("texImage").GetComponent<Image>();
        fileNameAndSize = transform.Find("fileNameAndSize").GetComponent<Text>();
        inHandle = transform.Find("inHandle").GetComponent<Text>();
        progressBar = transform.Find("progressBar").GetComponent<Slider>();
        uploadProgress = transform.Find("uploadProgress").GetComponent<Text>();
        sigh = transform.Find("sigh").GetComponent<Image>();
        operationBtn = transform.Find("operationBtn").GetComponent<Button>();

        UIClickListener.Get(operationBtn.gameObject).ClickHandler += OperationBtnBtnClick;

        sigh.gameObject.SetActive(false);
        inHandle.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);
        uploadProgress.gameObject.SetActive(false);
    }
    void OperationBtnBtnClick(GameObject obj)
    {
        // The label is compared against two fixed literals, and any other text makes the click do
        // nothing.
        if (operationBtn.GetComponentInChildren<Text>().text.Equals("移除"))
        {
            (Singleton<UIManager>.Instance.GetController(UIType.UploadResourceView) as UploadResourceController).OnDeleteItem(this);
            Destroy(this.gameObject);
        }
        else if (operationBtn.GetComponentInChildren<Text>().text.Equals("编辑"))
        {
            // The index and guid are read before DestroyUI tears down the upload view, and the
            // guid is then handed to the goods controller for editing.
            int index = (Singleton<UIManager>.Instance.GetController(UIType.UploadResourceView) as UploadResourceController).GetIndex(this);
            string guid = Singleton<UploadResourceModel>.Instance.ResourceItemList[index].guid;
            Singleton<UIManager>.Instance.DestroyUI(UIType.UploadResourceView);
            (Singleton<UIManager>.Instance.GetController(UIType.MyGoodView) as GoodsController).EnterModelEdit(guid);
        }
    }
    void Update()
    {
    }

}
