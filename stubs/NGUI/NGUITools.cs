// Stands in for NGUI's NGUITools: the helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab placed under parent at local position zero, no rotation and scale one.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null) as GameObject;
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}
}
