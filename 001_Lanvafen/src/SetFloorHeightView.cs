/*
 * Lets the user type a floor height between 2.5 and 6, confirms it in a message box, and stores it
 * in the data controller and HousePlanHelper.FloorHeight. After each outcome the input is cleared
 * and the height is shown in the placeholder with one decimal plus "m".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 设置楼层高度
/// </summary>
public class SetFloorHeightView : ViewPresenter
{
    private InputField heightInputField;
    protected override void WhenAwake()
    {
        base.WhenAwake();
        heightInputField = GetComponentInChildren<InputField>();
        heightInputField.onEndEdit.AddListener((string value) =>
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                float height = float.Parse(value);
                if (height != HousePlanHelper.FloorHeight)
                {
                    // An out-of-range value shows an error and restores the stored height in the
                    // field. An unchanged value only resets the field.
                    if (height > 6 || height < 2.5f)
                    {
                        HTTPEvents.ErrorHandle(-1, InfoStr.Height_More_Range);
                        SetHeight(HousePlanHelper.FloorHeight);
                        return;
                    }
                    MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(LanguageHelper.Messlang(MessageInfoStr.Determine_Floor_Height), height.ToString("f1")), MessageInfoStr.Sure, MessageInfoStr.Cancel, null,
                        delegate
                        {
                            heightInputField.text = string.Empty;
                            heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
                            // Only the confirm callback stores the height; cancelling puts the
                            // previous value back in the field.
                            Singleton<DataController>.Instance.UpdateFloorHeight(height);

                            HousePlanHelper.FloorHeight = height;
                        },
                        delegate
                        {
                            SetHeight(HousePlanHelper.FloorHeight);
                        });
                }
                else
                {
                    SetHeight(HousePlanHelper.FloorHeight);
                }
            }
            );
    }

    public void SetHeight(float height)
    {
        // A zero height is shown as 2.9 but not stored. Any other value is both shown and written
        // to FloorHeight, so Display writes the stored value back to itself.
        if (height == 0)
        {
            height = 2.9f;
        }
        else
        {
            HousePlanHelper.FloorHeight = height;
        }
        heightInputField.text = string.Empty;
        heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
    }
}
