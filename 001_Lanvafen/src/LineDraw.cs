/*
 * Handles mouse and keyboard input on a 2D floor-plan view: drawing walls as polylines or
 * rectangles, and picking and dragging vertices, walls, rooms, doorways and structural parts.
 * Update calls GetInput, then branches on the static State. The draw states go to DrawLine or
 * DrawRectUpdate. Otherwise a left press picks an object into showInfoObj by raycast, later frames
 * go to DragFunc, which starts a drag once the cursor has moved far enough, and the release
 * commits or rolls back the drag and sets State back to none. Drawn points are snapped by
 * DrawAlignCheck and DrawHitPoint, lengths can be typed through InputString, and finished walls go
 * to DataGenerator.AddWall and Generate. Setting State also calls DrawStateChange on the LineDraw
 * found on GlobalValue._2DParent.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public partial class LineDraw : MonoBehaviour
{
	/// <summary>
	/// Backing field for State. Awake writes it directly, so DrawStateChange and the UI raycast
	/// toggles in the setter do not run at startup.
	/// </summary>
	private static DrawState state;
	public static float cursorTime;
	public const float alignRange = 0.1f;
	[HideInInspector]
	public static string curVertexId;
	/// <summary>
	/// Parent of the point markers made by CreatePointTip. ResetHelperLine destroys all of its
	/// children, and DrawHitPoint snaps to markers under it.
	/// </summary>
	private Transform drawVertexParent;
	private Material helplineMat;
	private Texture alignX;
	private Texture alignY;
	private Camera m_Camera;
	private GameObject pointPrefab;
	private GameObject currentPoint;
	/// <summary>
	/// startPos and endPos are the ends of the segment or rectangle being drawn, in plan
	/// coordinates; GlobalValue.initVec2 marks a point as unset, and DrawLine branches on which of
	/// the two is unset.
	/// </summary>
	public Vector2 startPos;
	public Vector2 endPos;
	private LineRenderer line;
	/// <summary>
	/// Rectangle corners in the order pos1, (pos2.x, pos1.y), pos2, (pos1.x, pos2.y), so 0 and 2
	/// are diagonal corners; DrawRectEnd turns them into four walls.
	/// </summary>
	private Vector2[] rectVert;
	/// <summary>
	/// When displayAlignX or displayAlignY is set, align.x or align.y holds the coordinate to snap
	/// to, and OnGUI draws a guide line through it.
	/// </summary>
	private bool displayAlignX;
	private bool displayAlignY;
	private Vector2 align;
	/// <summary>
	/// Object picked on left press, or just created by GetPrefabHouse; its parent transform decides
	/// which drag state DragFunc enters.
	/// </summary>
	public GameObject showInfoObj;
	private RaycastHit hit;
	/// <summary>
	/// Outside the draw modes this is the plan point at press time, and drag offsets are measured
	/// from it. In DrawLine and DrawRectUpdate it holds a screen position and goes through
	/// ScreenToWorldPoint before it is compared.
	/// </summary>
	private Vector2 lastMousePos;
	/// <summary>
	/// Set from CheckVertexOrAngleMove when a vertex drag starts. It picks AngleMove over
	/// VertexMove, and DragPointAlignCheck then leaves the whole room's vertices out of snapping.
	/// </summary>
	private bool angleMove;
	/// <summary>
	/// Vertices prepared when a drag starts; the matching DataController commit action gets them on
	/// release.
	/// </summary>
	public List<Vertex> VertexMoves;
	public Texture2D myCursor;
	/// <summary>
	/// True while a drag is moving something; cleared on release or when a right click deletes the
	/// dragged object.
	/// </summary>
	public static bool draging;
	/// <summary>
	/// True when the dragged room was just created by GetPrefabHouse; on an invalid drop that room
	/// is deleted instead of rolling back an undo step.
	/// </summary>
	private bool dragDraw;
	public static float selflength;
	/// <summary>
	/// Object created by GetPrefabHouse. DragFunc only deletes on right click while showInfoObj is
	/// still this object.
	/// </summary>
	private GameObject go;
	private ISelect select;
	/// <summary>
	/// Screen position of the right-button press; a release within 5 pixels of it counts as a click
	/// that ends drawing.
	/// </summary>
	private Vector3 rightKeyPos;
	/// <summary>
	/// Screen position on the previous draw frame; any cursor movement discards typed length text.
	/// </summary>
	private Vector3 mousePos;
	/// <summary>
	/// False while the first rectangle side is being typed and true after Enter on it; Enter with
	/// it true finishes the rectangle.
	/// </summary>
	private bool cheateRect;
	/// <summary>
	/// Which rectangle side gets the typed length: 0 is side rectVert[0] to [1], 1 is side [1] to
	/// [2]. It alternates through (seletIndex + 1) % 2.
	/// </summary>
	private int seletIndex;
	public string inputString;
	/// <summary>
	/// Text of the first rectangle side, kept after Enter so DrawRecting can keep showing it in the
	/// other input field.
	/// </summary>
	public string lastInputString;
	private Vector2 hitPos;
	/// <summary>
	/// lastDrawType and lastwidth hold DrawHelper.Type and Width while no draw state is active;
	/// DrawStateChange stores them on leaving a draw state and restores them on entering one.
	/// </summary>
	private int lastDrawType;
	private float lastwidth;
	/// <summary>
	/// True while a segment or rectangle is in progress from startPos.
	/// </summary>
	private bool newLine;

	/// <summary>
	/// The setter calls DrawStateChange before it assigns, because DrawStateChange compares the old
	/// state with the new one. Any state other than none stops MainView and MiniView from blocking
	/// raycasts, so clicks reach the plan. none turns blocking back on only when MainView is
	/// loaded.
	/// </summary>
	public static DrawState State
	{
		get => state;
		set
		{
			GlobalValue._2DParent.GetComponent<LineDraw>().DrawStateChange(value);
			state = value;
			if (state != DrawState.none)
			{
				Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = false;
				Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = false;
			}
			else if (Singleton<UIManager>.Instance.LoadedUI(UIType.MainView))
			{
				Singleton<UIManager>.Instance.GetController(UIType.MainView).View.ViewGroup.blocksRaycasts = true;
				Singleton<UIManager>.Instance.GetController(UIType.MiniView).View.ViewGroup.blocksRaycasts = true;
			}
		}
	}
	/// <summary>
	/// Loads the marker prefab, guide material and textures and the draw cursor from Resources, and
	/// clears DataGenerator before any drawing starts.
	/// </summary>
	private void Awake()
	{
		drawVertexParent = GlobalValue._2DParent.Find("drawVertexParent");
		pointPrefab = Resources.Load<GameObject>("Line/Prefabs/quad");
		helplineMat = Resources.Load<Material>("Line/Materials/helpline");
		alignX = Resources.Load<Texture>("Line/Textures/alignX");
		alignY = Resources.Load<Texture>("Line/Textures/alignY");
		myCursor = Resources.Load<Texture2D>("Line/Textures/cursor");
		state = DrawState.none;
		Singleton<DataGenerator>.Instance.Clear();
	}
	/// <summary>
	/// Uses the LayoutView camera for all screen-to-plan conversions. initVec2 is the "unset" value
	/// for every drawing point.
	/// </summary>
	private void Start()
	{
		m_Camera = CameraControl.Instance.GetCamera(CameraView.LayoutView);
		curVertexId = string.Empty;
		lastMousePos = (startPos = (endPos = GlobalValue.initVec2));
		lastwidth = 0.24f;
		displayAlignX = (displayAlignY = false);
		align = new Vector2(GlobalValue.initVec2.x, GlobalValue.initVec2.y);
		rectVert = new Vector2[4];
		showInfoObj = null;
		VertexMoves = new List<Vertex>();
		rightKeyPos = new Vector2();
		inputString = string.Empty;
	}
	/// <summary>
	/// Each listener added here has a matching removal with the same handler in OnDisable, so a
	/// disabled component gets no events.
	/// </summary>
	private void OnEnable()
	{
		EventDispatcher.AddListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
		EventDispatcher.AddListener<bool>(MyEventType.Clear, GlobalValue.Clear);
		EventDispatcher.AddListener(MyEventType.ClearHelpLine, ResetHelperLine);
		EventDispatcher.AddListener(MyEventType.SwitchUnit, SwitchUnit);
	}
	private void OnDisable()
	{
		EventDispatcher.RemoveListener<int, Vector3>(MyEventType.GetPrefabHouse, GetPrefabHouse);
		EventDispatcher.RemoveListener<bool>(MyEventType.Clear, GlobalValue.Clear);
		EventDispatcher.RemoveListener(MyEventType.ClearHelpLine, ResetHelperLine);
		EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
	}
	/// <summary>
	/// Hides the RoomName label when the layout camera's orthographicSize is above 12 and shows it
	/// otherwise. Holding left Control sets DataController.alignRange to 0, and releasing it sets
	/// the value to 0.3.
	/// </summary>
	private void GetInput()
	{
		if (m_Camera.enabled)
		{
			if (m_Camera.orthographicSize > 12f)
			{
				Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(false);
			}
			else
			{
				Singleton<UIManager>.Instance.uiBack.Find("RoomName").gameObject.SetActive(true);
			}
			if (Input.GetKeyDown(KeyCode.LeftControl))
			{
				Singleton<DataController>.Instance.alignRange = 0f;
			}
			if (Input.GetKeyUp(KeyCode.LeftControl))
			{
				Singleton<DataController>.Instance.alignRange = 0.3f;
			}
		}
	}
	private void Update()
	{
		GetInput();
		// Over UI, unless the guide is running, the default cursor comes back and no plan input is
		// handled this frame.
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !GuideController.guide)
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			return;
		}
		if (State == DrawState.drawline || State == DrawState.drawrect)
		{
			// Draw cursor with its hotspot at (16, 16) in the cursor texture.
			Cursor.SetCursor(myCursor, new Vector2(16f, 16f), CursorMode.Auto);
		}
		if (State == DrawState.drawline)
		{
			showInfoObj = null;
			ViewHelper.Close();
			DrawLine();
			return;
		}
		if (State == DrawState.drawrect)
		{
			showInfoObj = null;
			ViewHelper.Close();
			DrawRectUpdate();
			return;
		}
		// Nothing can be picked or dragged until the walls parent exists and has at least one
		// child.
		if (!Singleton<DataController>.Instance.WallsParent || Singleton<DataController>.Instance.WallsParent.childCount <= 0)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			Singleton<VertexManager>.Instance.CloseView();
			// A showInfoObj already set here, for example by GetPrefabHouse, keeps the press from
			// picking anything else.
			if (showInfoObj)
			{
				return;
			}
			// Raycast up to 20 units against the DM and 2D layers. Vertices and walls can be
			// picked even in copy mode, because the copySetting return comes before the doorway,
			// room and structural-part checks.
			if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hit, 20f, (1 << GlobalValue.layerToDM) | (1 << GlobalValue.layerTo2D)))
			{
				lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
				Transform parent = hit.collider.transform.parent;
				if (parent == Singleton<DataController>.Instance.VertexsParent || parent == Singleton<DataController>.Instance.WallsParent)
				{
					showInfoObj = hit.collider.gameObject;
				}
				if (GlobalValue.copySetting)
				{
					return;
				}
				if (parent == Singleton<DataController>.Instance.DoorwayParent || parent == Singleton<DataController>.Instance.RoomsParent || parent == Singleton<DataController>.Instance.StructuralPartParent)
				{
					showInfoObj = hit.collider.gameObject;
				}
				// Floor pieces under JZ are named with a 6-character prefix followed by a room id;
				// Remove(0, 6) strips the prefix so the room under RoomsParent becomes
				// showInfoObj. The piece named "floor" picks nothing.
				if ((bool)GlobalValue.JZ && parent == GlobalValue.JZ.Find("Floor"))
				{
					showInfoObj = hit.collider.gameObject;
					if (showInfoObj.name == "floor")
					{
						showInfoObj = null;
						return;
					}
					string text = showInfoObj.name.Remove(0, 6);
					Transform transform = Singleton<DataController>.Instance.RoomsParent.Find(text);
					if (transform != null)
					{
						showInfoObj = transform.gameObject;
						return;
					}
					showInfoObj = null;
					if (select != null)
					{
						ViewHelper.Close();
						select.UnSelect();
					}
				}
			}
			else
			{
				// A press on empty space leaves any mode and unselects the current selection.
				State = DrawState.none;
				if (select != null)
				{
					ViewHelper.Close();
					select.UnSelect();
				}
			}
			return;
		}
		// DragFunc runs while the button is held and also on frames with no button activity. That
		// lets an object created by GetPrefabHouse follow the cursor before any press.
		if (Input.GetMouseButton(0))
		{
			DragFunc();
			return;
		}
		if (!Input.GetMouseButtonUp(0))
		{
			DragFunc();
			return;
		}
		// Release frame. It is a click, and selects showInfoObj, when the squared movement is
		// below 0.01 × orthographicSize. With a size of 10 the limit is 0.1, so less than about
		// 0.32 units of movement counts as a click.
		Vector2 vector = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		if (showInfoObj && (vector - lastMousePos).sqrMagnitude < 0.01f * Camera.main.orthographicSize)
		{
			ViewHelper.Close();
			select = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
			if (select != null)
			{
				if (select is WallController && !GlobalValue.copySetting)
				{
					(select as WallController).ShowAB();
				}
				select.Select();
			}
		}
		if (State != DrawState.none)
		{
			if (State == DrawState.dragRect)
			{
				Singleton<DataController>.Instance.DragRoomAction(VertexMoves, vector - lastMousePos);
			}
			else if (State == DrawState.dragpoint)
			{
				if (!GlobalValue.copySetting)
				{
					Singleton<DataController>.Instance.DragVertexAction(VertexMoves);
				}
			}
			else if (State == DrawState.dragline)
			{
				if (!GlobalValue.copySetting)
				{
					Singleton<DataController>.Instance.DragWallAction(VertexMoves, vector - lastMousePos);
				}
			}
			else if (State == DrawState.dragwidget)
			{
				// A doorway drag ends with the doorway's own MoveEndAction; no geometry validation
				// runs for it.
				DoorwayController doorwayController = Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name];
				doorwayController.MoveEndAction();
			}
			// Vertex, wall and room drags are checked with InvalidDrag. An invalid drop deletes a
			// freshly placed room or rolls back one undo step, and a valid one regenerates through
			// MoveUpdate. In copy mode this check is skipped, and vertex lists and areas are
			// refreshed either way.
			if (state != DrawState.dragwidget && state != DrawState.dragStructuralPart)
			{
				if (!GlobalValue.copySetting)
				{
					if (Singleton<DataController>.Instance.InvalidDrag())
					{
						if (dragDraw)
						{
							draging = false;
							Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][go.name].Delete();
						}
						else
						{
							HousePlanHelper.UndoRedo.StepRollback(1);
						}
					}
					else
					{
						Singleton<DataGenerator>.Instance.MoveUpdate();
					}
				}
				draging = false;
				dragDraw = false;
				displayAlignX = (displayAlignY = false);
				Singleton<VertexManager>.Instance.DrawDownVertexSet();
				Singleton<DataGenerator>.Instance.UpdateAllVertexList();
				Singleton<DataController>.Instance.UpdateArea();
				Singleton<DataController>.Instance.MoveInfoClear();
			}
			else if (state == DrawState.dragStructuralPart)
			{
				draging = false;
				displayAlignX = (displayAlignY = false);
				// A structural part is attached by AttachCheck where it was dropped, and the
				// midpoints are recomputed.
				Singleton<StructuralPartManager>.Instance.parts[HousePlanHelper.PlanInfo.Id][showInfoObj.name].AttachCheck();
				Singleton<DataGenerator>.Instance.UpdateStructuralPartMid();
			}
			else
			{
				draging = false;
				selflength = 0f;
			}
			go = null;
			// If State is already none here, only the views close; otherwise State is reset, which
			// also runs DrawStateChange.
			if (State == DrawState.none)
			{
				ViewHelper.Close();
				Singleton<WallManager>.Instance.CloseAB();
				Singleton<VertexManager>.Instance.CloseView();
			}
			else
			{
				State = DrawState.none;
			}
		}
		curVertexId = string.Empty;
		showInfoObj = null;
		// After a release, a second raycast from Camera.main closes the ViewHelper panel when it
		// hits nothing, or hits a DM-layer object that is not a floor piece.
		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || ViewHelper.View == null)
		{
			return;
		}
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f, (1 << GlobalValue.layerToDM) | (1 << GlobalValue.layerTo2D)))
		{
			if (hit.collider.gameObject.layer != GlobalValue.layerTo2D && (bool)GlobalValue.JZ && hit.collider.transform.parent != GlobalValue.JZ.Find("Floor"))
			{
				ViewHelper.Close();
			}
		}
		else
		{
			ViewHelper.Close();
		}
	}
	/// <summary>
	/// Guides are drawn only in the states that snap. The X guide is a 1-pixel vertical strip at
	/// align's screen x. The Y guide subtracts from Screen.height because GUI rects count y from
	/// the top while WorldToScreenPoint counts it from the bottom.
	/// </summary>
	private void OnGUI()
	{
		if (displayAlignX && (State == DrawState.drawline || State == DrawState.dragpoint || State == DrawState.drawrect || State == DrawState.dragStructuralPart))
		{
			GUI.DrawTexture(new Rect(m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).x, 0f, 1f, Screen.height), alignX);
		}
		if (displayAlignY && (State == DrawState.drawline || State == DrawState.dragpoint || State == DrawState.drawrect || State == DrawState.dragStructuralPart))
		{
			GUI.DrawTexture(new Rect(0f, Screen.height - 1 - m_Camera.WorldToScreenPoint(Helper.Vec2ToVec3(align, HousePlanHelper.FloorHeight)).y, Screen.width, 1f), alignY);
		}
	}
	private void DragFunc()
	{
		// A right press while an object created by GetPrefabHouse is still attached removes it
		// from the plan by id, using the manager that matches the current drag state, and clears
		// all drag state.
		if (Input.GetMouseButtonDown(1) && (bool)showInfoObj && (showInfoObj == go))
		{
			if (State == DrawState.dragwidget)
			{
				Doorway doorway = HousePlanHelper.Plan.Doorways.Find((Doorway r) => r.Id == showInfoObj.name);
				Singleton<DoorwayManager>.Instance.DeleteDoorway(doorway);
			}
			else if (State == DrawState.dragStructuralPart)
			{
				Lanvafen.MelvoVio.Models.StructuralPart structuralPart = HousePlanHelper.Plan.StructuralParts.Find((Lanvafen.MelvoVio.Models.StructuralPart s) => s.Id == showInfoObj.name);
				Singleton<StructuralPartManager>.Instance.ExecuteDelete(structuralPart);
			}
			else
			{
				Lanvafen.MelvoVio.Models.Room room = HousePlanHelper.Plan.Rooms.Find((Lanvafen.MelvoVio.Models.Room r) => r.Id == showInfoObj.name);
				Singleton<RoomManager>.Instance.DeleteRoom(room);
			}
			Singleton<DataController>.Instance.MoveInfoClear();
			State = DrawState.none;
			showInfoObj = null;
			draging = false;
			dragDraw = false;
			go = null;
		}
		else
		{
			if (!showInfoObj)
			{
				return;
			}
			Vector2 vector = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
			Vector2 vector2 = vector - lastMousePos;
			// The first movement whose squared length exceeds 0.002 × orthographicSize starts a
			// drag. With a size of 10 that is 0.02, about 0.14 units; the parent of showInfoObj
			// picks the drag state.
			if (State == DrawState.none)
			{
				if (vector2.sqrMagnitude <= 0.002f * Camera.main.orthographicSize)
				{
					return;
				}
				if (showInfoObj.transform.parent == Singleton<DataController>.Instance.VertexsParent)
				{
					State = DrawState.dragpoint;
					// The vertex id is the name of the collider from the press raycast stored in
					// hit.
					curVertexId = hit.collider.gameObject.name;
					angleMove = Singleton<DataController>.Instance.CheckVertexOrAngleMove(curVertexId);
					if (angleMove)
					{
						VertexMoves = Singleton<DataController>.Instance.PrepareAngleMove();
					}
					else
					{
						VertexMoves = Singleton<DataController>.Instance.PrepareVertexMoveSelf(curVertexId);
					}
					// With no vertices prepared the drag is cancelled, and later frames see State
					// none again.
					if (VertexMoves.Count == 0)
					{
						State = DrawState.none;
					}
				}
				if (showInfoObj.transform.parent == Singleton<DataController>.Instance.WallsParent)
				{
					ViewHelper.Close();
					ISelect select = Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name);
					WallController wallController = select as WallController;
					Lanvafen.MelvoVio.Models.Room arg = HousePlanHelper.Plan.Rooms.Find((Lanvafen.MelvoVio.Models.Room r) => r.Walls.Contains(wallController.Model));
					if (wallController != null && !GlobalValue.copySetting)
					{
						wallController.ShowAB();
					}
					select.Select();
					State = DrawState.dragline;
					VertexMoves = Singleton<DataController>.Instance.PrepareEdgeMove(showInfoObj);
				}
				else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.RoomsParent)
				{
					ViewHelper.Close();
					Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
					State = DrawState.dragRect;
					VertexMoves = Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();
					Singleton<StructuralPartManager>.Instance.RoomMoveParpaer(showInfoObj.name);
				}
				else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.DoorwayParent)
				{
					ViewHelper.Close();
					Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
					State = DrawState.dragwidget;
					Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].ParpaerMove();
				}
				else if (showInfoObj.transform.parent == Singleton<DataController>.Instance.StructuralPartParent)
				{
					Singleton<DataController>.Instance.GetSelect(showInfoObj.name, showInfoObj.transform.parent.name).Select();
					State = DrawState.dragStructuralPart;
				}
			}
			// vector2 is measured from the press point, not from the previous frame, so EdgeMove
			// and HouseMove get the total offset each frame.
			if (State == DrawState.dragpoint)
			{
				if ((bool)showInfoObj)
				{
					// The cursor is snapped to any shown guide before the move. In copy mode the
					// vertex keeps its own y, so only x follows the cursor.
					DragPointAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition), curVertexId);
					if (displayAlignX)
					{
						vector.x = align.x;
					}
					if (displayAlignY)
					{
						vector.y = align.y;
					}
					if (curVertexId == string.Empty)
					{
						return;
					}
					if (GlobalValue.copySetting)
					{
						vector = new Vector2(vector.x, HousePlanHelper.Plan.GetVertexData(curVertexId).y);
					}
					draging = true;
					if (angleMove)
					{
						Singleton<DataController>.Instance.AngleMove(vector);
					}
					else
					{
						Singleton<DataController>.Instance.VertexMove(curVertexId, vector);
					}
					Singleton<DataController>.Instance.EdgeMoveChangeDoorway();
					return;
				}
			}
			else if (State == DrawState.dragline)
			{
				if ((bool)showInfoObj)
				{
					draging = true;
					Singleton<DataController>.Instance.EdgeMove(vector2);
					return;
				}
			}
			else if (State == DrawState.dragRect)
			{
				if ((bool)showInfoObj)
				{
					draging = true;
					Singleton<DataController>.Instance.HouseMove(vector2);
					return;
				}
			}
			else if (State == DrawState.dragwidget)
			{
				if ((bool)showInfoObj)
				{
					draging = true;
					Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][showInfoObj.name].UpdatePosition();
				}
			}
			else if (State == DrawState.dragStructuralPart && (bool)showInfoObj)
			{
				draging = true;
				// Structural parts snap to other parts' X and Z before their position is updated.
				Vector3 pos = DragStructuralCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition), showInfoObj.name);
				Singleton<StructuralPartManager>.Instance.parts[HousePlanHelper.PlanInfo.Id][showInfoObj.name].UpdatePosition(pos);
			}
		}
	}
	/// <summary>
	/// Creates the object for an id at a screen position and leaves it attached to the cursor. 101
	/// to 199 create a room, 201 and 202 create doorways of two types, and 302, 303 and 304 create
	/// structural parts. Doorways and parts need at least one wall. The GUID name is used to find
	/// the created GameObject under its parent.
	/// </summary>
	public void GetPrefabHouse(int id, Vector3 mousePosition)
	{
		// Refused while drawing or while another object is picked, with an info tip.
		if (State != DrawState.none || showInfoObj != null)
		{
			HTTPEvents.InfoTipsHandle(InfoStr.Drawing_Forbid_Operation);
			return;
		}
		Vector3 vector = m_Camera.ScreenToWorldPoint(mousePosition);
		// The plan point uses world x and z.
		Vector2 vector2 = new Vector2(vector.x, vector.z);
		string uid = GUIDUtility.GUID;
		lastMousePos = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		if (id >= 101 && id < 200)
		{
			dragDraw = true;
			Singleton<RoomManager>.Instance.CreateRoom(uid, vector2, id);
			go = Singleton<DataController>.Instance.RoomsParent.Find(uid).gameObject;
		}
		else if (id == 201)
		{
			if (HousePlanHelper.Plan.Walls.Count == 0)
			{
				HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
				return;
			}
			Singleton<DoorwayManager>.Instance.CreateDoorway(uid, DoorwayType.单开门, vector2);
			go = Singleton<DataController>.Instance.DoorwayParent.Find(uid).gameObject;
		}
		else if (id == 202)
		{
			if (HousePlanHelper.Plan.Walls.Count == 0)
			{
				HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
				return;
			}
			Singleton<DoorwayManager>.Instance.CreateDoorway(uid, DoorwayType.普通窗, vector2);
			go = Singleton<DataController>.Instance.DoorwayParent.Find(uid).gameObject;
		}
		else if (id > 300)
		{
			if (HousePlanHelper.Plan.Walls.Count == 0)
			{
				HTTPEvents.InfoTipsHandle(InfoStr.NoWall_To_Put_Doorway);
				return;
			}
			if (id == 302)
			{
				Singleton<StructuralPartManager>.Instance.CreateFlueOrColumn(uid, vector2, 2);
			}
			else if (id == 303)
			{
				Singleton<StructuralPartManager>.Instance.CreateFlueOrColumn(uid, vector2, 1);
			}
			else if (id == 304)
			{
				Singleton<StructuralPartManager>.Instance.CreateBeam(uid, vector2);
			}
			go = Singleton<DataController>.Instance.StructuralPartParent.Find(uid).gameObject;
		}
		showInfoObj = go;
		// The (1, 1) offset makes the squared distance 2 from the start, above the 0.002 ×
		// orthographicSize drag threshold at any size below 1000, so the next DragFunc frame
		// starts dragging at once.
		lastMousePos = new Vector2(1f, 1f) + Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
	}
	/// <summary>
	/// With a segment in progress (newLine true) the draw mode stays on and only the current chain
	/// ends; otherwise the DrawView is reset and State returns to none. A first right click
	/// therefore ends the chain, and a second one leaves drawing.
	/// </summary>
	public void DrawDone()
	{
		if (!newLine)
		{
			(Singleton<UIManager>.Instance.GetController(UIType.DrawView) as DrawController).ResetDrawState();
			State = DrawState.none;
		}
		ResetHelperLine();
		displayAlignX = (displayAlignY = false);
	}
	/// <summary>
	/// Pending walls are generated before DrawDone, and newLine is cleared afterwards, the same
	/// order DrawLine's right click uses.
	/// </summary>
	public void Close()
	{
		if (state == DrawState.drawline)
		{
			Singleton<DataGenerator>.Instance.Generate();
		}
		DrawDone();
		newLine = false;
	}
	/// <summary>
	/// Runs every frame in drawline mode and builds a chain of walls. Each press commits the
	/// previous segment and starts the next one from its end. A press or release within 0.05 world
	/// units of the last click point is ignored, so a click that is pressed and released in place
	/// is not handled twice.
	/// </summary>
	private void DrawLine()
	{
		if (Input.GetMouseButtonUp(1))
		{
			if (Vector3.Distance(rightKeyPos, Input.mousePosition) < 5f)
			{
				Singleton<DataGenerator>.Instance.Generate();
				DrawDone();
				newLine = false;
				return;
			}
		}
		else if (Input.GetMouseButtonDown(1))
		{
			rightKeyPos = Input.mousePosition;
			if (newLine)
			{
				DrawHelper.SeletInputField(-1);
			}
		}
		DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		if (Input.GetMouseButtonDown(0))
		{
			if (Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition)) < 0.05f)
			{
				return;
			}
			// DrawHitPoint returns a snap point on an existing vertex, marker or wall, or
			// initVec2. Snapping onto existing geometry after the first segment has an end closes
			// the chain through OneDrawDone.
			hitPos = DrawHitPoint();
			if (hitPos != GlobalValue.initVec2 && endPos != GlobalValue.initVec2)
			{
				newLine = false;
				OneDrawDone(hitPos);
				return;
			}
			if (hitPos != GlobalValue.initVec2)
			{
				if (endPos == GlobalValue.initVec2)
				{
					startPos = hitPos;
				}
				else
				{
					endPos = hitPos;
				}
			}
			PCNewLine();
			lastMousePos = Input.mousePosition;
			inputString = string.Empty;
		}
		if (newLine)
		{
			UpdateLinePos();
		}
		// The release branch lets press-drag-release input place a segment end through iOSNewLine.
		if (Input.GetMouseButtonUp(0))
		{
			if (Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition)) < 0.05f)
			{
				return;
			}
			hitPos = DrawHitPoint();
			if (hitPos != GlobalValue.initVec2 && endPos != GlobalValue.initVec2)
			{
				newLine = false;
				OneDrawDone(hitPos);
				return;
			}
			if (hitPos != GlobalValue.initVec2 && startPos != GlobalValue.initVec2)
			{
				endPos = hitPos;
			}
			iOSNewLine();
			inputString = string.Empty;
		}
	}
	/// <summary>
	/// Adds the final wall from startPos to the snapped point, generates, and clears the helpers;
	/// newLine was cleared by the caller.
	/// </summary>
	private void OneDrawDone(Vector2 hitPos)
	{
		Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, hitPos));
		Singleton<DataGenerator>.Instance.Generate();
		ResetHelperLine();
	}
	/// <summary>
	/// Commits startPos to endPos when endPos is set and marks each point AddWall returns. The
	/// chain then continues from endPos, or, on the first click, from the guide-snapped start. The
	/// new start goes into AllVertexList (Type 0) or InnerVertexList, the same list DrawAlignCheck
	/// snaps to, so later points can align with it.
	/// </summary>
	private void PCNewLine()
	{
		if (endPos != GlobalValue.initVec2)
		{
			List<Vector2> list = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));
			DrawHelper.AddLine(startPos, endPos);
			foreach (Vector2 position in list)
			{
				CreatePointTip(position);
			}
		}
		if (endPos != GlobalValue.initVec2)
		{
			startPos = endPos;
		}
		else
		{
			AlignPoint(ref startPos);
		}
		if (DrawHelper.Type == 0)
		{
			if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
			{
				Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
			}
		}
		else if (!Singleton<DataGenerator>.Instance.InnerVertexList.Contains(startPos))
		{
			Singleton<DataGenerator>.Instance.InnerVertexList.Add(startPos);
		}
		CreatePointTip(startPos);
		DrawHelper.CreateHelperLine();
		newLine = true;
	}
	/// <summary>
	/// Release-path variant of PCNewLine. It commits only when endPos is set and skips
	/// DrawHelper.AddLine.
	/// </summary>
	private void iOSNewLine()
	{
		if (endPos != GlobalValue.initVec2)
		{
			List<Vector2> list = Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(startPos, endPos));
			foreach (Vector2 position in list)
			{
				CreatePointTip(position);
			}
			startPos = endPos;
			if (DrawHelper.Type == 0)
			{
				if (!Singleton<DataGenerator>.Instance.AllVertexList.Contains(startPos))
				{
					Singleton<DataGenerator>.Instance.AllVertexList.Add(startPos);
				}
			}
			else if (!Singleton<DataGenerator>.Instance.InnerVertexList.Contains(startPos))
			{
				Singleton<DataGenerator>.Instance.InnerVertexList.Add(startPos);
			}
			CreatePointTip(startPos);
			DrawHelper.CreateHelperLine();
		}
	}
	/// <summary>
	/// The marker is placed at height 6.05, rotated 90° about X, on the 2D layer under
	/// drawVertexParent so DrawHitPoint's raycast can snap to it. Its name is the position's text.
	/// </summary>
	private void CreatePointTip(Vector2 position)
	{
		currentPoint = UnityEngine.Object.Instantiate(pointPrefab, Helper.Vec2ToVec3(position, 6.05f), Quaternion.Euler(new Vector3(90f, 0f, 0f)));
		currentPoint.layer = GlobalValue.layerTo2D;
		currentPoint.transform.parent = drawVertexParent;
		currentPoint.name = position.ToString();
	}
	/// <summary>
	/// Typed keys are read first and may commit the segment. Moving the mouse discards typed text,
	/// and with no text endPos follows the cursor unless it is within 0.05 of startPos.
	/// </summary>
	private void UpdateLinePos()
	{
		InputString(startPos, endPos);
		if (mousePos != Input.mousePosition)
		{
			inputString = string.Empty;
		}
		mousePos = Input.mousePosition;
		if (inputString.Length != 0)
		{
			DrawHelper.UpdateDrawLine(m_Camera, startPos, endPos, inputString);
		}
		else
		{
			Vector3 vector = m_Camera.ScreenToWorldPoint(Input.mousePosition);
			if (Vector2.Distance(Helper.Vec3ToVec2(vector), startPos) < 0.05f)
			{
				return;
			}
			if (DrawHelper.Orthogonality)
			{
				AlignCrossPoint(out endPos, vector, startPos);
			}
			else
			{
				AlignPoint(out endPos, Input.mousePosition);
			}
			DrawHelper.UpdateDrawLine(m_Camera, startPos, endPos);
		}
		DrawHelper.UpdateWallList(m_Camera);
	}
	/// <summary>
	/// Two-click rectangle. The first press fixes startPos from a hit or the aligned cursor, the
	/// second press or a dragged release finishes it, and a right click within 5 pixels cancels. In
	/// between, endPos follows the cursor, with a 0.01 ClickPosCheck when Align is on.
	/// </summary>
	private void DrawRectUpdate()
	{
		if (Input.GetMouseButtonUp(1) && Vector3.Distance(rightKeyPos, Input.mousePosition) < 5f)
		{
			DrawDone();
			DrawHelper.SetRectLineActive(false);
			newLine = false;
			return;
		}
		if (Input.GetMouseButtonDown(1))
		{
			rightKeyPos = Input.mousePosition;
			DrawHelper.SeletInputField(seletIndex);
		}
		DrawAlignCheck(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		if (Input.GetMouseButtonDown(0))
		{
			if (newLine)
			{
				if (Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition)) < 0.05f)
				{
					return;
				}
				hitPos = DrawHitPoint();
				if (hitPos != GlobalValue.initVec2)
				{
					DrawRecting(startPos, hitPos);
				}
				DrawRectEnd();
				// Setting lastMousePos to initVec2 stops the cursor preview until the next
				// rectangle starts.
				lastMousePos = GlobalValue.initVec2;
			}
			else
			{
				hitPos = DrawHitPoint();
				if (hitPos == GlobalValue.initVec2)
				{
					AlignPoint(out startPos, Input.mousePosition);
				}
				else
				{
					startPos = hitPos;
				}
				DrawHelper.SetRectLineActive(true);
				lastMousePos = Input.mousePosition;
			}
			inputString = string.Empty;
			newLine = !newLine;
			return;
		}
		if (lastMousePos != GlobalValue.initVec2)
		{
			AlignPoint(out endPos, Input.mousePosition);
			if (DrawHelper.Align)
			{
				Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos, 0.01f);
			}
			// Corners closer than 0.005 are not previewed.
			if (Vector2.Distance(startPos, endPos) < 0.0050000004f)
			{
				return;
			}
			DrawRecting(startPos, endPos);
		}
		if (Input.GetMouseButtonUp(0) && newLine)
		{
			if (Vector3.Distance(m_Camera.ScreenToWorldPoint(lastMousePos), m_Camera.ScreenToWorldPoint(Input.mousePosition)) < 0.05f)
			{
				return;
			}
			hitPos = DrawHitPoint();
			if (hitPos != GlobalValue.initVec2)
			{
				DrawRecting(startPos, hitPos);
			}
			DrawRectEnd();
			lastMousePos = GlobalValue.initVec2;
			newLine = false;
			inputString = string.Empty;
		}
	}
	/// <summary>
	/// When InputString returns true the rectangle was finished by typing and nothing is previewed.
	/// Otherwise cursor movement clears typed text and restarts the two-side entry. While text is
	/// typed, or the first side has been entered, rectVert stays as InputString set it instead of
	/// following the cursor.
	/// </summary>
	private void DrawRecting(Vector2 pos1, Vector2 pos2)
	{
		if (!InputString(pos1, pos2))
		{
			if (mousePos != Input.mousePosition)
			{
				cheateRect = false;
				lastInputString = string.Empty;
				inputString = string.Empty;
			}
			mousePos = Input.mousePosition;
			if (inputString.Length != 0)
			{
				DrawHelper.UpdateRectLines(m_Camera, rectVert, false);
				DrawHelper.SetInputFieldText(seletIndex, inputString);
				return;
			}
			if (lastInputString != string.Empty)
			{
				DrawHelper.SetInputFieldText((seletIndex + 1) % 2, lastInputString);
				DrawHelper.UpdateRectLines(m_Camera, rectVert, false);
				return;
			}
			Vector2 v = new Vector2(pos2.x, pos1.y);
			Vector2 v2 = new Vector2(pos1.x, pos2.y);
			rectVert[0] = pos1;
			rectVert[1] = v;
			rectVert[2] = pos2;
			rectVert[3] = v2;
			DrawHelper.UpdateRectLines(m_Camera, rectVert, true);
		}
	}
	/// <summary>
	/// Too-small rectangles are dropped. Example: for a 3 × 0.4 rectangle the diagonal is about
	/// 3.03, above 1, but side rectVert[1] to [2] is 0.4, under 0.5, so DrawDone cancels it.
	/// </summary>
	private void DrawRectEnd()
	{
		if (Vector2.Distance(rectVert[2], rectVert[0]) < 1f || Vector2.Distance(rectVert[1], rectVert[2]) < 0.5f)
		{
			DrawDone();
			DrawHelper.SetRectLineActive(false);
			return;
		}
		if (DrawHelper.Type == 1)
		{
			ChangeInnerRect();
		}
		CheckRectEnd();
		// Corners go into AllVertexList without the duplicate check PCNewLine uses, and the four
		// walls run 3 to 2 to 1 to 0 to 3.
		for (int i = 0; i < rectVert.Length; i++)
		{
			Singleton<DataGenerator>.Instance.AllVertexList.Add(rectVert[i]);
		}
		Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[3], rectVert[2]));
		Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[2], rectVert[1]));
		Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[1], rectVert[0]));
		Singleton<DataGenerator>.Instance.AddWall(new MyVector2<Vector2>(rectVert[0], rectVert[3]));
		Singleton<DataGenerator>.Instance.Generate();
		ResetHelperLine();
		DrawHelper.SetRectLineActive(false);
	}
	/// <summary>
	/// Rebuilds the vertex lists from DataGenerator and removes the markers. Unity's Object.Destroy
	/// is deferred to the end of the frame, so destroying children while iterating them does not
	/// skip any. Every drawing point returns to the unset value.
	/// </summary>
	public void ResetHelperLine()
	{
		Singleton<DataGenerator>.Instance.UpdateAllVertexList();
		DrawHelper.ResetHelperLine();
		foreach (Transform item in drawVertexParent)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		lastMousePos = (startPos = (endPos = GlobalValue.initVec2));
	}
	/// <summary>
	/// Reads this frame's typed characters. Backspace removes one; a '.' is taken once and never
	/// first; digits are appended up to 5 characters. Enter converts the text by dividing by
	/// ConfigHelper.Unit.Factor, so with a Factor of 100, typing 360 gives 3.6. Results above 25
	/// are rejected. The method returns true only when the typed value finishes a rectangle.
	/// </summary>
	private bool InputString(Vector2 pos1, Vector2 pos2)
	{
		char[] array = Input.inputString.ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (c == "\b"[0])
			{
				if (inputString.Length != 0)
				{
					inputString = inputString.Substring(0, inputString.Length - 1);
				}
			}
			else if (c == "\n"[0] || c == "\r"[0])
			{
				if (inputString.Length == 0)
				{
					return false;
				}
				float num = 0.1f;
				// Equal points give no direction to measure along, so Enter does nothing.
				if (pos1 != pos2)
				{
					num = float.Parse(inputString) / ConfigHelper.Unit.Factor;
					if (num > 25f)
					{
						inputString = string.Empty;
						HTTPEvents.ErrorHandle(-1, InfoStr.Out_Of_Range);
						return false;
					}
				}
				else
				{
					return false;
				}
				if (state == DrawState.drawline)
				{
					// The line end is moved to the typed length along the current direction,
					// snapped, and committed. lastMousePos is set to the new end's screen point so
					// the next click's 0.05 check measures from there.
					endPos = MyMathf.SetLength(num, startPos, endPos);
					Singleton<DataGenerator>.Instance.ClickPosCheck(ref endPos, 0.01f);
					DrawHelper.UpdateDrawLine(m_Camera, startPos, endPos);
					PCNewLine();
					lastMousePos = m_Camera.WorldToScreenPoint(new Vector3(endPos.x, 10f, endPos.y));
					inputString = string.Empty;
				}
				else if (state == DrawState.drawrect)
				{
					// Side 0 resizes the side from corner 0 to 1 and moves corner 2 to keep the
					// shape rectangular; side 1 resizes the side from corner 1 to 2 and moves
					// corner 3.
					if (seletIndex == 0)
					{
						rectVert[1] = MyMathf.SetLength(num, rectVert[0], rectVert[1]);
						rectVert[2] = new Vector2(rectVert[1].x, rectVert[2].y);
					}
					else
					{
						rectVert[2] = MyMathf.SetLength(num, rectVert[1], rectVert[2]);
						rectVert[3] = new Vector2(rectVert[0].x, rectVert[2].y);
					}
					if (cheateRect)
					{
						DrawRectEnd();
						seletIndex = 0;
						newLine = !newLine;
						lastInputString = string.Empty;
						lastMousePos = GlobalValue.initVec2;
						DrawHelper.SetRectLineActive(false);
						return true;
					}
					lastInputString = inputString;
					seletIndex = (seletIndex + 1) % 2;
					DrawHelper.SeletInputField(seletIndex);
					cheateRect = !cheateRect;
					inputString = string.Empty;
				}
			}
			else if (inputString.Length < 5)
			{
				if (c == '.' && !inputString.Contains(c.ToString()) && inputString.Length > 0)
				{
					inputString += c;
				}
				else if (int.TryParse(c.ToString(), out var _))
				{
					inputString += c;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// For each axis the flag ends true only if some vertex lies within 0.1 of the point, because
	/// each miss before the first match sets it false and a match breaks. Plan y is compared with
	/// world z. In copy mode the flags are left unchanged.
	/// </summary>
	private void DrawAlignCheck(Vector3 point)
	{
		if (GlobalValue.copySetting)
		{
			return;
		}
		if (!DrawHelper.Align)
		{
			displayAlignX = (displayAlignY = false);
			return;
		}
		List<Vector2> list = ((DrawHelper.Type == 0) ? Singleton<DataGenerator>.Instance.AllVertexList : Singleton<DataGenerator>.Instance.InnerVertexList);
		for (int i = 0; i < list.Count; i++)
		{
			Vector2 vector = list[i];
			if (Mathf.Abs(point.x - vector.x) < 0.1f)
			{
				displayAlignX = true;
				align.x = vector.x;
				break;
			}
			displayAlignX = false;
		}
		for (int j = 0; j < list.Count; j++)
		{
			Vector2 vector2 = list[j];
			if (Mathf.Abs(point.z - vector2.y) < 0.1f)
			{
				displayAlignY = true;
				align.y = vector2.y;
				break;
			}
			displayAlignY = false;
		}
	}
	/// <summary>
	/// Tolerance scales with zoom, 0.01 × orthographicSize, so a size of 10 gives 0.1. The dragged
	/// vertex is left out, and for angle moves so is every vertex of the first room that contains
	/// it. If all vertices are left out, the flags keep their previous values.
	/// </summary>
	private void DragPointAlignCheck(Vector3 point, string vertexid)
	{
		if (GlobalValue.copySetting)
		{
			return;
		}
		List<string> list = new List<string>();
		if (angleMove)
		{
			for (int i = 0; i < HousePlanHelper.Plan.Rooms.Count; i++)
			{
				if (HousePlanHelper.Plan.Rooms[i].VertexIds.Contains(vertexid))
				{
					list = HousePlanHelper.Plan.Rooms[i].VertexIds;
					break;
				}
			}
		}
		for (int j = 0; j < HousePlanHelper.Plan.Vertexs.Count; j++)
		{
			Vertex vertex = HousePlanHelper.Plan.Vertexs[j];
			if (!list.Contains(vertex.Id) && vertex.Id != vertexid)
			{
				if (Mathf.Abs(point.x - vertex.Data.X) < 0.1f * Camera.main.orthographicSize * 0.1f)
				{
					displayAlignX = true;
					align.x = vertex.Data.X;
					break;
				}
				displayAlignX = false;
			}
		}
		for (int k = 0; k < HousePlanHelper.Plan.Vertexs.Count; k++)
		{
			Vertex vertex2 = HousePlanHelper.Plan.Vertexs[k];
			if (!list.Contains(vertex2.Id) && vertex2.Id != vertexid)
			{
				if (Mathf.Abs(point.z - vertex2.Data.Y) < 0.1f * Camera.main.orthographicSize * 0.1f)
				{
					displayAlignY = true;
					align.y = vertex2.Data.Y;
					break;
				}
				displayAlignY = false;
			}
		}
	}
	/// <summary>
	/// Same first-match guide search against the other structural parts' Position X and Z. The
	/// returned copy of pos is snapped to any guide found.
	/// </summary>
	private Vector3 DragStructuralCheck(Vector3 pos, string structuralId)
	{
		float num;
		for (int i = 0; i < HousePlanHelper.Plan.StructuralParts.Count; i++)
		{
			if (!(HousePlanHelper.Plan.StructuralParts[i].Id == structuralId))
			{
				num = HousePlanHelper.Plan.StructuralParts[i].Position.X;
				if (Mathf.Abs(pos.x - num) < 0.1f * Camera.main.orthographicSize * 0.1f)
				{
					displayAlignX = true;
					align.x = num;
					break;
				}
				displayAlignX = false;
			}
		}
		for (int j = 0; j < HousePlanHelper.Plan.StructuralParts.Count; j++)
		{
			if (!(HousePlanHelper.Plan.StructuralParts[j].Id == structuralId))
			{
				num = HousePlanHelper.Plan.StructuralParts[j].Position.Z;
				if (Mathf.Abs(pos.z - num) < 0.1f * Camera.main.orthographicSize * 0.1f)
				{
					displayAlignY = true;
					align.y = num;
					break;
				}
				displayAlignY = false;
			}
		}
		if (displayAlignX)
		{
			pos.x = align.x;
		}
		if (displayAlignY)
		{
			pos.z = align.y;
		}
		return pos;
	}
	private void SwitchUnit()
	{
		// After a unit or size line change, selected walls redisplay their dimensions.
		foreach (WallController value in Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].Values)
		{
			if (value.selected)
			{
				value.ShowChicun = true;
			}
		}
	}
	/// <summary>
	/// Runs before state changes, and does nothing when the value is unchanged. Leaving a draw
	/// state stores Type and Width, resets them to 0 and 0.24, and drops any unfinished line.
	/// Entering a draw state restores them; any other target restores the default cursor.
	/// </summary>
	private void DrawStateChange(DrawState value)
	{
		if (state == value)
		{
			return;
		}
		if (state == DrawState.drawline || state == DrawState.drawrect)
		{
			lastDrawType = DrawHelper.Type;
			lastwidth = DrawHelper.Width;
			DrawHelper.Type = 0;
			DrawHelper.Width = 0.24f;
			DrawHitUi();
		}
		if (value == DrawState.drawline || value == DrawState.drawrect)
		{
			DrawHelper.Type = lastDrawType;
			DrawHelper.Width = lastwidth;
		}
		else
		{
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}
	/// <summary>
	/// Drops the segment or rectangle in progress, if any, with its markers and guides.
	/// </summary>
	private void DrawHitUi()
	{
		if (newLine)
		{
			ResetHelperLine();
			displayAlignX = (displayAlignY = false);
			newLine = false;
			DrawHelper.SetRectLineActive(false);
		}
	}
	/// <summary>
	/// Raycasts 100 units on the 2D layer only and returns initVec2 when nothing snaps. A vertex or
	/// marker gives its own position. A wall gives, with startPos set, the crossing of the
	/// startPos-to-cursor line (squared first by CheckPoint) with the wall; without startPos it
	/// gives the cursor's projection onto the wall.
	/// </summary>
	public Vector2 DrawHitPoint()
	{
		Vector2 vector = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		RaycastHit hitInfo;
		if (Physics.Raycast(m_Camera.ScreenPointToRay(Input.mousePosition), out hitInfo, 100f, 1 << GlobalValue.layerTo2D))
		{
			if (hitInfo.collider.transform.parent == Singleton<DataController>.Instance.VertexsParent || hitInfo.collider.transform.parent == drawVertexParent)
			{
				return Helper.Vec3ToVec2(hitInfo.collider.transform.position);
			}
			if (hitInfo.collider.transform.parent == Singleton<DataController>.Instance.WallsParent)
			{
				if (Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id].ContainsKey(hitInfo.collider.transform.name))
				{
					WallController wallController = Singleton<WallManager>.Instance.walls[HousePlanHelper.Plan.Id][hitInfo.collider.transform.name];
					// Type 0 uses the wall's centre line, StartData to EndData. When the lines do
					// not cross it falls back to the wall end nearer the cursor.
					if (DrawHelper.Type == 0)
					{
						if (startPos != GlobalValue.initVec2)
						{
							CheckPoint(ref vector, startPos);
							Vector2 vector2 = MyMathf.LineCrossPoint(startPos, vector, wallController.StartData, wallController.EndData);
							if (vector2 == GlobalValue.initVec2)
							{
								if (Vector2.Distance(vector, wallController.StartData) < Vector2.Distance(vector, wallController.EndData))
								{
									return wallController.StartData;
								}
								return wallController.EndData;
							}
							return vector2;
						}
						return MyMathf.PointToLine(vector, wallController.StartData, wallController.EndData);
					}
					// Other types use the wall's two face edges, wallVertArray[1] to [2] and [4]
					// to [5], and return whichever result is nearer the cursor.
					if (startPos != GlobalValue.initVec2)
					{
						CheckPoint(ref vector, startPos);
						Vector2 vector3 = MyMathf.LineCrossPoint(startPos, vector, Helper.Vec3ToVec2(wallController.wallVertArray[1]), Helper.Vec3ToVec2(wallController.wallVertArray[2]));
						Vector2 vector4 = MyMathf.LineCrossPoint(startPos, vector, Helper.Vec3ToVec2(wallController.wallVertArray[4]), Helper.Vec3ToVec2(wallController.wallVertArray[5]));
						if (Vector2.Distance(vector, vector3) < Vector2.Distance(vector, vector4))
						{
							return vector3;
						}
						return vector4;
					}
					Vector2 vector5 = MyMathf.PointToLine(vector, Helper.Vec3ToVec2(wallController.wallVertArray[1]), Helper.Vec3ToVec2(wallController.wallVertArray[2]));
					Vector2 vector6 = MyMathf.PointToLine(vector, Helper.Vec3ToVec2(wallController.wallVertArray[4]), Helper.Vec3ToVec2(wallController.wallVertArray[5]));
					if (Vector2.Distance(vector, vector5) < Vector2.Distance(vector, vector6))
					{
						return vector5;
					}
					return vector6;
				}
				Debug.LogException(new Exception("Lq:LineDraw-001"));
				return GlobalValue.initVec2;
			}
		}
		return GlobalValue.initVec2;
	}
	private void ChangeInnerRect()
	{
		// Moves both diagonal corners outward, away from the centre, by half the wall width. For
		// example, with a width of 0.24 each corner moves 0.12 on both axes, so the inner faces of
		// the walls lie on the drawn outline.
		Vector2 vector = rectVert[0] - rectVert[2];
		Vector2 vector2 = new Vector2(0.5f * DrawHelper.Width, 0.5f * DrawHelper.Width);
		if (vector.x < 0f)
		{
			vector2.x = 0f - vector2.x;
		}
		if (vector.y < 0f)
		{
			vector2.y = 0f - vector2.y;
		}
		rectVert[0] = rectVert[0] + vector2;
		rectVert[2] = rectVert[2] - vector2;
		rectVert[1] = new Vector2(rectVert[2].x, rectVert[0].y);
		rectVert[3] = new Vector2(rectVert[0].x, rectVert[2].y);
	}
	/// <summary>
	/// Snaps corners 1 and 3 with the wall width as tolerance, then rebuilds 0 and 2 from them so
	/// the shape stays axis-aligned. Example: [1] at (4, 0) and [3] at (0, 3) give [0] at (0, 0)
	/// and [2] at (4, 3).
	/// </summary>
	private void CheckRectEnd()
	{
		Singleton<DataGenerator>.Instance.ClickPosCheck(ref rectVert[1], DrawHelper.Width);
		Singleton<DataGenerator>.Instance.ClickPosCheck(ref rectVert[3], DrawHelper.Width);
		rectVert[0] = new Vector2(rectVert[3].x, rectVert[1].y);
		rectVert[2] = new Vector2(rectVert[1].x, rectVert[3].y);
	}
	/// <summary>
	/// An unset point takes the cursor's plan position. Guides apply only when Align is on, using
	/// whatever flags the last alignment check left.
	/// </summary>
	private void AlignPoint(ref Vector2 point)
	{
		if (point == GlobalValue.initVec2)
		{
			point = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(Input.mousePosition));
		}
		if (DrawHelper.Align)
		{
			if (displayAlignX)
			{
				point.x = align.x;
			}
			if (displayAlignY)
			{
				point.y = align.y;
			}
		}
	}
	/// <summary>
	/// Turns a screen position into a plan point, then snaps it as AlignPoint(ref) does.
	/// </summary>
	private void AlignPoint(out Vector2 point, Vector2 mousePosition)
	{
		point = Helper.Vec3ToVec2(m_Camera.ScreenToWorldPoint(mousePosition));
		AlignPoint(ref point);
	}
	/// <summary>
	/// With orthogonal drawing on, the point is put square to startPos: on the horizontal or the
	/// vertical through it, whichever is nearer to the cursor's direction.
	/// </summary>
	private void CheckPoint(ref Vector2 point, Vector2 startPos)
	{
		if (!DrawHelper.Orthogonality)
		{
			return;
		}
		Vector2 d = point - startPos;
		if (Mathf.Abs(d.x) >= Mathf.Abs(d.y))
		{
			point.y = startPos.y;
		}
		else
		{
			point.x = startPos.x;
		}
	}
	/// <summary>
	/// Orthogonal drawing: the end point is the cursor (world point) put square to startPos, then
	/// snapped along the line to an alignment guide when one is shown.
	/// </summary>
	private void AlignCrossPoint(out Vector2 point, Vector3 worldPoint, Vector2 startPos)
	{
		point = Helper.Vec3ToVec2(worldPoint);
		Vector2 d = point - startPos;
		if (Mathf.Abs(d.x) >= Mathf.Abs(d.y))
		{
			point.y = startPos.y;
			if (DrawHelper.Align && displayAlignX)
			{
				point.x = align.x;
			}
		}
		else
		{
			point.x = startPos.x;
			if (DrawHelper.Align && displayAlignY)
			{
				point.y = align.y;
			}
		}
	}
	private static float boxcolliderSafeDistance = 0.3f;
}
