using UnityEngine;

/// <summary>
/// 公司模型类
/// </summary>
public class CompanyModel : Singleton<CompanyModel>
{

    /// <summary>
    /// 公司名称
    /// </summary>
    public string CompanyName;

    /// <summary>
    /// 公司Logo
    /// </summary>
    public string Comlogolink;

    /// <summary>
    /// 启动页面Logo
    /// </summary>
    public string splashlogolink;
    /// <summary>
    /// 启动页面色彩
    /// </summary>
    public string splashColor;
    /// <summary>
    /// 首页Logo
    /// </summary>
    public string Homelogolink;

    /// <summary>
    /// 轮播图图片
    /// </summary>
    public string bannerlink1 = " ";
    /// <summary>
    /// The three banner links start as a single space rather than null or empty. Any check for an
    /// unset banner has to account for that.
    /// </summary>
    public string bannerlink2 = " ";
    public string bannerlink3 = " ";

    /// <summary>
    /// 城市名称
    /// </summary>
    public string Cityname;

    /// <summary>
    /// 城市ID
    /// </summary>
    public int CityID;

}
