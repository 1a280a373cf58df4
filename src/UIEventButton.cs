/*
 * An NGUI button that also raises inspector events: click fires its event before the base handling
 * and a sound, and press or release fire theirs before the base press handling.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIEventButton : UIButton
{
    public UnityEvent OnClickEvent;
    public UnityEvent OnPressEvent;
    public UnityEvent OnUnPressEvent;

    protected override void OnClick()
    {
        OnClickEvent.Invoke();
        base.OnClick();
        SoundManager.Instance.PlaySound("any_button_pressed");
    }

    protected override void OnPress(bool press)
    {
        if(press)
            OnPressEvent.Invoke();
        else
        {
            OnUnPressEvent.Invoke();
        }
        base.OnPress(press);
    }
}
