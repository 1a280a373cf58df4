// Stands in for NGUI's EventDelegate: a call kept in a list (tween finished, button clicked). Either a code
// callback, or a target script and method name, which are serialized and so survive Instantiate like an
// inspector-made link.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Calls the callback, or the named parameterless method of the target (any access); false if neither is there.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method == null || method.ReturnType != typeof(void)) continue;
			((Action)Delegate.CreateDelegate(typeof(Action), mTarget, method))();
			return true;
		}
		return false;
	}

	/// <summary>Executes every delegate of the list; the list may change meanwhile.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	/// <summary>Adds the callback to the list unless it is there already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = list.Find(d => d != null && d.mCallback != null && d.mCallback.Equals(callback));
		if (del != null) return del;
		del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
