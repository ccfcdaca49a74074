using System.Reflection;
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Parameters of the selected ceiling profile (吊顶长度界面), opened by PolyLofting with the
/// selected poly: each size of the profile that its LowPolyController sets by an action of the
/// same name is shown in the current unit, and a typed value is applied through that action
/// (clamped to its range), which rebuilds the loft.
/// </summary>
public class CeilingProfileParamController : UIController
{
    /// <summary>
    /// The ceiling poly whose parameters are shown.
    /// </summary>
    public LowPoly poly;

    public CeilingProfileParamController() : base(UIType.CeilingProfileParamView, UILayer.Back, UIDepth.Forward) { }

    /// <summary>
    /// args[0] is the selected LowPoly.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            poly = args[0] as LowPoly;
        }
    }

    public override void Refresh()
    {
        var paramView = view as CeilingProfileParamView;
        foreach (Transform row in paramView.content)
        {
            Object.Destroy(row.gameObject);
        }
        LowPolyController target;
        if (poly == null || !Singleton<BuiderModelManager>.Instance.currentModel.polys.TryGetValue(poly.Id, out target))
        {
            return;
        }
        foreach (PropertyInfo prop in poly.GetType().GetProperties())
        {
            MethodInfo apply = typeof(LowPolyController).GetMethod(prop.Name, new[] { typeof(float) });
            UIRangeAttribute range = apply == null ? null : apply.GetCustomAttribute<UIRangeAttribute>();
            if (prop.PropertyType != typeof(float) || range == null || apply.GetCustomAttribute<ActionNameAttribute>() == null)
            {
                continue;
            }
            GameObject row = Object.Instantiate(paramView.item, paramView.content);
            row.name = prop.Name;
            row.SetActive(true);
            row.transform.Find("Name").GetComponent<Text>().text = prop.Name;
            InputField input = row.GetComponentInChildren<InputField>();
            input.text = ((float)prop.GetValue(poly) * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
            input.onEndEdit.AddListener(text =>
            {
                float value;
                if (!float.TryParse(text, out value))
                {
                    return;
                }
                value = Mathf.Clamp(value / ConfigHelper.Unit.Factor, range.Min, range.Max);
                apply.Invoke(target, new object[] { value });
                input.text = (value * ConfigHelper.Unit.Factor).ToString(ConfigHelper.Unit.Format);
            });
        }
    }
}
