/*
 * Links a lamp model's Light and AreaLight components with Lighting records kept in
 * HousePlanHelper.Plan.Lights and DataManager. The (decoitem, write) constructor binds the model
 * and calls SetLightParam. That either captures every component into new records or applies the
 * stored records to the components, matching them by node path and the model's name.
 * LightsBehavious applies one record to its Light. EnableLight switches the components, the
 * records' Power flags and the emission materials together, then raises ModifyLighting. The
 * lighting field holds the record last built or applied; LightMaterial reads its colour, and
 * IsPrimary and DeleteLight depend on it being set.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
using Lanvafen.MelvoVio.Models;

public class LightItem : LightN
{
    /// <summary>
    /// Records are written with lightid but looked up by this object's name when read back.
    /// </summary>
    public GameObject lightob;
    public Transform mlightpoint;
    /// <summary>
    /// Filled by ComToLightings in hierarchy order; LightingToComs applies entry i to the i-th
    /// Light under mlight.
    /// </summary>
    public List<Lighting> lightings = new List<Lighting>();
    public Lighting lighting;
    /// <summary>
    /// 主灯光标志
    /// </summary>
    public bool isprimary = false;
    public bool lightenable = false;

    /// <summary>
    /// These defaults are used only by LightParam's last branch, which turns every Light under
    /// mlight into a shadowless point light.
    /// </summary>
    public Color lightcolor = Color.white;
    public float range = 5;
    public float intensity = 0.5f;

    /// <summary>
    /// A scratch reference that the loops reassign to each Light in turn.
    /// </summary>
    private Light mlightcom;
    /// <summary>
    /// Holds the cookie of the last component captured; LightingToCom(s) put it on every light they
    /// change.
    /// </summary>
    Texture cookies;

    public LightItem() : base()
    {

    }
    /// <summary>
    /// lightob and mlight are the same object here, so base LightN methods and this class act on
    /// the same lights.
    /// </summary>
    public LightItem(DecorateItem decoitem, bool write)
    {
        lightob = decoitem.itemgameobj;
        mlight = decoitem.itemgameobj;
        lightid = decoitem.itemid;
        lightenable = true;
        SetLightParam(write);
    }
    #region 灯光载入
    /// <summary>
    /// 无点位写入挂点灯
    /// </summary>
    /// <param name="write"></param>
    private void CreateLight(bool write)
    {
        // With no child points, a single "light1" is created at mlight's origin, using
        // mlightpoint's rotation. Otherwise one light is created per child ("light1", "light2", …)
        // at that child's local pose. Each source Light is disabled so that only the created
        // lights shine.
        if (mlightpoint.childCount == 0)
        {
            CreateLight("1", Vector3.zero, mlightpoint.localEulerAngles);
            if (mlightpoint.GetComponent<Light>())
                mlightpoint.GetComponent<Light>().enabled = false;
        }
        else//写入点位上的灯
        {
            for (int i = 0; i < mlightpoint.childCount; i++)
            {
                Transform child = mlightpoint.GetChild(i);
                CreateLight((i + 1).ToString(), child.localPosition, child.localEulerAngles);
                if (child.GetComponent<Light>())
                    child.GetComponent<Light>().enabled = false;
            }
        }
    }

    /// <summary>
    /// 创建灯光对象
    /// </summary>
    /// <param name="name">灯光名称</param>
    /// <param name="pos">灯光的位置</param>
    /// <param name="ori">灯光的方向</param>
    private void CreateLight(string name, Vector3 pos, Vector3 ori)
    {
        // A light with this name already existing means it was created earlier, so repeated calls
        // don't add duplicates.
        if (mlight.transform.Find("light" + name))
            return;
        GameObject tem = new GameObject("light" + name);
        tem.transform.parent = mlight.transform; ;
        tem.transform.localPosition = pos;
        tem.transform.localEulerAngles = ori;
        tem.EXCreateComponent<Light>().enabled = true;
    }

    /// <summary>
    /// 设置灯光参数
    /// </summary>
    private void SetLightParam(bool write)
    {
        // Both arrays are in hierarchy order. The read path below relies on that order when node
        // paths don't match.
        Light[] lights = lightob.GetComponentsInChildren<Light>();
        AreaLight[] areaLights = lightob.GetComponentsInChildren<AreaLight>();
        if (write)
        {
            List<Lighting> list = new List<Lighting>();
            foreach (Light light in lights)
            {
                string cookie = string.Empty;
                // A cookie is recorded by texture name, and only for spot lights. On reading it is
                // loaded from Resources under "EditModel/LightTextures/Prbs/".
                if (light.cookie != null&& light.type == LightType.Spot)
                {
                    cookie = string.Format("{0}", light.cookie.name);
                }
                // Type codes: 1 for spot, 0 for every other Light type, and 2 for area lights (see
                // below).
                Lighting lighting = new Lighting()
                {
                    Id = lightid,
                    Angle = light.spotAngle,
                    Color = light.color,
                    Intensity = light.intensity,
                    Range = light.range,
                    Shadow = (int)light.shadows,
                    Type = light.type == LightType.Spot ? 1 : 0,
                    Name = string.Empty,
                    Power = true,
                    Node = UtilityTool.GetNodePath(lightob.gameObject, light.gameObject),
                    Cookie = cookie
                };
                list.Add(lighting);
            }
            foreach (AreaLight areaLight in areaLights)
            {
                Lighting lighting = new Lighting();
                lighting.Id = lightid;
                lighting.Angle = areaLight.m_Angle;
                lighting.Color = areaLight.m_Color;
                lighting.Intensity = areaLight.m_Intensity;
                // Area lights are stored with Range and Shadow 0 and Type 2, so the read fallbacks
                // that filter on Type != 2 never touch them.
                lighting.Range = 0;
                lighting.Shadow = 0;
                lighting.Type = 2;
                lighting.Name = string.Empty;
                lighting.Power = true;
                lighting.Node = UtilityTool.GetNodePath(lightob.gameObject, areaLight.gameObject);
                lighting.Cookie = string.Empty;
                list.Add(lighting);
            }
            HousePlanHelper.WriteLightings(list);
        }
        else
        {
            foreach (Light light in lights)
            {
                // A record matches only when both its node path and its Id (the model's name)
                // match.
                var lightdata = HousePlanHelper.Plan.Lights.Find(x => x.Node == UtilityTool.GetNodePath(lightob.gameObject, light.gameObject) && x.Id == lightob.name);
                if (lightdata != null)
                {
                    light.range = lightdata.Range;
                    light.intensity = lightdata.Intensity;
                    light.color = (Color)lightdata.Color;
                    light.spotAngle = lightdata.Angle;
                    light.enabled = lightdata.Power;
                    light.shadows = (LightShadows)lightdata.Shadow;

                    if (!string.IsNullOrEmpty(lightdata.Cookie))
                    {
                        light.cookie = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + lightdata.Cookie);
                    }
                }
                else
                {
                    // At the first light without an exact record, the non-area records for this
                    // model are re-pointed to the lights in order. If there is a single record but
                    // several lights, it is cloned for each extra light. Example: 3 lights and 1
                    // record give record→lights[0] and clones→lights[1], lights[2].
                    List<Lighting> list_lt = HousePlanHelper.Plan.Lights.FindAll(x => x.Id == lightob.name && x.Type != 2);
                    for (int i = 0; i < list_lt.Count; i++)
                    {
                        list_lt[i].Node = UtilityTool.GetNodePath(lightob.gameObject, lights[i].gameObject);
                    }
                    if (lights.Length > 1 && list_lt.Count == 1)
                    {
                        for (int i = 1; i < lights.Length; i++)
                        {
                            var lt = new Lighting();
                            lt.Id = list_lt[0].Id;
                            lt.Name = list_lt[0].Name;
                            lt.Type= list_lt[0].Type;
                            lt.Angle = list_lt[0].Angle;
                            lt.Range = list_lt[0].Range;
                            lt.Color = list_lt[0].Color;
                            lt.Intensity= list_lt[0].Intensity;
                            lt.Shadow= list_lt[0].Shadow;
                            lt.Node = UtilityTool.GetNodePath(lightob.gameObject, lights[i].gameObject);
                            lt.Cookie = list_lt[0].Cookie;
                            lt.Power = true;
                            HousePlanHelper.Plan.Lights.Add(lt);
                        }
                    }
                    // Re-querying picks up the clones just added. The clones always have Power
                    // true, while the original keeps its stored value.
                    var list = HousePlanHelper.Plan.Lights.FindAll(x => x.Id == lightob.name && x.Type != 2);
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The records are applied by index, and in this path cookies are not
                        // reloaded.
                        lights[i].range = list[i].Range;
                        lights[i].intensity = list[i].Intensity;
                        lights[i].color = (Color)list[i].Color;
                        lights[i].spotAngle = list[i].Angle;
                        lights[i].enabled = list[i].Power;
                        lights[i].shadows = (LightShadows)list[i].Shadow;
                    }
                    // All lights were handled by index above, so the remaining lights are not
                    // checked again.
                    break;
                }
            }
            // An area light changes only when a record matches it exactly. It is then enabled
            // whatever the record's Power says.
            foreach (AreaLight areaLight in areaLights)
            {
                var lightdata = HousePlanHelper.Plan.Lights.Find(x => x.Node == UtilityTool.GetNodePath(lightob.gameObject, areaLight.gameObject) && x.Id == lightob.name);
                if (lightdata != null)
                {
                    areaLight.m_Intensity = lightdata.Intensity;
                    areaLight.m_Color = (Color)lightdata.Color;
                    areaLight.m_Angle = lightdata.Angle;
                    areaLight.enabled = true;
                }
            }
        }
    }
    #endregion
    #region 常规自定义灯光
    /// <summary>
    /// 灯参数
    /// </summary>
    private void LightParam()
    {
        // There are three cases. A Light on mlightpoint itself becomes the single record, which is
        // applied to every light under mlight. Lights under mlightpoint's children become one
        // record each, applied by index and written to the plan. With neither, the default fields
        // are used.
        if (mlightpoint.GetComponent<Light>())
        {
            mlightpoint.GetComponent<Light>().enabled = false; //禁是挂点位置的灯
            ComToLighting(mlightpoint.GetComponent<Light>());
            LightingToCom(lighting);
        }
        else if (mlightpoint.GetComponentsInChildren<Light>().Length > 0)
        {
            foreach (Light li in mlightpoint.GetComponentsInChildren<Light>())
            {
                li.enabled = false;
                ComToLightings(li);
            }
            this.LightingToComs();
            HousePlanHelper.WriteLightings(lightings);
        }
        else
        {
            foreach (Light li in mlight.GetComponentsInChildren<Light>())
            {
                mlightcom = li;
                mlightcom.enabled = lightenable; //开关灯
                mlightcom.color = lightcolor;
                mlightcom.type = LightType.Point;
                mlightcom.range = range;
                mlightcom.intensity = intensity;
                mlightcom.shadows = UnityEngine.LightShadows.None;
            }
        }  
    }
    #region Com/Lighting转换

    private void ComToLightings(Light com)
    {
        // ComToLighting replaces lighting with a new instance, so each entry added here is a
        // separate object.
        this.ComToLighting(com);
        lightings.Add(lighting);
    }

    private void ComToLighting(Light com)
    {
        lighting = new Lighting();
        lighting.Type = com.type == LightType.Spot ? 1 : 0;
        lighting.Angle = com.spotAngle;
        lighting.Color = com.color;
        lighting.Intensity = com.intensity;
        // Power is taken from lightenable, because LightParam has just disabled the source
        // component.
        lighting.Power = lightenable;
        lighting.Range = com.range;
        lighting.Id = lightid;
        // Primary is always false on capture; IsPrimary sets this class's flag, not the record's.
        lighting.Primary = false;
        lighting.Node = UtilityTool.GetNodePath(lightob, com.gameObject);
        cookies = com.cookie;
    }

    private void LightingToComs()
    {
        // Needs at least as many entries in lightings as there are Lights under mlight.
        for (int i = 0; i < mlight.GetComponentsInChildren<Light>().Length; i++)
        {
            mlightcom = mlight.GetComponentsInChildren<Light>()[i];
            lighting = lightings[i];
            Debug.Log(lighting.Type);
            if (lighting.Type == 0)
            {
                mlightcom.type = LightType.Point;
            }
            else
            {
                mlightcom.type = LightType.Spot;
            }
            mlightcom.spotAngle = lighting.Angle;
            mlightcom.color = (Color)lighting.Color;
            mlightcom.intensity = lighting.Intensity;
            mlightcom.enabled = lighting.Power;
            mlightcom.range = lighting.Range;
            mlightcom.cookie = cookies;
            mlightcom.cullingMask = -268435457;   //排除灯光本身影响        
        }
    }

    private void LightingToCom(Lighting lighting)
    {
        // A null record leaves every light unchanged.
        if (lighting != null)
        {
            foreach (Light li in mlight.GetComponentsInChildren<Light>())
            {
                mlightcom = li;
                if (lighting.Type == 0)
                {
                    mlightcom.type = LightType.Point;
                }
                else
                {
                    mlightcom.type = LightType.Spot;
                }
                mlightcom.spotAngle = lighting.Angle;
                mlightcom.color = (Color)lighting.Color;
                mlightcom.intensity = lighting.Intensity;
                mlightcom.enabled = lighting.Power;
                mlightcom.range = lighting.Range;
                mlightcom.cookie = cookies;
                mlightcom.cullingMask = -268435457;   //排除灯光本身影响
            }
        }

    }
    #endregion
    #region 灯光数据
    /// <summary>
    /// 新数据点位数据到脚本
    /// </summary>
    private void DataToLight()
    {
        lighting = DataManager.GetLightData(lightid);
        // When no record is stored, a white record with this id is created, so later code has a
        // non-null lighting. DataToLights does the same.
        if (lighting == null)
        {
            lighting = new Lighting { Id = lightid, Color = Color.white };
            Debug.Log(lightid + ",,,灯光数据不存在! ");
        }
        // The cookie comes from the first Light found under mlightpoint.
        cookies = mlightpoint.GetComponentInChildren<Light>().cookie;
    }
    private void DataToLights()
    {
        lighting = DataManager.GetLightData(lightid);
        if (lighting == null)
        {
            lighting = new Lighting { Id = lightid, Color = Color.white };
            Debug.Log(lightid + ",,,灯光数据不存在! ");
        }
        cookies = mlightpoint.GetComponentInChildren<Light>().cookie;
    }

    /// <summary>
    /// 脚本数据保存到文件
    /// </summary>
    private void LightToData()
    {
        DataManager.WriteALightItem(lighting);
    }
    private void LightToDatas()
    {
        foreach (var lt in lightings)
        {
            DataManager.WriteALightItem(lt);
        }
    }
    #endregion
    #endregion
    /// <summary>
    /// 标记主灯光
    /// </summary>
    public void IsPrimary()
    {
        // Sets this class's isprimary field, which hides LightN's isprimary property, so a caller
        // holding a LightN reference reads the property instead. It only ever sets the field to
        // true. Here layer 14 is tested on mlight's parent, and spot records are excluded.
        if (mlight == null || lighting == null)
            return;
        if (mlight.transform.parent.gameObject.layer == 14 && lighting.Type != 1)
        {
            isprimary = true;
        }
    }

    public void DeleteLight()
    {
        if (lighting != null)
        {
            DataManager.DeleteALightItem(lighting);
            // The event carries the light id and code 2; EnableLight raises the same event with
            // code 3.
            EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lightid, 2);
        }
    }

    public void LightsBehavious(object result)
    {
        // result must be a Lighting, or the cast throws. The node path is resolved under the first
        // child when that child is named "New Game Object", and under the model otherwise.
        Lighting lightbehaviou = (Lighting)result;
        Light lightcom;
        if (lightob.transform.GetChild(0).gameObject.name == "New Game Object")
        {
            lightcom = lightob.transform.GetChild(0).transform.Find(lightbehaviou.Node)?.GetComponent<Light>();
        }
        else
        {
            lightcom = lightob.transform.Find(lightbehaviou.Node)?.GetComponent<Light>();
        }


        if (lightcom == null)
        {
            // The fallback finds the record's position among this model's plan records by
            // reference and uses the Light at the same index. Example: the second record maps to
            // lights[1].
            Light[] lights = lightob.transform.GetComponentsInChildren<Light>();
            var list = HousePlanHelper.Plan.Lights.FindAll(x => x.Id == lightob.name);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == lightbehaviou)
                {
                    lightcom = lights[i];
                }
            }
        }
        // Type 0 gives a point light; any other code, including 2, gives a spot light.
        if (lightbehaviou.Type == 0)
        {
            lightcom.type = LightType.Point;
        }
        else
        {
            lightcom.type = LightType.Spot;
        }

        // With no cookie named, the light keeps its current cookie.
        if (!string.IsNullOrEmpty(lightbehaviou.Cookie))
        {
            lightcom.cookie = Resources.Load<Texture2D>("EditModel/LightTextures/Prbs/" + lightbehaviou.Cookie);
        }

        lightcom.spotAngle = lightbehaviou.Angle;
        lightcom.color = (Color)lightbehaviou.Color;
        lightcom.intensity = lightbehaviou.Intensity;
        lightcom.enabled = lightbehaviou.Power;
        lightcom.range = lightbehaviou.Range;
        lightcom.shadows = (LightShadows)lightbehaviou.Shadow;
        // The applied record becomes the current one, so LightMaterial uses its colour.
        lighting = lightbehaviou;
        LightMaterial(lightcom.enabled);
    }

    public void LightingCopy(Lighting orilighting)
    {
        if (lighting == null)
        {
            lighting = new Lighting();
        }
        // The copy takes the source's settings but this light's id, so it is stored as a record of
        // this light.
        lighting = orilighting.Clone();
        lighting.Color = orilighting.Color;
        lighting.Id = lightid;
    }

    public void CopyLightToCom(Lighting orilighting)
    {
    }

    /// <summary>
    /// Toggles from the lightenable flag, unlike LightN.SwitchLight, which flips each component on
    /// its own.
    /// </summary>
    public void SwitchLight()
    {
        this.EnableLight(!lightenable);
    }

    /// <summary>
    /// This hides LightN.EnableLight (it is not an override), so calls through a LightN reference
    /// skip the record and material updates.
    /// </summary>
    public void EnableLight(bool enable)
    {
        base.EnableLight(enable);
        this.lightenable = enable;
        LightMaterial(enable);
        if (lighting != null)
        {
            lighting.Power = enable;
        }
        // Every plan record whose Id is this model's name gets the new Power value, not just the
        // current one.
        var lightings1 = HousePlanHelper.Plan.Lights.FindAll(x => x.Id == lightob.name);
        foreach (var l in lightings1)
        {
            l.Power = enable;
        }
        foreach (var light in lightob.GetComponentsInChildren<Light>())
        {
            light.enabled = enable;
        }
        EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lightid, 3);
    }

    private void LightMaterial(bool enable)
    {
        // The emission keyword follows enable. Colour comes from the current record, otherwise
        // from the first plan record for this model, and is left unchanged if neither exists.
        List<Material> mats = LightingMatTool.GetLightingMatIndex(lightob);
        foreach (Material mat in mats)
        {
            if (enable)
            {
                mat.EnableKeyword("_EMISSION");
            }
            else
            {
                mat.DisableKeyword("_EMISSION");
            }
            if (lighting != null)
            {
                mat.SetColor("_EmissionColor", (Color)lighting.Color);
            }
            else
            {
                var lighting_ = HousePlanHelper.Plan.Lights.Find(x => x.Id == lightob.name);
                if (lighting_ != null)
                {
                    mat.SetColor("_EmissionColor", (Color)lighting_.Color);
                }
            }
        }
    }
}
