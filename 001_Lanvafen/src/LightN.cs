/*
 * Wraps a lamp GameObject (mlight) and applies operations to every Light under it: switching,
 * toggling, shadows, direction and parameters. InitLight sets mlight and must run before the other
 * methods do anything. A mlight on layer 14 counts as a main light source: only such lights get
 * shadows, and only on one chosen Light.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;

public class LightN
{
    public GameObject mlight;
    public string lightid;
    public int lighttype;
    public Vector3 angle;
    public Vector3 position;
    /// <summary>
    /// True for a main light source: its halo sits on layer 14, the test EnableShadow makes.
    /// </summary>
    public bool isprimary { get { return mlight != null && mlight.layer == 14; } }

    public LightN()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitLight(GameObject lightob)
    {
        mlight = lightob;
        // angle starts as the model's local rotation and is updated by SetLightDir.
        angle = mlight.transform.localEulerAngles;
    }

    #region 操作灯光
    /// <summary>
    /// 操作所有灯
    /// </summary>
    public void EnableLight(bool enable)
    {
        if (mlight)
            foreach (Light light in mlight.GetComponentsInChildren<Light>())
            {
                if (light)
                    light.enabled = enable;
            }
    }

    /// <summary>
    /// 开关灯
    /// </summary>
    public void SwitchLight()
    {
        if (mlight)
            foreach (Light light in mlight.GetComponentsInChildren<Light>())
            {
                if (light)
                    light.enabled = !light.enabled;
            }
    }

    /// <summary>
    /// 灯模型开关
    /// </summary>
    /// <param name="enable"></param>
    public void ActiveLight(bool enable)
    {
        // This switches the child objects themselves on or off, not their Light components.
        if (mlight)
            foreach (Transform t in mlight.transform)
            {
                t.gameObject.SetActive(enable);
            }
    }

    /// <summary>
    /// 开关阴影
    /// </summary>
    public void EnableShadow()
    {
        //灯光光晕为主光源时，执行此操作
        if (mlight != null && mlight.layer == 14)
        {
            this.EnableShadow(true);
            return;
        }
        //其他光晕时，全部不开启
        foreach (Light light in mlight.GetComponentsInChildren<Light>())
        {
            if (light)
                light.shadows = LightShadows.None;
        }
    }

    /// <summary>
    /// 开关阴影
    /// </summary>
    public void EnableShadow(bool enable)
    {
        //灯光光晕为主光源时，执行此操作
        if (mlight != null && mlight.layer == 14)
        {
            // Only the middle Light gets soft shadows, and only when it is enabled. Examples: 5
            // lights give index 2, and 4 lights give index 4/2 = 2. The other lights keep their
            // current shadows.
            if (enable)
            {
                Light[] lights = mlight.GetComponentsInChildren<Light>();
                for (int i = 0; i < lights.Length; i++)
                {
                    if (lights[i].enabled && i == lights.Length / 2)
                    {
                        lights[i].shadows = LightShadows.Soft;
                    }
                }
            }
            else
            {
                foreach (Light light in mlight.GetComponentsInChildren<Light>())
                {
                    if (light)
                        light.shadows = LightShadows.None;
                }
            }
        }
    }

    /// <summary>
    /// 设置灯方向
    /// </summary>
    /// <param name="dir"></param>
    internal void SetLightDir(Vector3 dir)
    {
        if (mlight)
            foreach (Transform child in mlight.transform)
            {
                // Every direct child gets the same local rotation. angle is stored even when
                // mlight is null.
                child.localEulerAngles = dir;
            }
        angle = dir;
    }

    /// <summary>
    /// 设置灯参数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="param"></param>
    internal void SetLightParam(string type, object param)
    {
        // "intensity" needs a boxed float and "color" a Color; unboxing any other value type
        // throws. Any other type string does nothing.
        switch (type)
        {
            case "intensity":
                foreach (Light light in mlight.GetComponentsInChildren<Light>())
                {
                    light.intensity = (float)param;
                }
                break;
            case "color":
                foreach (Light light in mlight.GetComponentsInChildren<Light>())
                {
                    light.color = (Color)param;
                }
                break;
            default:
                break;
        }
    }
    #endregion
}
