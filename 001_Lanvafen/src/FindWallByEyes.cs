/*
 * In roaming and VR views, hides rooms that the camera cannot see. Whenever the camera moves or
 * turns, a 17×17 grid of screen points is raycast against the "QM" layer. Hits on objects named
 * "bk" add their parent's name as a wall id, and HousePlanHelper maps those walls to rooms. Room
 * objects under Homes/{planId}/Rooms that are not in that set are deactivated. Disabling the
 * component shows them all again.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class FindWallByEyes : MonoBehaviour
{
    Vector3 lastPosition;
    Vector3 lastAngle;
    List<string> wallList = new List<string>();
    List<Vector2> points = new List<Vector2>();
    Camera myCamera;
    Dictionary<string, Transform> roomsDic = new Dictionary<string, Transform>();

    void Start()
    {
        // The grid step is a sixteenth of the screen, and 17 points per axis reach the far edge.
        // At 1920×1080, dw = 120 and dh = 67 (integer division), so the last point is (1920,
        // 1072). VR doubles the vertical step.
        int width = 1;
        points.Clear();
        if (CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            width = 2;
        }
        int dw = Screen.width / 16;
        int dh = Screen.height * width / 16;

        for (int i = 0; i < 17; i++)
        {
            for (int j = 0; j < 17; j++)
            {
                Vector2 vec2 = new Vector2(dw * i, dh * j);
                points.Add(vec2);
            }
        }
    }

    void OnEnable()
    {
        myCamera = GetComponent<Camera>();
        FindAllRooms();
        ShowHideRooms();
        EventDispatcher.AddListener<string>(MyEventType.SelectPlan, SelectPlan);
    }

    void SelectPlan(string planId)
    {
        FindAllRooms();
        ShowHideRooms();
    }

    /// <summary>
    /// Shows every stored room again, skipping destroyed ones, and stops listening for plan
    /// changes.
    /// </summary>
    void OnDisable()
    {
        foreach (var item in roomsDic.Values)
        {
            if (item == null)
                continue;
            item.gameObject.SetActive(true);

        }
        EventDispatcher.RemoveListener<string>(MyEventType.SelectPlan, SelectPlan);
    }

    /// <summary>
    /// At most one refresh per frame; a position change is handled before a rotation change.
    /// </summary>
    void Update()
    {
        if (lastPosition != myCamera.transform.position)
        {
            lastPosition = myCamera.transform.position;
            ShowHideRooms();
            return;
        }
        if (lastAngle != myCamera.transform.eulerAngles)
        {
            lastAngle = myCamera.transform.eulerAngles;
            ShowHideRooms();
            return;
        }
    }


    void ShowHideRooms()
    {
        if (CameraControl.Instance.CurrentView == CameraView.RoamingView || CameraControl.Instance.CurrentView == CameraView.VRView)
        {
            wallList.Clear();
            foreach (var vec in points)
            {
                RaycastHit hit;
                Ray ray = myCamera.ScreenPointToRay(vec);
                if (Physics.Raycast(ray, out hit, 1000f, (1 << LayerMask.NameToLayer("QM"))))
                {
                    if (!wallList.Contains(hit.transform.parent.name) && hit.transform.name.Equals("bk"))
                    {
                        wallList.Add(hit.transform.parent.name);
                    }
                }
            }

            List<Lanvafen.MelvoVio.Models.Room> rooms = HousePlanHelper.FindWallRoomIn(wallList);

            // The room with the fixed name and any room having a wall of Type 2 are never hidden
            // or shown here. Room objects are matched by transform name against Room.Id.
            foreach (var item in HousePlanHelper.Plan.Rooms)
            {
                if (item.Name == "室外空间")
                {
                    continue;
                }
                if (item.Walls.Exists(m => m.Type == 2))
                {
                    continue;
                }
                if (rooms.Contains(item) && roomsDic.ContainsKey(item.Id))
                {
                    roomsDic[item.Id].gameObject.SetActive(true);
                }
                else
                {
                    if (roomsDic.ContainsKey(item.Id))
                    {
                        if (roomsDic[item.Id] == null)
                            return;
                        roomsDic[item.Id].gameObject.SetActive(false);

                    }
                }
            }
        }
    }

    /// <summary>
    /// If the container is missing, the previous dictionary is kept. Two children with the same
    /// name would make Add throw.
    /// </summary>
    void FindAllRooms()
    {
        GameObject go = GameObject.Find(string.Format("Homes/{0}/Rooms", HousePlanHelper.Plan.Id));
        if (!go)
            return;
        roomsDic.Clear();
        foreach (var item in go.transform)
        {
            roomsDic.Add((item as Transform).name, item as Transform);
        }
    }
}
