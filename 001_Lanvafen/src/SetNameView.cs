/*
 * View fields for the nickname form: the name input and the submit button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SetNameView : PersonalNextView
{
    public InputFieldView nameInput;

    public ButtonView submitBtn;
}
