/*
 * Lets the user preview a DXF file and turn one of its layers into a ceiling shape or into walls.
 * OpenDXF loads the file through the Manager singleton, draws its layers under CADPanel, builds
 * one named toggle per layer and fills the dropdown with the layer names. The dropdown's caption
 * then picks the layer. Importing it as a ceiling passes its vertices and an outline to the custom
 * line-drawing tool. Taking wall data draws the walls and adds them to the open plan. DXFFilePath
 * is set by OpenDXF and is needed by ConvertTextEncoding. Toggles, dropdown entries and CADPanel
 * children are all matched by layer name, so they must be renamed together.
 */
using CAD;

using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <para>CADEditor控制器</para>
public class CADPreviewController : UIController
{
    #region fields

    private string DXFFilePath;


    #endregion fields

    #region constructure

    /// <summary>
    /// The UIType ties this controller to the CADPreview view, which every handler casts view to.
    /// </summary>
    public CADPreviewController() : base(UIType.CADPreview, UILayer.Back, UIDepth.Forward)
    {

    }

    #endregion constructure

    #region methods

    protected override void SetView()
    {
        (view as CADPreview).layerButton.onClick.AddListener(ActiveLyaerScrollView);
        (view as CADPreview).openDXFFileButton.onClick.AddListener(OpenDXF);
        (view as CADPreview).convertEncodingButton.onClick.AddListener(ConvertTextEncoding);
        (view as CADPreview).importLayerDataButton.onClick.AddListener(GetCurrentDropdownSelectedLayerData);
        (view as CADPreview).closeViewButton.onClick.AddListener(CloseView);
        (view as CADPreview).getWallDataButton.onClick.AddListener(GetWallData);
    }


    /// <summary>
    /// 打开DXF文件
    /// </summary>
    private void OpenDXF()
    {
        //获取打开的DXF文件路径
        string path = FileBrowser.OpenFileDialog("DXF files (*.dxf)\0*.dxf", "打开");
        // A cancelled dialog leaves the previous file and drawing in place.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        DXFFilePath = path;

        // Manager's earlier content is destroyed before the new file loads, the same call
        // CloseView makes.
        Manager.Instance.Destroy();

        //加载到系统中
        Manager.Instance.LoadDXF(DXFFilePath);
        // Layers are drawn under CADPanel, where ActiveUILayer finds them, and get a toggle each.
        Manager.Instance.DrawCAD((view as CADPreview).transform.Find("CADPanel"));
        // With no layers, LayerShow returns before deleting the old toggles, so they stay.
        LayerShow(Manager.Instance.UILayers);
        //获取DXF图层名称
        string[] names = Manager.Instance.GetLayersName.ToArray();

        //加载到选项控制器中
        DropdownController(names);
    }

    /// <summary>
    /// 转换DXF文本编码
    /// </summary>
    private void ConvertTextEncoding()
    {
        // Needs a file opened by OpenDXF first.
        if (DXFFilePath == null || Manager.Instance.UILayers == null)
        {
            return;
        }

        Manager.Instance.ResetTextInLayersEncoding(DXFFilePath, Encoding.GetEncoding("GB2312"));
        //先获取UI Toggle 再获取对应的名称进行UI进行修改
        Toggle[] arrys = (view as CADPreview).scrollrect.content.GetComponentsInChildren<Toggle>();
        int ui_count = Manager.Instance.UILayers.Count;
        for (int i = 0; i < ui_count; i++)
        {
            Debug.Log(Manager.Instance.UILayers[i].obj.name);
            GameObject obj = arrys[i].gameObject;
            string newName = Manager.Instance.UILayers[i].obj.name;
            arrys[i].GetComponentInChildren<Text>().text = newName;
            // Each toggle takes the layer object's new name, so ActiveUILayer's lookup under
            // CADPanel still finds the layer.
            obj.name = newName;
        }

        // The dropdown is rebuilt with the new names so that its caption matches what the import
        // handlers compare.
        string[] names = new string[ui_count];
        for (int i = 0; i < ui_count; i++)
        {
            names[i] = Manager.Instance.UILayers[i].obj.name;
        }

        DropdownController(names);
    }

    /// <summary>
    /// 激活图层图片选择滚动视图
    /// </summary>
    private void ActiveLyaerScrollView()
    {
        (view as CADPreview).scrollrect.gameObject.SetActive(!(view as CADPreview).scrollrect.IsActive());
    }

    /// <summary>
    /// 绘制图层按钮显示
    /// </summary>
    /// <param name="goLayers"></param>
    private void LayerShow(List<LayerUI> goLayers)
    {
        int count = goLayers.Count;
        // With zero layers, the old toggles and scroll size are kept.
        if (count == 0)
        {
            return;
        }

        //首先删掉所有的开关
        Toggle[] toggles = (view as CADPreview).scrollrect.content.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            // Object.Destroy takes effect at the end of the frame, so the old toggles still exist
            // while the new ones are added.
            Object.Destroy(toggles[i].gameObject);
        }

        //设定滚动试图区域大小
        (view as CADPreview).scrollrect.content.sizeDelta = new Vector2(0, 100);

        //根据读取到的图层信息动态生成图层按钮
        for (int i = 0; i < count; i++)
        {
            Toggle toggle = Object.Instantiate((view as CADPreview).toggle, (view as CADPreview).scrollrect.content.transform);
            //重新计算滚动试图区域大小
            (view as CADPreview).scrollrect.content.sizeDelta += new Vector2(0, toggle.GetComponent<RectTransform>().sizeDelta.y);
            Text text_Name = toggle.GetComponentInChildren<Text>();
            string name = goLayers[i].obj.name;
            // The toggle's name is the layer name, which ActiveUILayer uses as a path under
            // CADPanel.
            toggle.name = name;
            text_Name.text = name;

            // toggle is declared inside the loop, so each listener acts on its own toggle. The
            // passed bool is ignored and isOn is read instead.
            toggle.onValueChanged.AddListener((bool a) =>
            {

                ActiveUILayer(toggle);
            });//开关改变事件
        }
    }

    /// <summary>
    /// 图层显示/隐藏
    /// </summary>
    /// <param name="toggle"></param>
    private void ActiveUILayer(Toggle toggle)
    {
        if (toggle == null)
        {
            return;
        }

        GameObject layerObj = (view as CADPreview).transform.Find("CADPanel/" + toggle.name).gameObject;
        layerObj.SetActive(toggle.isOn);
    }

    /// <summary>
    /// 创建Dropdown选择
    /// </summary>
    private void DropdownController(string[] selects)
    {
        int count = selects.Length;
        // With no names, the dropdown keeps its previous options.
        if (count == 0)
        {
            return;
        }

        List<Dropdown.OptionData> optionData_list = new List<Dropdown.OptionData>();
        for (int i = 0; i < count; i++)
        {
            string select = selects[i];
            Dropdown.OptionData optionData = new Dropdown.OptionData();
            optionData.text = select;
            optionData_list.Add(optionData);
        }

        (view as CADPreview).dropdown.options = optionData_list;
    }

    /// <summary>
    /// 获取当前Dropdown选择对应的层数据，根据层数据生成顶棚数据
    /// </summary>
    private void GetCurrentDropdownSelectedLayerData()
    {
        // The first layer whose name equals the dropdown caption is used, and the break at the end
        // stops the loop after it whatever the outcome.
        for (int i = 0, count = Manager.Instance.UILayers.Count; i < count; i++)
        {
            if ((view as CADPreview).dropdown.captionText.text == Manager.Instance.UILayers[i].obj.name)
            {
                Vector3[] vertices = Manager.Instance.GetCeilingDataInLayer(Manager.Instance.UILayers[i]);

                ///判断图层定点是否为空
                if (vertices == null)
                {
                    HTTPEvents.InfoTipsHandle("无有效数据,导入失败CAD数据失败");
                    break;
                }
                else
                {
                    // 判断当前模型坐标上是否有本地区域数据已选中
                    List<Lanvafen.HouseBox.Models.IVector2> points = new List<Lanvafen.HouseBox.Models.IVector2>();
                    // Stays null until a selected area of the current model is found. It is handed
                    // to Init below.
                    string selectedAreaName = null;

                    // Only the first selected area is used. Its vertices are made relative to the
                    // model position. Example: (5,3) with the model at (2,1) gives (3,1). With no
                    // model in the model tool (the start screen's CAD button) nothing is selected.
                    if (Singleton<BuiderModelManager>.Instance.currentModel != null)
                    foreach (var item in Singleton<BuiderModelManager>.Instance.currentModel.areas)
                    {
                        if (item.Value.selected)
                        {
                            Vector2 startPoint = Helper.Vec3ToVec2(Singleton<BuiderModelManager>.Instance.currentModel.model.transform.position);
                            for (int i_v = 0, count_v = item.Value.areaVerts.Count; i_v < count_v; i_v++)
                            {
                                points.Add((Lanvafen.HouseBox.Models.IVector2)(item.Value.areaVerts[i_v] - startPoint));
                            }
                            selectedAreaName = item.Key;
                            break;
                        }


                    }
                    // With nothing selected (no ceiling being edited, as from the start screen's
                    // CAD button), the outline goes round the open plan's first room on a new
                    // shape of its ceiling, along the room's outline, as a ceiling template
                    // dropped outside any area is (BuiderModelManager.CreateLofting).
                    if (selectedAreaName == null)
                    {
                        // The first room not named as outdoors is used. With none, an error is
                        // reported and the import stops.
                        Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find(r => r.Name != RoomManager.OutdoorName);
                        if (room == null)
                        {
                            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
                            break;
                        }
                        List<Vector2> outline = Singleton<RoomManager>.Instance.GetRoomInner(room);
                        // When IsCW is true the outline is reversed, so the points always reach
                        // the drawing tool in the winding IsCW reports false for.
                        if (MyMathf.IsCW(outline.ToArray()))
                        {
                            outline.Reverse();
                        }
                        // The bounds start at the first point with zero size and are grown to hold
                        // every point at floor height. Example: points spanning 0 to 4 and 0 to 2
                        // give a centre at 2 and 1 in those axes.
                        Bounds bounds = new Bounds(Helper.Vec2ToVec3(outline[0], HousePlanHelper.FloorHeight), Vector3.zero);
                        outline.ForEach(v => bounds.Encapsulate(Helper.Vec2ToVec3(v, HousePlanHelper.FloorHeight)));
                        // A model named "ceiling_" plus the room id is created at the centre.
                        // Points are then made relative to the model's actual position.
                        Vector2 modelPoint = Helper.Vec3ToVec2(Singleton<BuiderModelManager>.Instance.CreatModel("ceiling_" + room.Id, bounds.center).transform.position);
                        outline.ForEach(v => points.Add((Lanvafen.HouseBox.Models.IVector2)(v - modelPoint)));
                    }
                    //激活画多边形UI
                    Singleton<UIManager>.Instance.ShowUI(UIType.CustonDrawLineView);
                    // ShowUI runs first, so the controller's view exists when its canvas is read.
                    RectTransform rect = (Singleton<UIManager>.Instance.GetController(UIType.CustonDrawLineView).View as CustonDrawLineView).canvas.GetComponent<RectTransform>();
                    // Init runs before ReadData. With nothing selected, the name is null.
                    CustonDrawLineManager.Instance.Init(CustonDrawLineManager.OpenType.create, rect, selectedAreaName, points);

                    //加载数据

                    List<Lanvafen.HouseBox.Models.IVector4> tangents = new List<Lanvafen.HouseBox.Models.IVector4>();
                    // Each layer vertex becomes a tangent with w set to 0.
                    foreach (var item in vertices)
                    {
                        tangents.Add(new Vector4(item.x, item.y, item.z, 0));
                    }

                    var tem = new Lanvafen.HouseBox.Models.LoftingTempletCuston();
                    // Each import gets a fresh GUID as its id.
                    tem.Id = GUIDUtility.GUID;
                    tem.Type = 999;
                    tem.Track = points;
                    tem.PolyMesh = new Lanvafen.HouseBox.Models.PolyMesh() { Tangents = tangents };

                    CustonDrawLineManager.Instance.ReadData(tem);
                }
                break;
            }
        }
    }

    /// <summary>
    /// 获取某个图层对应的墙体数据
    /// </summary>
    private void GetWallData()
    {
        // The dropdown caption names the layer to read walls from.
        string wallLayerName = (view as CADPreview).dropdown.captionText.text;
        List<SingleWall> singleWalls = Manager.Instance.GetWallDataInLayer(wallLayerName);
        // A layer with fewer than two wall lines each way gives no walls (null).
        if (singleWalls == null) return;
        // The walls are always drawn in the preview, even with no plan open.
        Manager.Instance.DrawWall(singleWalls, (View as CADPreview).transform.Find("CADPanel"));
        // Then added to the open plan as drawn walls are, each at its own width (the file is in
        // millimetres, the plan in metres).
        if (HousePlanHelper.Plan != null)
        {
            // DrawHelper.Width is shared, so it is saved and restored around the loop. Example: a
            // width of 240 becomes 0.24, and a start point of (3000, 1500) becomes (3, 1.5).
            float drawWidth = DrawHelper.Width;
            foreach (var wall in singleWalls)
            {
                DrawHelper.Width = wall.width / 1000f;
                Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(wall.startPos / 1000f, wall.endPos / 1000f));
            }
            DrawHelper.Width = drawWidth;
            // Generate runs once, after all walls have been added.
            Singleton<DataGenerator>.Instance.Generate();
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseView()
    {
        // The loaded CAD data is cleared before the view itself is destroyed.
        Manager.Instance.Destroy();
        Singleton<UIManager>.Instance.DestroyUI(UIType.CADPreview);
    }
    #endregion methods
}
