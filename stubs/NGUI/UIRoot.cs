// Stands in for NGUI's UIRoot: the top of a UI hierarchy. World units are already screen pixels here,
// so the root keeps its scale of one; it only keeps the list of live roots.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	static UIRoot()
	{
		EngineHost.OnReset += () => list.Clear();
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
