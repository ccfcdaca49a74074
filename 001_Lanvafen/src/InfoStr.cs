/*
 * Holds a flat set of public static string identifiers for notices and validation conditions. Each
 * field's value is exactly its own name. No methods, state or call order are involved: other code
 * only reads these fields.
 */
using UnityEngine;

/// <summary>
/// Field names in a class are unique and every value copies its field's name, so no two fields here
/// share a value. Removing or renaming a field changes the string callers get, so any code
/// comparing against the old text stops matching. The fields are static but not readonly or const,
/// so code elsewhere could reassign them at runtime.
/// </summary>
public static class InfoStr
{
    /// <summary>
    /// The first group names plan and drawing conditions: empty plan name, drawing or picture, a
    /// plan already open (also when deleting), a finished picture download, the end of a scroll,
    /// operations blocked while drawing, and no wall for a doorway.
    /// </summary>
    public static string Empty_PlanName = "Empty_PlanName";
    public static string Empty_Draw = "Empty_Draw";
    public static string Empty_Pic = "Empty_Pic";
    public static string Plan_Has_Open = "Plan_Has_Open";
    public static string Plan_Has_Open_To_Delete = "Plan_Has_Open_To_Delete";
    public static string Pic_DownLoad_Succee = "Pic_DownLoad_Succee";
    public static string Scroll_Reach_End = "Scroll_Reach_End";
    public static string Drawing_Forbid_Operation = "Drawing_Forbid_Operation";
    public static string NoWall_To_Put_Doorway = "NoWall_To_Put_Doorway";


    /// <summary>
    /// This group covers empty fields in a profile or company form: company, name, phone, size,
    /// service area, licence, years worked, preferred style, ID number and ID photo.
    /// </summary>
    public static string Empty_CompanyName = "Empty_CompanyName";
    public static string Empty_Name = "Empty_Name";
    public static string Empty_Contactphone = "Empty_Contactphone";
    public static string Empty_Companysize = "Empty_Companysize";
    public static string Empty_ServerArea = "Empty_ServerArea";
    public static string Empty_Businesslicense = "Empty_Businesslicense";
    public static string Empty_WorkingYears = "Empty_WorkingYears";
    public static string Empty_GoodatStyle = "Empty_GoodatStyle";
    public static string Empty_Idnumber = "Empty_Idnumber";
    public static string Empty_Idnumber_Pic = "Empty_Idnumber_Pic";

    /// <summary>
    /// These name the cases where an action is refused because the room has no name or is empty:
    /// decorating, room-in-room, wall-in-wall, and opening a light window.
    /// </summary>
    public static string UnSetName_To_Decorate = "UnSetName_To_Decorate";
    public static string EmptyRoom_To_Decorate = "EmptyRoom_To_Decorate";
    public static string EmptyRoom_To_RoomInRoom = "EmptyRoom_To_RoomInRoom";
    public static string EmptyRoom_To_WallInWall = "EmptyRoom_To_WallInWall";
    public static string EmptyRoom_To_OpenLightWindow = "EmptyRoom_To_OpenLightWindow";

    /// <summary>
    /// Login-input checks, split by whether the phone number pairs with a password or with a code,
    /// plus a lone empty code.
    /// </summary>
    public static string Empty_PhoneNum_Or_Psw = "Empty_PhoneNum_Or_Psw";
    public static string Empty_PhoneNum_Or_Code = "Empty_PhoneNum_Or_Code";
    public static string Empty_Code = "Empty_Code";

    /// <summary>
    /// Password checks: an empty password, a length or content limit, and two entries that differ.
    /// </summary>
    public static string Empty_Pwd = "Empty_Pwd";
    public static string Psw_Limit = "Psw_Limit";
    public static string Pwd_Diff = "Pwd_Diff";

    /// <summary>
    /// Plan-picture, copy and geometry conditions, ending with a light-type prompt. The value of
    /// Sloping_Pavingarea_ keeps the trailing underscore of its field name.
    /// </summary>
    public static string GetPlanPic_Failure = "GetPlanPic_Failure";
    public static string Empty_PlanPic = "Empty_PlanPic";
    public static string Empty_CopyDecorate = "Empty_CopyDecorate";
    public static string Decorate_Source_Missing = "Decorate_Source_Missing";
    public static string UnModifyName = "UnModifyName";
    public static string Out_Of_Range = "Out_Of_Range";
    public static string Short_Distance = "Short_Distance";
    public static string Both_Sides_Distance = "Both_Sides_Distance";
    public static string Cross_Pavingarea = "Cross_Pavingarea";
    public static string Cross_Pavingarea_Draw = "Cross_Pavingarea_Draw";
    public static string Sloping_Pavingarea_ = "Sloping_Pavingarea_";
    public static string EmptyRoom_To_Save = "EmptyRoom_To_Save";
    public static string Waist_Error = "Waist_Error";
    public static string Select_LightType = "Select_LightType";

    /// <summary>
    /// Screenshot, style, VR, price and texture notices. Most_Four_Style and Most_Five_Tip carry
    /// counts in their names only; nothing here enforces those counts.
    /// </summary>
    public static string Screenshots_Or_Uploads = "Screenshots_Or_Uploads";
    public static string Screenshots_In_Save = "Screenshots_In_Save";
    public static string Save_One_Style = "Save_One_Style";
    public static string No_VR_Setting = "No_VR_Setting";
    public static string Do_Not_Redistribute = "Do_Not_Redistribute";
    public static string Price_Differences = "Price_Differences";
    public static string Most_Four_Style = "Most_Four_Style";
    public static string Not_Draw = "Not_Draw";
    public static string Replace_Main_Texture = "Replace_Main_Texture";
    public static string No_Texture_Not_Public = "No_Texture_Not_Public";
    public static string Most_Five_Tip = "Most_Five_Tip";

    /// <summary>
    /// Model-editing notices: a missing name or style, effect size, an upload, content, materials,
    /// and a high mesh vertex count.
    /// </summary>
    public static string Name_Not_Null = "Name_Not_Null";
    public static string Select_Style = "Select_Style";
    public static string Fill_Effect_Size = "Fill_Effect_Size";
    public static string Model_Not_Uploads = "Model_Not_Uploads";
    public static string Please_Edit_Content = "Please_Edit_Content";
    public static string Model_Not_Materials = "Model_Not_Materials";
    public static string Model_MeshVertex_Much = "Model_MeshVertex_Much";

    /// <summary>
    /// Phone-number and plan-creation notices, and prompts to enter the renovation or roaming view
    /// or to wait for the server.
    /// </summary>
    public static string PhoneNumber_False = "PhoneNumber_False";
    public static string Create_Num_Plan = "Create_Num_Plan";
    public static string Into_Renovation_View = "Into_Renovation_View";
    public static string Plese_Into_Roam = "Plese_Into_Roam";
    public static string Watting_Server = "Watting_Server";
    public static string Handle_Failure_Reupload = "Handle_Failure_Reupload";

    /// <summary>
    /// Although later fields have similar names, they are separate strings. For example,
    /// Reach_Model_Bound and Reached_The_Model_Boundary have different values, so code checking one
    /// will not match the other.
    /// </summary>
    public static string Height_More_Range = "Height_More_Range";
    public static string Most_Creaete_Five = "Most_Creaete_Five";
    public static string Reach_Model_Bound = "Reach_Model_Bound";

    public static string Fail_Clear_Operation = "Fail_Clear_Operation";
    public static string Data_Reading_Failure = "Data_Reading_Failure";
    public static string Set_Style_Effect = "Set_Style_Effect";
    public static string Close_Plan_New = "Close_Plan_New";
    public static string Model_Big_Upload = "Model_Big_Upload";

    public static string Experience_Not_Surplus = "Experience_Not_Surplus";
    public static string Reached_The_Model_Boundary = "Reached_The_Model_Boundary";
    public static string Load_Material_Failure = "Load_Material_Failure";
    public static string Open_Material_Failure = "Open_Material_Failure";

    /// <summary>
    /// These longer names sit beside shorter ones with similar wording, such as
    /// Handle_Failure_Reupload and Handle_Failure_Please_Reupload. They are still distinct
    /// identifiers. The group also covers limits, empty data, labels and styles, effect-map
    /// captures, and ceiling cross-section checks.
    /// </summary>
    public static string Handle_Failure_Please_Reupload = "Handle_Failure_Please_Reupload";
    public static string Wait_The_Server_To_Complete = "Wait_The_Server_To_Complete";
    public static string Model_Beyond_The_Limit = "Model_Beyond_The_Limit";
    public static string Image_Beyond_The_Limit = "Image_Beyond_The_Limit";
    public static string The_Data_Is_Empty = "The_Data_Is_Empty";
    public static string The_Review_Not_Be_Empty = "The_Review_Not_Be_Empty";
    public static string This_Label_Has_Been_Repeated = "This_Label_Has_Been_Repeated";
    public static string Keep_At_Least_One_Style = "Keep_At_Least_One_Style";
    public static string Please_Capture_Or_Upload_An_Effect_Map = "Please_Capture_Or_Upload_An_Effect_Map";
    public static string Please_Make_A_Screenshot = "Please_Make_A_Screenshot";
    public static string Please_Fill_In_6_Pictures = "Please_Fill_In_6_Pictures";
    public static string Please_Select_The_Current_Classification = "Please_Select_The_Current_Classification";
    public static string Video_Card_Does_Not_Support = "Video_Card_Does_Not_Support";
    public static string Create_A_Few_Tags_At_Most = "Create_A_Few_Tags_At_Most";
    public static string Select_A_Few_Tags_At_Most = "Select_A_Few_Tags_At_Most";
    public static string Please_First_Capture_The_Style_Effect = "Please_First_Capture_The_Style_Effect";
    public static string Please_Change_The_Main_Map = "Please_Change_The_Main_Map";
    public static string No_Cross_Section_Of_The_Ceiling = "No_Cross_Section_Of_The_Ceiling";
    public static string Cross_Section_Cross_Section_Of_Ceiling = "Cross_Section_Cross_Section_Of_Ceiling";
    public static string Regional_Direction_Reversal_Of_The_Ceiling = "Regional_Direction_Reversal_Of_The_Ceiling";
    public static string The_Ceiling_Area_Is_Beyond_The_Effective_Area = "The_Ceiling_Area_Is_Beyond_The_Effective_Area";
    public static string Export_Success = "Export_Success";


    /// <summary>
    /// The final group covers updates, input value limits, illegal moves and shapes, and the
    /// drawing frame. It also covers hydropower items to add (electric box, socket, box, heater,
    /// water inlet and outlet), account, door, loop and lamp-switch selection notices.
    /// </summary>
    public static string Updated_To_The_Latest_Version = "Updated_To_The_Latest_Version";
    public static string The_Selected_Controllers_Is_Too_Small = "The_Selected_Controllers_Is_Too_Small";
    public static string The_Input_Value_Exceeds_The_Maximum_Limit = "The_Input_Value_Exceeds_The_Maximum_Limit";
    public static string The_Input_Value_Exceeds_The_Minimum_Limit = "The_Input_Value_Exceeds_The_Minimum_Limit";
    public static string Illegal_Movement = "Illegal_Movement";
    public static string Drawing_Illicit_Shapes = "Drawing_Illicit_Shapes";
    public static string Drawing_State_Cannot_Be_Saved = "Drawing_State_Cannot_Be_Saved";
    public static string Beyond_The_Frame = "Beyond_The_Frame";
    public static string Beyond_The_Drawing_Area = "Beyond_The_Drawing_Area";
    public static string More_Than_1_Meters = "More_Than_1_Meters";
    public static string Input_Can_Not_Be_0_Meters = "Input_Can_Not_Be_0_Meters";
    public static string The_Length_Is_More_Than_1_Meters = "The_Length_Is_More_Than_1_Meters";
    public static string Into_Hydropower_Furniture_Hidden = "Into_Hydropower_Furniture_Hidden";
    public static string Add_ElectricBox = "Add_ElectricBox";
    public static string Add_Socket = "Add_Socket";
    public static string Add_Week_Box = "Add_Week_Box";
    public static string Add_Heater = "Add_Heater";
    public static string Add_Water_Inlet = "Add_Water_Inlet";
    public static string Add_Water_Outlet = "Add_Water_Outlet";
    public static string Account_Is_Illegal = "Account_Is_Illegal";
    public static string Install_Doors_For_EachRoom = "Install_Doors_For_EachRoom";
    public static string ElectricBox_Maximum_EightLoops = "ElectricBox_Maximum_EightLoops";
    public static string Select_Lamp_First = "Select_Lamp_First";
    public static string Add_Switch_Lamp_BirdView_Or_RoamingView = "Add_Switch_Lamp_BirdView_Or_RoamingView";
    public static string Select_Switch_Controls_Lamp = "Select_Switch_Controls_Lamp";
    public static string Donot_Repeat_Selection = "Donot_Repeat_Selection";

}
