/*
 * Builds and shows a house from a JSON plan file when the scene starts. The coroutine sets the
 * storage key, initialises the API client, and waits until the category config is loaded. It then
 * maps the file to a HousePlan, creates the plan and its 2D data, and prepares walls, doorways and
 * rooms for 3D. Finally it places the camera in bird view and, after a short wait, fires
 * Load3DData.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// a demo to show how to create a house
/// </summary>
public class SimpleEnter : MonoBehaviour
{
    public IEnumerator Start()
    {
        StorageHelper.Key = "zz";
        Lanvafen.MelvoVio.APIHelper.Init(ConfigHelper.Address, StorageHelper.Key, ConfigHelper.DeviceId);
        // Polls once per frame; if Category never becomes non-null the coroutine never continues.
        while(ConfigHelper.Category == null)
        {
            yield return null;
        }
        //From a txt file, it should be an actual path in your project.
        string path = Application.dataPath + "/Sandbox/ExamplePlan.txt";
        string planString = System.IO.File.ReadAllText(path);

        Lanvafen.MelvoVio.Models.HousePlan plan = LitJson.JsonMapper.ToObject<Lanvafen.MelvoVio.Models.HousePlan>(planString);
        Lanvafen.MelvoVio.Models.HousePlanInfo info = new Lanvafen.MelvoVio.Models.HousePlanInfo();

        HousePlanHelper.Create(info, plan);

        Singleton<DataController>.Instance.CheckInit(info.Id);
        EventDispatcher.TriggerEvent<string>(MyEventType.CreatePlan, info.Id);

        HousePlanHelper.Load2DData();
        
        Singleton<DataController>.Instance.SelectView(false);
        
        foreach (var item in Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.CurColor = GlobalValue.normal3DWallColor;
        }
        
        // Walks backwards so that deleting a doorway from the list would not shift entries still
        // to be visited; doorways with no wall id are deleted, and the rest get 3D objects.
        for (int i = HousePlanHelper.Plan.Doorways.Count - 1; i >= 0; i--)
        {
            var d = HousePlanHelper.Plan.Doorways[i];
            if(string.IsNullOrEmpty(d.WallId))
            {
                Singleton<DoorwayManager>.Instance.DeleteDoorway(d);
            }
            else
            {
                Singleton<DoorwayManager>.Instance.Instantiate3DDoorway(d);
            }
        }
        
        foreach (var item in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id])
        {
            item.Value.HideSideFace();
            item.Value.ChangeFloorShader(true);
        }

        Vector3 layoutCenter = Vector3.zero;
        Vector3 layoutSize = Vector3.zero;
        Vector3 wanderCenter = Vector3.zero;
        Vector3 roomCenter = Vector3.zero;

        // The four vectors start at zero and are filled by Calcule through ref before the camera
        // uses them.
        MiniModel.Calcule(ref layoutCenter, ref wanderCenter, ref roomCenter, ref layoutSize);
        CameraControl.Instance.CorrectCamera(layoutCenter, wanderCenter, roomCenter, layoutSize);
        CameraControl.Instance.SwitchCameraView(CameraView.BirdView);

        EventDispatcher.TriggerEvent<string>(MyEventType.SelectPlan, info.Id);

        yield return new WaitForSeconds(0.6f);
        EventDispatcher.TriggerEvent(MyEventType.Load3DData);
    }
}
