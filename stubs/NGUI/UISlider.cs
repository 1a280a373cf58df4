// Stands in for NGUI's UISlider and UIInput: the value each holds (nothing is drawn or typed). The slider runs its
// onChange list whenever its value changes, and the pointer pressed on it and dragged along it (OnPress, OnDrag)
// sets the value from its place across the slider's width: horizontal, 0 at the left edge, 1 at the right.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	/// <summary>Run whenever the value changes.</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>The slider's position, 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnPress(bool isPressed)
	{
		if (isPressed) FollowPointer();
	}

	void OnDrag(Vector2 delta)
	{
		FollowPointer();
	}

	/// <summary>The value from the pointer's place across the width of the slider's widget, else of its collider,
	/// both centred on the slider's object.</summary>
	void FollowPointer()
	{
		UIWidget widget = GetComponent<UIWidget>();
		float width = widget != null ? widget.width : GetComponent<BoxCollider2D>().size.x;
		value = (transform.InverseTransformPoint(UICamera.lastWorldPosition).x + width * 0.5f) / width;
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}
}
