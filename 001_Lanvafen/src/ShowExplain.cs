/*
 * A help popup that shows a title and text for one texture-map slot of a material. Awake finds the
 * two Text components and hooks the close button to hide the panel. UpExplain picks a title string
 * from ExplainTitle and a body string from ExplainConten that match the ExplainTypeEnum value,
 * then writes both. A value with no case leaves both texts empty.
 */
using Lanvafen.HouseBox.Models;
using UnityEngine;
using UnityEngine.UI;

public class ShowExplain : MonoBehaviour {

    private GameObject closeBtn;
    private Text _title;
    private Text _content;
    private void Awake()
    {
        closeBtn = transform.Find("CloseBtn").gameObject;

        _title = transform.Find("Title").GetComponent<Text>();
        _content = transform.Find("Content").GetComponent<Text>();
        // Awake runs when the object is first activated, so the close handler is added once, not
        // every time the popup is shown.
        UIClickListener.Get(closeBtn).ClickHandler += CloseBtnClick;
    }

    private void CloseBtnClick(GameObject obj)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// _title and _content are found in Awake, so this needs the popup to have been active at least
    /// once before it is called.
    /// </summary>
    public void UpExplain(ExplainTypeEnum type)
    {
        string title = string.Empty;
        string conTent = string.Empty;
        // Each case reads the field of the same name from both holder classes, so adding a slot
        // means adding a case here and a field in each class.
        switch (type)
        {
            case ExplainTypeEnum.MainTex:
                title = ExplainTitle.MainTexExplain;
                conTent = ExplainConten.MainTexExplain;
                break;
            case ExplainTypeEnum.BumpMap:
                title = ExplainTitle.BumpMapExplain;
                conTent = ExplainConten.BumpMapExplain;
                break;
            case ExplainTypeEnum.DetailAlbedoMap:
                title = ExplainTitle.DetailAlbedoMapExplain;
                conTent = ExplainConten.DetailAlbedoMapExplain;
                break;
            case ExplainTypeEnum.DetailNormalMap:
                title = ExplainTitle.DetailNormalMapExplain;
                conTent = ExplainConten.DetailNormalMapExplain;
                break;
            case ExplainTypeEnum.EmissionMap:
                title = ExplainTitle.EmissionMapExplain;
                conTent = ExplainConten.EmissionMapExplain;
                break;
            case ExplainTypeEnum.MetallicGlossMap:
                title = ExplainTitle.MetallicGlossMapExplain;
                conTent = ExplainConten.MetallicGlossMapExplain;
                break;
            case ExplainTypeEnum.OcclusionMap:
                title = ExplainTitle.OcclusionMapExplain;
                conTent = ExplainConten.OcclusionMapExplain;
                break;
            case ExplainTypeEnum.ParallaxMap:
                title = ExplainTitle.ParallaxMapExplain;
                conTent = ExplainConten.ParallaxMapExplain;
                break;
            case ExplainTypeEnum.SpecGlossMap:
                title = ExplainTitle.SpecGlossMapExplain;
                conTent = ExplainConten.SpecGlossMapExplain;
                break;
            // Values with no case keep string.Empty, which clears both texts.
            default:
                break;
        }
        _title.text = title;
        _content.text = conTent;
    }

    /// <summary>
    /// Public, with static fields that aren't readonly, so code outside ShowExplain can read or
    /// replace the body texts at runtime.
    /// </summary>
    public class ExplainConten
    {
        public static string MainTexExplain = "漫反射说明";
        public static string MetallicGlossMapExplain = "金属质感说明";
        public static string SpecGlossMapExplain = "高光质感说明";
        public static string BumpMapExplain = "法线效果说明";

        public static string OcclusionMapExplain = "AD效果说明";
        public static string EmissionMapExplain = "自发光效果说明";
        public static string DetailAlbedoMapExplain = "细节效果说明";
        public static string DetailNormalMapExplain = "细节法线说明";
        public static string ParallaxMapExplain = "高度效果说明";
    }

    /// <summary>
    /// With no access modifier this nested class is private, so the titles are reachable only
    /// inside ShowExplain.
    /// </summary>
    class ExplainTitle
    {
        public static string MainTexExplain = "漫反射说明";
        public static string MetallicGlossMapExplain = "金属质感说明";
        public static string SpecGlossMapExplain = "高光质感说明";
        public static string BumpMapExplain = "法线效果说明";

        public static string OcclusionMapExplain = "AD效果说明";
        public static string EmissionMapExplain = "自发光效果说明";
        public static string DetailAlbedoMapExplain = "细节效果说明";
        public static string DetailNormalMapExplain = "细节法线说明";
        public static string ParallaxMapExplain = "高度效果说明";
    }
}
