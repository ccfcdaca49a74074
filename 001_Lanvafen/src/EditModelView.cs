/*
 * Runs the model editing screen. On start it finds its panels and buttons by child path,
 * subscribes to the close and size buttons and to the StartEditModel event, and after a 0.3 second
 * delay opens the Style tag when UploadModelManager is in edit mode. TagClick switches the visible
 * panel and toggle by tag name, then sets up the camera, ModelController, TransformGizmo and
 * helper objects for that tag. The size button and the StartEditModel event swap between the
 * orientation panel and the add-type panel. Closing may ask to save first, and OnDestroy removes
 * the event listener, deletes the temporary model cache folder and calls CleanObj.
 */
using Lanvafen.HouseBox.Models;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class EditModelView : ViewPresenter
{
    private Transform panelsRoot;
    private GameObject adjustOrientationPanel;
    private GameObject addTypePanel;
    private GameObject adjustmentSizeBtn;
    private GameObject closeBtn;
    private GameObject addPartPanel;
    public int goodID = -1;

    /// <summary>
    /// Maps each tag name to its toggle and uses the same keys as dicPanels. TagClick indexes both
    /// dictionaries with oldTog and with the new tag, so both keys must exist or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, ToggleButton> togListt = new Dictionary<string, ToggleButton>();
    /// <summary>
    /// Name of the current tag. Because it starts at "Adjustment", a first TagClick("Adjustment")
    /// returns at once, without the gizmo and camera setup that tag otherwise gets.
    /// </summary>
    private string oldTog = "Adjustment";

    /// <summary>
    /// Maps each tag name to its panel. TagClick hides the panel for oldTog and shows the one for
    /// the new tag, while OpenPanel hides them all.
    /// </summary>
    private Dictionary<string, GameObject> dicPanels = new Dictionary<string, GameObject>();

    protected override void WhenStart()
    {
        base.WhenStart();

        // Children are found by path relative to this view. If one is renamed or moved in the
        // hierarchy, Find returns null and .gameObject throws.
        closeBtn = transform.Find("FunctionTag/CloseBtn").gameObject;
        adjustOrientationPanel = transform.Find("AdjustOrientationPanel").gameObject;
        addTypePanel = transform.Find("AddTypePanel").gameObject;
        addPartPanel = transform.Find("AddParts").gameObject;
        // Hidden at start; Update toggles it with a key combination.
        addPartPanel.SetActive(false);
        adjustmentSizeBtn = transform.Find("AddTypePanel/AdjustmentSize").gameObject;

        AddListener();

        // Invoke calls GoStyle by its method name after 0.3 seconds, so renaming GoStyle breaks
        // the call without a compile error.
        Invoke("GoStyle", 0.3f);
    }

    private void GoStyle()
    {
        if (UploadModelManager.Instance.isEdit)
        {
            // Goes through TagClick, so it leaves the default Adjustment tag for Style and turns
            // the gizmo and helper objects off.
            TagClick("Style");
        }
    }


    void OnDisable()
    {
    }

    void Update()
    {
        // GetKeyDown fires only on the frame P goes down, while GetKey checks that O is held, so
        // the panel toggles once for each P press made with O held.
        if (Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.O))
        {
            bool s = addPartPanel.activeInHierarchy;
            addPartPanel.SetActive(!s);
        }
    }

    private void OnDestroy()
    {
        // The dispatcher listener is removed first, so StartEditModel can no longer reach this
        // view. The cache folder is then cleared and CleanObj runs last.
        RemoverListener();

        // "Model" is appended directly to the temporary cache path, with no separator added here.
        string path = MJPath.TemporaryCacheFilePath + "Model";
        if (Directory.Exists(path))
        {
            DirectoryInfo direction = new DirectoryInfo(path);
            FileInfo[] files = direction.GetFiles("*", SearchOption.AllDirectories);

            // Deletes by file name directly under the folder; the recursive Directory.Delete then
            // removes whatever is left in subfolders.
            for (int i = 0; i < files.Length; i++)
            {
                File.Delete(path + "/" + files[i].Name);
            }

            Directory.Delete(path, true);
        }

        UploadModelManager.Instance.CleanObj();
    }

    private void AddListener()
    {
        // UIClickListener.Get is called on each button object, and the handler is added to that
        // listener's ClickHandler.
        UIClickListener.Get(closeBtn).ClickHandler += CloseBtnClick;
        UIClickListener.Get(adjustmentSizeBtn).ClickHandler += AdjustmentSizeBtnClick;

        EventDispatcher.AddListener(ModelEventType.StartEditModel, StartEditModel);
    }

    private void AdjustmentSizeBtnClick(GameObject obj)
    {
        adjustOrientationPanel.SetActive(true);
        addTypePanel.SetActive(false);

        // The gizmo on the main camera is optional; when it is absent, only the panels and the
        // camera position change.
        TransformGizmo tGizmo = Camera.main.gameObject.GetComponent<TransformGizmo>();
        if (tGizmo != null)
        {
            tGizmo.enabled = true;
        }

        // The model's combined bounds size goes to CorrectPosition so the bird view camera is
        // placed around the model, and (180, 0) is then applied without damping.
        Bounds bounds = CombineMeshes.GetBounds(UploadModelManager.Instance.model.gameObject);
        // The as-cast gives null if the ModelEditorView behaviour is not a BirdViewBehaviour, and
        // the next line would then throw.
        BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
        birdViewBehaviour.CorrectPosition(UploadModelManager.Instance.model.transform.position, bounds.size);
        birdViewBehaviour.EulerAnglesNonDamping(new Vector2(180, 0));
    }

    private void RemoverListener()
    {
        // Only the dispatcher subscription is undone here, and it must use the same delegate that
        // AddListener added.
        EventDispatcher.RemoveListener(ModelEventType.StartEditModel, StartEditModel);
    }

    private void StartEditModel()
    {
        // Reverses AdjustmentSizeBtnClick: the add-type panel returns, the gizmo goes off and
        // camera control is handed back.
        adjustOrientationPanel.SetActive(false);
        addTypePanel.SetActive(true);

        TransformGizmo tGizmo = Camera.main.gameObject.GetComponent<TransformGizmo>();
        if (tGizmo != null)
        {
            tGizmo.enabled = false;
        }

        CameraControl.Instance.EnableBehaviour = true;
    }

    private void ReplaceBtnClick(GameObject obj)
    {
        // Replacing is refused while the render type is Map; the error goes through
        // HTTPEvents.ErrorHandle with code -1 and nothing else happens.
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Change_The_Main_Map);
            return;
        }

        // The filter string is a label, a null character, then patterns separated by semicolons.
        // An empty or null path is skipped below.
        string hharFile = FileBrowser.OpenFileDialog("模型文件(*.fbx,*.max,*.skp,*.obj)\0*.fbx;*.max;*.skp;*.unitypackage;*.obj;*.dae", "打开");

        if (!string.IsNullOrEmpty(hharFile))
        {
            SelectFileCallback(hharFile);
        }
    }

    public void SelectFileCallback(string fn)
    {
    }

    private void GoRendering(string tag)
    {
        TagClick(tag);
    }

    private void CloseBtnClick(GameObject obj)
    {
        // When isClose is false the user is asked first, and action is given to the message box as
        // one of its callbacks with null in the other slots; otherwise action runs at once.
        if (UploadModelManager.Instance.isClose == false)
        {
            MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt,
                                              MessageInfoStr.Not_Save_Go_Save,
                                              MessageInfoStr.Go_To_Save,
                                              MessageInfoStr.Direct_Quit,
                                                string.Empty,
                                              null,
                                              action,
                                              null);
        }
        else
        {
            action();
        }
    }

    private void action()
    {
        // In edit mode the personal view controller closes the model toggle and the method
        // returns. This view is then not destroyed here, and the camera and environment steps
        // below are skipped.
        if (UploadModelManager.Instance.isEdit)
        {
            (UIManager.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).CloseModelToggle();
            return;
        }
        else
        {
            // Both branches show MyGoodView and pass isClose boxed as the argument: true when the
            // model is marked closed, false otherwise.
            if (UploadModelManager.Instance.isClose)
            {
                UIManager.Instance.ShowUI(UIType.MyGoodView, null, (object)true);
            }
            else
            {
                UIManager.Instance.ShowUI(UIType.MyGoodView, null, (object)false);
            }
        }

        // After this UI is removed, the model editor camera view is turned off and the shared
        // MaterialControl.Environment object is destroyed.
        UIManager.Instance.DestroyUI(UIType.EditModelView);
        CameraControl.Instance.EnableModelEditorView = false;

        Destroy(MaterialControl.Environment);
    }

    private void FunctionTagBtnClick(GameObject obj)
    {
        // The clicked object's name is used as the tag key, so button names must match the
        // dictionary keys.
        TagClick(obj.name);
    }

    private void TagClick(string name)
    {
        // Clicking the tag that is already current does nothing.
        if (oldTog.Equals(name)) return;

        togListt[oldTog].IsOn(false);
        togListt[name].IsOn(true);

        dicPanels[oldTog].SetActive(false);
        dicPanels[name].SetActive(true);

        // oldTog is updated before the per-tag setup, so the next call hides this tag's panel.
        oldTog = name;

        // These lookups run for every tag. A missing ModelController is added only in the
        // Adjustment branch; the other branches only disable an existing one.
        ModelController modelController = UploadModelManager.Instance.model.GetComponent<ModelController>();
        BoxCollider boxCollider = UploadModelManager.Instance.model.GetComponent<BoxCollider>();
        TransformGizmo tGizmo = Camera.main.gameObject.GetComponent<TransformGizmo>();
        // Adjustment turns camera control off and ModelController on, sets the gizmo to rotate the
        // model, and shows the front marker and the ruler.
        if (name.Equals("Adjustment"))
        {
            CameraControl.Instance.EnableBehaviour = false;

            if (modelController == null)
            {
                UploadModelManager.Instance.model.AddComponent<ModelController>();
            }
            else
            {
                modelController.enabled = true;
            }

            if (tGizmo != null)
            {
                // In all three branches the collider is disabled only when the gizmo exists.
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }

                tGizmo.enabled = true;
                tGizmo.target = UploadModelManager.Instance.model.transform;
                tGizmo.type = TransformType.Rotate;

                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(true);
                }

                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(true);
                }
            }
        }
        else if (name.Equals("AddElement"))
        {
            // AddElement turns camera control on and ModelController off. It keeps the gizmo on
            // but leaves the gizmo's target and type as they were, and hides the helpers.
            CameraControl.Instance.EnableBehaviour = true;

            if (modelController != null)
            {
                modelController.enabled = false;
            }

            if (tGizmo != null)
            {
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }

                tGizmo.enabled = true;

                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(false);
                }

                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(false);
                }
            }
        }
        else
        {
            // Any other tag, such as Style, turns ModelController and the gizmo off and hides the
            // helpers. It leaves CameraControl.EnableBehaviour as the previous tag set it.
            if (modelController != null)
            {
                modelController.enabled = false;
            }

            if (tGizmo != null)
            {
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }

                tGizmo.enabled = false;

                if (UploadModelManager.Instance.positiveObj != null)
                {
                    UploadModelManager.Instance.positiveObj.SetActive(false);
                }

                if (UploadModelManager.Instance.RulerParent != null)
                {
                    UploadModelManager.Instance.RulerParent.SetActive(false);
                }
            }
        }
    }

    private void OnToggleBtnClick(GameObject go)
    {
    }

    private void OpenPanel(GameObject panel)
    {
        // A panel that is already visible returns at once, leaving the other panels as they are.
        if (panel.activeSelf) return;

        foreach (KeyValuePair<string, GameObject> item in dicPanels)
        {
            if (item.Value.activeSelf) item.Value.SetActive(false);
        }

        panel.SetActive(true);
    }

    private void OnReuploadBtnClick(GameObject go)
    {
    }

    private void OnAddTypeBtnClick(GameObject go)
    {
        // Hides every active child of panelsRoot, then switches off every active toggle under
        // RightBar.
        for (int i = 0; i < panelsRoot.childCount; i++)
        {
            GameObject tmp = panelsRoot.GetChild(i).gameObject;
            if (tmp.activeSelf)
            {
                tmp.SetActive(false);
            }
        }

        Transform rightBar = transform.Find("RightBar");
        ToggleButton[] togs = rightBar.GetComponentsInChildren<ToggleButton>();
        foreach (var tog in togs)
        {
            if (tog.isActive)
            {
                tog.IsOn(false);
            }
        }
    }

    private byte[] ConvertToByteStream(string filePath)
    {
        FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        // The array is sized to the whole file length and filled by a single Read call, and Close
        // then releases the file handle.
        byte[] resultss = new byte[fs.Length];
        fs.Read(resultss, 0, resultss.Length);
        fs.Close();

        return resultss;
    }
}
