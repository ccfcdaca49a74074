/*
 * Holds the string keys used for prompts and their options. Every field's value is spelled exactly
 * like the field's name, so no two fields share a value. The fields are static but neither const
 * nor readonly, so any code may reassign them while running, and callers read whatever value is
 * current at that moment.
 */
using UnityEngine;

public static class MessageInfoStr
{
    /// <summary>
    /// MiniModel.ClearDecorate passes Prompt and Cancel to MessageBoxView.DisplayWithContent,
    /// together with Clear and one of the two Clear_..._Renovation keys.
    /// </summary>
    public static string Sure = "Sure";
    public static string Cancel = "Cancel";
    public static string Prompt = "Prompt";

    //MainMenu

    //取消选号
    public static string Cancellation_Of_Number = "Cancellation_Of_Number";

    /// <summary>
    /// Renaming a field changes only the identifier callers use; the text they receive is the
    /// literal on the right, and it stays the same unless it is edited too.
    /// </summary>
    public static string Wipe_Cache = "Wipe_Cache";
    public static string No_Wipe_Cache = "No_Wipe_Cache";

    public static string End_Of_Experience = "End_Of_Experience";
    public static string Residual_experience_Time = "Residual_experience_Time";
    public static string End_Experience_Buy = "End_Experience_Buy";
    public static string Buy_A_Meal = "Buy_A_Meal";

    public static string Sign_Out = "Sign_Out";

    public static string Wait_Upload_Look_Progress = "Wait_Upload_Look_Progress";

    public static string Continue_Uploading = "Continue_Uploading";

    public static string Return_To_Model = "Return_To_Model";

    public static string Determine_Floor_Height = "Determine_Floor_Height";

    public static string Before_Saving_Upload_Image = "Before_Saving_Upload_Image";

    public static string Reboot_Software_Save_Plan = "Reboot_Software_Save_Plan";

    public static string Reset = "Reset";

    public static string Leave_Cur_View = "Leave_Cur_View";


    //EntityDecorateUI

    public static string Delete_A_Tap = "Delete_A_Tap";

    public static string Delete = "Delete";


    //设计方案 删除 遮罩
    public static string Delete_Design_Plan = "Delete_Design_Plan";

    //永久删除
    public static string Forever_Delete_Design_Plan = "Forever_Delete_Design_Plan";


    public static string Forever_Delete = "Forever_Delete";

    public static string Deletions = "Deletions";


    public static string Edit_Good_Go_Save = "Edit_Good_Go_Save";


    /// <summary>
    /// Clear goes to DisplayWithContent in ClearDecorate, whose callback then raises the
    /// ClearDecorate event with the selected room id.
    /// </summary>
    public static string Clear = "Clear";

    /// <summary>
    /// ClearDecorate chooses Clear_All_Renovation when DecorateMenuModel.curSelectRoomId is null or
    /// empty, and Clear_Select_Renovation otherwise; the event raised on confirming carries that
    /// same id.
    /// </summary>
    public static string Clear_All_Renovation = "Clear_All_Renovation";
    public static string Clear_Select_Renovation = "Clear_Select_Renovation";

    public static string Delete_All_Renovation = "Delete_All_Renovation";

    public static string Whether_Save_Plan = "Whether_Save_Plan";
    public static string Save = "Save";
    public static string Not_Save = "Not_Save";

    //DrawView
    public static string Decide_To_Quit = "Decide_To_Quit";//再想一下
    public static string Not_Submit = "Not_Submit";//Don't submit comments
    public static string Not_Empty_Feedback = "Not_Empty_Feedback";//反馈信息不能为空

    public static string Edit_Plan_Replace = "Edit_Plan_Replace";

    /// <summary>
    /// True and False hold the text "True" and "False", the same text bool.ToString() returns in
    /// .NET.
    /// </summary>
    public static string True = "True";
    public static string False = "False";

    public static string Delete_Effect_Image = "Delete_Effect_Image";

    //确认删除该效果图？
    public static string Sure_Delete_Effect_Image = "Sure_Delete_Effect_Image";

    //该方案未保存！前去保存
    public static string Not_Save_Go_Save = "Not_Save_Go_Save";

    public static string Go_To_Save = "Go_To_Save";
    public static string Direct_Quit = "Direct_Quit";

    public static string Notice = "Notice";

    //要更新清单
    public static string Regenerate_A_list = "Regenerate_A_list";

    public static string Update_A_list = "Update_A_list";

    //Update hint

    public static string Update_Hints = "Update_Hints";

    //检测到新版本，需重启更新
    public static string NewVersion_Restart = "NewVersion_Restart";
    //立刻重启
    public static string Reboot_Immediate = "Reboot_Immediate";
    //下次
    public static string Next_Time = "Next_Time";

    //MyTools

    //最新版本需重新启动软件
    public static string NewVersion_Need_Restart = "NewVersion_Need_Restart";

    //Vehicle_Config

    public static string Performance_Warning = "Performance_Warning";
    //很遗憾，当前系统无法运行本软件！
    public static string Lack_Configuration_Not = "Lack_Configuration_Not";
    //继续使用

    public static string Continue_To_Use = "Continue_To_Use";
    public static string Close_The_Software = "Close_The_Software";

    //MessageView

    //确认移除
    public static string Sure_Remove = "Sure_Remove";

    public static string Whether_Create_Plane = "Whether_Create_Plane";
    public static string Create_Plane = "Create_Plane";

    public static string Direct_Playback = "Direct_Playback";

    //AddIn


    public static string Element_Inequality = "Element_Inequality";

    public static string Replace_ALL = "Replace_ALL";

    public static string Cancel_Add = "Cancel_Add";

    //AccessVerification


    public static string Access_Verification = "Access_Verification";

    public static string Verification = "Verification";

    //方案名
    public static string PlanName = "PlanName";

    public static string Plan_Save_As = "Plan_Save_As";


    //模型未保存成功
    public static string Model_Not_Saved = "Model_Not_Saved";

    public static string Label_Word_Limit = "Label_Word_Limit";

    public static string Restricted_Works_Added = "Restricted_Works_Added";

    public static string No_Additions_Available = "No_Additions_Available";

    public static string Applied_To_The_Ceiling = "Applied_To_The_Ceiling";

    public static string Delete_Selected_Items = "Delete_Selected_Items";

    public static string Low_Quality_Operation = "Low_Quality_Operation";
    public static string Paving_Save = "Paving_Save";



}
