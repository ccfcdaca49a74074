using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The classification window of a model upload: its "CloseBtn" raises OnCloseBtnAction, its
/// "ConfirmBtn" raises OnConfirmBtnAction with the chosen classification. A classification is
/// chosen with Select or by switching on one of the window's toggles, each named by its
/// classification id.
/// </summary>
public class ClassifyPopup : MonoBehaviour
{
    public Action OnCloseBtnAction;
    public Action<int> OnConfirmBtnAction;
    public int SelectedId = -1;

    private void Awake()
    {
        Transform close = transform.Find("CloseBtn");
        if (close && close.GetComponent<Button>())
        {
            close.GetComponent<Button>().onClick.AddListener(Close);
        }
        Transform confirm = transform.Find("ConfirmBtn");
        if (confirm && confirm.GetComponent<Button>())
        {
            confirm.GetComponent<Button>().onClick.AddListener(Confirm);
        }
        foreach (Toggle toggle in GetComponentsInChildren<Toggle>(true))
        {
            Toggle current = toggle;
            int id;
            if (int.TryParse(current.name, out id))
            {
                current.onValueChanged.AddListener(isOn =>
                {
                    if (isOn)
                    {
                        Select(id);
                    }
                });
            }
        }
    }

    public void Select(int classifyId)
    {
        SelectedId = classifyId;
    }

    private void Close()
    {
        if (OnCloseBtnAction != null)
        {
            OnCloseBtnAction();
        }
    }

    private void Confirm()
    {
        if (SelectedId < 0)
        {
            HTTPEvents.WarningTipsHandle("请选择分类");
            return;
        }
        if (OnConfirmBtnAction != null)
        {
            OnConfirmBtnAction(SelectedId);
        }
    }
}
