using UnityEngine;

/// <summary>
/// Makes a set of ToggleButtons act as one choice: clicking one switches all the others off.
/// </summary>
public class MyToggleGroup
{
    public ToggleButton[] childrens;

    public MyToggleGroup(ToggleButton[] childrens)
    {
        this.childrens = childrens ?? new ToggleButton[0];
        foreach (ToggleButton child in this.childrens)
        {
            if (child)
            {
                UIClickListener.Get(child.gameObject).ClickHandler += OnChildClick;
            }
        }
    }

    /// <summary>
    /// The index of the button that is on, or -1 when none is.
    /// </summary>
    public int GetIsOnIndex()
    {
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i] && childrens[i].isActive)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Switches every button off.
    /// </summary>
    public void ResetButton()
    {
        foreach (ToggleButton child in childrens)
        {
            if (child && child.isActive)
            {
                child.IsOn(false);
            }
        }
    }

    /// <summary>
    /// Flips the button at index as a click would, even where a click is refused (an active button
    /// that cannot be pressed again): its ClickAction runs, and switching it on switches the others
    /// off.
    /// </summary>
    public void ForceChangeState(int index)
    {
        if (index < 0 || index >= childrens.Length || !childrens[index])
        {
            return;
        }
        ToggleButton button = childrens[index];
        button.IsOn(!button.isActive);
        if (button.isActive)
        {
            OnChildClick(button.gameObject);
        }
        if (button.ClickAction != null)
        {
            button.ClickAction(button.gameObject);
        }
    }

    /// <summary>
    /// Drops the current choice when what it opened has been closed, so every button shows off.
    /// </summary>
    public void Refresh()
    {
        ResetButton();
    }

    private void OnChildClick(GameObject go)
    {
        foreach (ToggleButton child in childrens)
        {
            if (child && child.gameObject != go && child.isActive)
            {
                child.IsOn(false);
            }
        }
    }
}
