/*
 * Keeps a per-plan registry of light wrappers, keyed plan id, then room id, then list, with the
 * reserved key "Sun" holding the plan's sun. InitPlanLight has to run first for a plan: it creates
 * the sun, registers the plan and makes it current. Later room lights are added to and removed
 * from the plan named by curplan. The sun orientation, height, colour and intensity setters act on
 * cursun, and SwichPlanLighs changes both fields. The static SetAmbient overloads write
 * RenderSettings.ambientLight directly, and one of them tweens toward a time-of-day target.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class LightManager: ISingleton<LightManager>
{
    /// <summary>
    /// Current sun and plan id. Members that index PlanLights[curplan] or use cursun need
    /// InitPlanLight or SwichPlanLighs to have set these first.
    /// </summary>
    private LightN cursun;
    private string curplan;

    /// <summary>
    /// Outer key is the plan id. Inner keys are room ids plus "Sun", whose list InitPlanLight
    /// creates with the single sun wrapper.
    /// </summary>
    public Dictionary<string,Dictionary<string,List<LightN>>> PlanLights = new Dictionary<string, Dictionary<string, List<LightN>>>();

    public LightManager()
    {

    }

    /// <summary>
    /// The plan must already be registered, or the indexer throws KeyNotFoundException. Room lights
    /// are updated one frame later through the coroutine.
    /// </summary>
    public void SwichPlanLighs(string planid,bool enable)
    {
        curplan = planid;
        cursun  = PlanLights[planid]["Sun"][0];
        EnableSun(enable);
        EnablePlanLight(enable);
        
    }
    public void EnableSun(bool enable)
    {
        cursun.EnableLight(enable);

    }
    public void EnableShadow(bool enable)
    {
        // Skips the "Sun" entry, so only room lights change shadows. Null entries are skipped too.
        foreach (var item in PlanLights[ curplan])
        {
            if (item.Key == "Sun")
                continue;
            foreach (var light in item.Value)
            {
                if (light!=null)
                    light.EnableShadow(enable);
            }
        }
    }
    public void EnablePlanLight(bool enable)
    {
        Common.Coroutine(EnablePlanLights(enable));
    }
    System.Collections.IEnumerator EnablePlanLights(bool enable)
    {
        // Waits one frame before touching lights. It then exits if the current plan was removed in
        // the meantime.
        yield return null;

        if (!PlanLights.ContainsKey(curplan))
            yield break;
        foreach (var item in PlanLights[curplan])
        {
            if (item.Key == "Sun")
            {
                continue;
            }
            foreach (var light in item.Value)
            {
                if (light!=null)
                {
                    light.EnableLight(!enable);
                    light.EnableShadow();
                }
                    
            }
        }
    }
    /// <summary>
    /// A new room id gets a fresh list, and a known one appends in call order. Adding the same
    /// light twice stores it twice.
    /// </summary>
    public void AddRoomLightitem(string roomid,LightN lightitem)
    {

        if (PlanLights[curplan].ContainsKey(roomid))
            PlanLights[curplan][roomid].Add(lightitem);
        else
        {
            PlanLights[curplan].Add(roomid, new List<LightN>() { lightitem });
        }
    }


     internal void SetSunOrientation(Vector3 pos)
    {
        // Yaw is 270 minus the angle from Vector3.right to pos. For example, an angle of 90 gives
        // a yaw of 180. The result is stored in cursun.angle so later pitch changes keep it.
        float angle = Vector3.right.Angle(pos);
        cursun.angle.y = 270 - angle;
        cursun.SetLightDir(cursun.angle);
    }

     internal void SetSunHight(float angle)
    {
        // Only pitch (x) changes, and the yaw from the last orientation call is kept.
        cursun.angle.x =angle;
        cursun.SetLightDir(cursun.angle);
    }

    internal void SetSunColor(Color color)
    {
        cursun.SetLightParam("color",color);
    }
    internal void SetSunColor(ViewState type)
    {
        float intensityvalue = 1F;
        cursun.SetLightParam("intensity", intensityvalue);
    }

    internal void SetSunLightness(ViewState type,float _intensity)
    {
        float intensityvalue = 1F;
        // The intensity is passed straight through. Main passes 0 here to darken the sun in
        // close-up views.
        intensityvalue =_intensity;
        cursun.SetLightParam("intensity", intensityvalue);
    }

    internal void SwitchSun(bool enable,ViewState viewstate)
    {
        EnableSun(enable);

    }

    /// <summary>
    /// Wraps mlight as the new sun and sets shadow biases on the first Light found in its children.
    /// It orients the sun from DataManager.Sunlight.Position and makes the plan current.
    /// Dictionary.Add throws if planid is already registered, so a plan has to be removed before it
    /// is initialised again.
    /// </summary>
    internal void InitPlanLight(string planid, GameObject mlight)
    {
        Dictionary<string, List<LightN>> dic = new Dictionary<string, List<LightN>>();
        cursun = new LightN();
        cursun.InitLight(mlight);
        if (cursun.mlight.GetComponentInChildren<Light>())
        {
            cursun.mlight.GetComponentInChildren<Light>().shadowBias = 0.02f;
            cursun.mlight.GetComponentInChildren<Light>().shadowNormalBias = 0;
        }
        SetSunOrientation(DataManager.Sunlight.Position);
        
        dic.Add("Sun", new List<LightN>() { cursun } );
        PlanLights.Add(planid, dic);
        curplan = planid;
    }

    internal void RemovePlanLight(string planid)
    {
        PlanLights.Remove(planid);
    }

    internal void ClearRoomLight(string roomid)
    {
        PlanLights[curplan].Remove(roomid);
    }

    internal void RemoveAlight(string roomid, string itemid)
    {
       if( PlanLights[curplan].ContainsKey(roomid))
            PlanLights[curplan][roomid].Remove(PlanLights[curplan][roomid].Find(item=>item.lightid==itemid));
    }

    internal LightN FindALight(string planid, string id)
    {
        // Searches every room, including "Sun", and returns the first match or null. An unknown
        // planid throws.
        foreach (var room in PlanLights[planid])
        {
            foreach (var light in room.Value)
            {
                if (light.lightid == id)
                    return light;
            }
        }
        return null;
    }

    internal void LightSaveAs(string oldid, string newid)
    {
        // Re-keys the same inner dictionary without copying it. Add runs before Remove, so if
        // newid already exists the old entry stays.
        PlanLights.Add(newid, PlanLights[oldid]);
        PlanLights.Remove(oldid);
        curplan = newid;
    }

    public static void SetAmbient(float brightness)
    {

        RenderSettings.ambientLight = Color.white * (brightness);
    }

    internal static void SetAmbient(float brightness,float plantime)
    {
        float time = 0.5f;
        {
            // Only the red channel is read, which matches the grey ambient written by
            // SetAmbient(float).
            float curbrightness = RenderSettings.ambientLight.r;
            // Each timer callback sets current + temp * t over 0.5 seconds. Example: current 0.2
            // with plantime 9 gives temp 0.4, and t = 0.5 sets 0.4.
            float temp = plantime <= 12 ? 0.6f-curbrightness : 0.2f- curbrightness;

            Common.InvokeTimer(time,(t)=> {
                var cur = temp * t;
                SetAmbient(curbrightness + cur);
            });
        }
    }
    internal static void SetAmbient(Color color)
    {
        RenderSettings.ambientLight = color;
    }

    internal void SwitchFilllights(bool enable)
    {
        // The path is "Homes/<plan>/Lights/FilllightSFX", and nothing happens if no such object
        // exists.
        if(GameObject.Find("Homes/" + curplan + "/Lights/FilllightSFX"))
         GameObject.Find("Homes/" + curplan + "/Lights/FilllightSFX").SetActive(enable);
    }

    internal void SwitchMainLight(float value)
    {
        foreach (var Rooms in PlanLights[curplan])
        {
            if (Rooms.Key == "Sun")
                continue;
            foreach (var item in Rooms.Value)
            {
                // Turns on every primary room light of the current plan and skips the sun.
                if (item!=null&& item.isprimary)
                {
                    item.EnableLight(true);
                }
            }
        }
    }

    internal void SelectLight(string planid, string id)
    {
        // The id must exist, since data is dereferenced without a check. The light's transform
        // parent is what gets picked.
        var data= FindALight(planid,id);
      
        InputManager.Instance.PickObject(data.mlight.transform.parent.gameObject);
        
    }
}
