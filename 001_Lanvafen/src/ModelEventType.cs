/*
 * String keys for model editing events; EditModelView registers StartEditModel through
 * EventDispatcher. The fields are static but not readonly, so any code can reassign a key.
 */
using UnityEngine;

public class ModelEventType
{

    public static string AddTag = "AddTag";
    public static string GoRendering = "GoRendering";
    public static string MatLibraryClick = "MatLibraryClick";
    public static string StartEditModel = "StartEditModel";
    public static string StyleSelect = "StyleSelect";
    public static string BrandSelect = "BrandSelect";
    public static string JurisdictionSelect = "JurisdictionSelect";
    public static string ClassSelect = "ClassSelect";
}
