/*
 * Declares the avatar dialog's three buttons; all other behavior comes from PersonalNextView.
 */
using DG.Tweening;

public class SetAvatarView : PersonalNextView
{
    public ButtonView takePhoto;
    public ButtonView selectPhoto;
    public ButtonView cancel;
}
