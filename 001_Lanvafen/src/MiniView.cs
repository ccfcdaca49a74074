/*
 * Mini navigation panel of the decorate screen. The display toggle slides the navigation strip in
 * or out, shows or hides the display view, and switches each room of the current plan between a
 * null camera and its 3D camera. Update turns clicks on floor objects seen through the navigation
 * camera into selecting a room or entering it in the roaming view. The O key swaps between draw
 * and decorate modes. Plan-deletion and plan-design events collapse the panel the same way, and
 * OnDestroy removes those listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MiniView : ViewPresenter
{
	public Toggle display;
	public RectTransform displayImage;
	public GameObject displayPanel;
	public RectTransform group;
	public RectTransform navigation;
	public Button godraw;
	public Button goDecorate;
	public Button onekey;
	public Button copy;
	public Button paste;
	public Button rotate;
	public Button clear;
	public Button faceIn;
	public Image switchage;
	public Sprite[] sprites;
	protected ViewPresenter view;
	public UnityEngine.UI.Text TipText;
	private Tweener tw;
	protected override void WhenAwake()
	{
		display.onValueChanged.AddListener(DisplayMiniView);
		group.gameObject.SetActive(false);
		faceIn.gameObject.SetActive(false);
		rotate.interactable = false;
		// The tooltip on switchage reuses the text of displayPanel's child Text.
		UITipListener.Get(switchage.gameObject).SetTextInfo(displayPanel.GetComponentInChildren<Text>().text, 1f);
		EventDispatcher.AddListener<string>(MyEventType.DeletePlan, OnRemovePlan);
		EventDispatcher.AddListener<bool>(MyEventType.ActivePlanDesign, MovePlanel);
	}

	/// <summary>
	/// Acts only on false. It collapses the panel and destroys the display view but, unlike
	/// OnRemovePlan, leaves the room cameras alone.
	/// </summary>
	private void MovePlanel(bool obj)
	{
		if (!obj)
		{
			group.gameObject.SetActive(false);
			CameraControl.Instance.OpenNavView = false;
			switchage.gameObject.SetActive(true);
			faceIn.gameObject.SetActive(false);
			Singleton<UIManager>.Instance.DestroyUI(UIType.DisplayView);
			// An x of 425 is the collapsed position and 0 the open one; each slide takes 0.25 s.
			navigation.DOAnchorPosX(425, 0.25f).Play();
		}
	}
	private void OnRemovePlan(string obj)
	{
		group.gameObject.SetActive(false);
		CameraControl.Instance.OpenNavView = false;
		switchage.gameObject.SetActive(true);
		faceIn.gameObject.SetActive(false);
		Singleton<UIManager>.Instance.DestroyUI(UIType.DisplayView);
		navigation.DOAnchorPosX(425, 0.25f).Play();
		foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
		{
			item.Value.Set3DCamera();
		}
	}
	private void ExitMouse(GameObject obj)
	{
		obj.GetComponent<Image>().sprite = sprites[0];
		obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
	}

	private void EnterMouse(GameObject obj)
	{
		obj.GetComponent<Image>().sprite = sprites[1];
		obj.transform.Find("Image").GetComponent<Image>().color = new Color(1, 0.549019635f, 0.0784313753f);
	}

	public void DisplayMiniView(bool isOn)
	{
		if (isOn)
		{
			// Opens only when LoadedCound is 0. Otherwise a wait tip is shown and nothing else
			// changes.
			if (Common.DM.LoadedCound == 0)
			{
				group.gameObject.SetActive(true);
				CameraControl.Instance.OpenNavView = true;
				switchage.gameObject.SetActive(false);
				faceIn.gameObject.SetActive(true);
				Singleton<UIManager>.Instance.ShowUI(UIType.DisplayView);
				navigation.DOAnchorPosX(0, 0.25f).Play();
				foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
				{
					item.Value.SetNullCamera();
				}
			}
			else {
				HTTPEvents.InfoTipsHandle("方案加载中，请稍等……");
			}

		}
		else
		{
			group.gameObject.SetActive(false);
			CameraControl.Instance.OpenNavView = false;
			switchage.gameObject.SetActive(true);
			faceIn.gameObject.SetActive(false);
			// Closing through the toggle hides the display view rather than destroying it.
			Singleton<UIManager>.Instance.HideUI(UIType.DisplayView);
			navigation.DOAnchorPosX(425, 0.25f).Play();
			foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
			{
				item.Value.Set3DCamera();
			}
		}
	}

	/// <summary>
	/// Does nothing unless the line drawer is idle (no line being drawn). The hidden button takes the
	/// shown one's anchored position, so both buttons occupy one slot.
	/// </summary>
	public void GoDecorate(bool go)
	{
		if (LineDraw.State != DrawState.none) return;
		if (go == true)
		{
			display.gameObject.SetActive(true);
			goDecorate.gameObject.SetActive(false);
			godraw.gameObject.SetActive(true);
			godraw.GetComponent<RectTransform>().anchoredPosition = goDecorate.GetComponent<RectTransform>().anchoredPosition;
		}
		else
		{
			display.isOn = false;
			display.gameObject.SetActive(false);
			goDecorate.gameObject.SetActive(true);
			godraw.gameObject.SetActive(false);
			goDecorate.GetComponent<RectTransform>().anchoredPosition = godraw.GetComponent<RectTransform>().anchoredPosition;
		}
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			if (group.gameObject.activeSelf)
			{
				// Press time and position are recorded only while the panel is open. HitIsValid
				// and the hold-time test read them.
				mouseDownTime = Time.time;
				lastMouseDown = Input.mousePosition;
			}
		}

		//进入房间
		if (Input.GetMouseButtonUp(1))
		{
			// Releasing the right button over a room's floor enters that room.
			if (HitIsValid && GlobalValue.JZ && hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
			{
				GameObject hitfloor= hit.collider.gameObject;
				if (hitfloor.name != "floor")
				{
					// For floor objects not named "floor", the first six characters are dropped to
					// form the room key, which is then looked up in the current plan's rooms.
					string roomName = hitfloor.name.Remove(0, 6);
					if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
					{
						EnterRoom(roomName);
					}
				}
			}
		}

		//进入房间
		if (Input.GetMouseButtonUp(0))
		{
			if (HitIsValid && GlobalValue.JZ && hit.collider.transform.parent == GlobalValue.JZ.Find("Floor").transform)
			{
				GameObject hitfloor = hit.collider.gameObject;
				if (hitfloor.name != "floor")
				{
					string roomName = hitfloor.name.Remove(0, 6);

					if (Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id].ContainsKey(roomName))
					{
						// The left button enters the room after a hold longer than 0.5 s, or in
						// roaming view when the room is not the selected one; otherwise it only
						// selects. For example, a press at 3.0 s and release at 3.7 s gives 0.7 >
						// 0.5, so it enters.
						if (Time.time - mouseDownTime > 0.5f || (CameraControl.Instance.CurrentView == CameraView.RoamingView && DecorateMenuModel.curSelectRoomId != roomName))
						{
							EnterRoom(roomName);
						}
						else
						{
							Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
						}
					}
				}
			}
		}

		// Keyboard shortcuts are ignored while an input field has focus.
		if (UIUtility.IsFocusOnInputField) return;
		if (Input.GetKeyDown(KeyCode.O))
		{
			// With the draw button showing, O switches to draw. Otherwise it resets the draw state
			// and returns to decorate.
			if (godraw.gameObject.activeSelf)
			{
				((Singleton<UIManager>.Instance.GetController(UIType.MiniView)) as MiniController).GoDrawBtnClick();
			}
			else
			{
				((Singleton<UIManager>.Instance.GetController(UIType.DrawView)) as DrawController).InitDrawState();
				((Singleton<UIManager>.Instance.GetController(UIType.MiniView)) as MiniController).GoDecorateBtnClick();
			}
		}
	}

	Vector3 lastMouseDown;
	RaycastHit hit;
	float mouseDownTime;
	private bool HitIsValid
	{
		get
		{
			// Valid only when the mouse moved under about 2.24 pixels since the press (squared
			// distance under 5), IsHitUI passes for this transform, and a navigation-camera ray
			// hits the DM layer within 200 units. Because && short-circuits, hit is refreshed only
			// when the raycast runs, which is also the only case in which callers read it.
			return ((Input.mousePosition - lastMouseDown).sqrMagnitude < 5
			   && UIUtility.IsHitUI(transform)
			   && Physics.Raycast(CameraControl.Instance.NavViewCamera.ScreenPointToRay(Input.mousePosition), out hit, 200, 1 << GlobalValue.layerToDM));
		}
	}

	/// <summary>
	/// 3D区域内漫游(同时设置2d区域选中房间为当前房间)
	/// </summary>
	/// <param name="roomName">目标房间</param>
	public void EnterRoom(string roomName)
	{
		// Selects the room first when it differs from the current selection.
		if (DecorateMenuModel.curSelectRoomId != roomName)
		{
			Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id][roomName].Select();
		}

		// Outside roaming, switching the view is enough. Already in roaming, the camera position
		// is corrected from the points MiniModel.Calcule fills in.
		if (CameraControl.Instance.CurrentView != CameraView.RoamingView)
		{
			CameraControl.Instance.SwitchCameraView(CameraView.RoamingView);
		}
		else
		{
			Vector3 pointARoom = Vector3.zero;
			Vector3 pointB = Vector3.zero;
			Vector3 pointAWall = Vector3.zero;
			Vector3 pointCWall = Vector3.zero;
			MiniModel.Calcule(ref pointAWall, ref pointARoom, ref pointB, ref pointCWall);
			CameraControl.Instance.GetCameraBehaviour(CameraView.RoamingView).CorrectPosition(pointARoom, pointB);//强制性设置某点是漫游视图的大门点
		}
	}

	/// <summary>
	/// Only marks the state as shown; it neither calls the base Show nor invokes callback.
	/// </summary>
	public override void Show(System.Action callback = null)
	{
		state = UIState.Show;
	}

	/// <summary>
	/// Rotate stays interactable only while a house is selected, and each branch assigns only when
	/// the value would change.
	/// </summary>
	public void SelectHouseUIChange(bool select)
	{
		if (select)
		{
			if (!rotate.interactable)
			{
				rotate.interactable = true;
			}
		}
		else
		{
			if (rotate.interactable)
			{
				rotate.interactable = false;
			}
		}
	}

	private void OnDestroy()
	{
		EventDispatcher.RemoveListener<string>(MyEventType.DeletePlan, OnRemovePlan);
		EventDispatcher.RemoveListener<bool>(MyEventType.ActivePlanDesign, MovePlanel);
	}
}
