// Stands in for NGUI's UIButtonColor and UIButton: the button's state colors its target widget (pressed
// while held, grey when disabled), and a click executes onClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Pressed, Disabled }

	/// <summary>The object whose widget is colored; this object when not set.</summary>
	public GameObject tweenTarget;
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[SerializeField] State mState;
	UIWidget mWidget;
	Color mDefaultColor;

	public State state
	{
		get { return mState; }
		set
		{
			if (mWidget == null)
			{
				mWidget = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
				if (mWidget != null) mDefaultColor = mWidget.color;
			}
			mState = value;
			if (mWidget != null)
				mWidget.color = value == State.Pressed ? pressed : value == State.Disabled ? disabledColor : mDefaultColor;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (mState != State.Disabled) state = isPressed ? State.Pressed : State.Normal;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (enabled && state != State.Disabled) EventDelegate.Execute(onClick);
	}
}
