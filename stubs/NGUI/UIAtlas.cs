// Stands in for NGUI's UIAtlas, UISpriteData and UIFont: an atlas is a list of named sprite sizes (no image),
// and a reference atlas or font forwards to its replacement.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UIAtlas replacement;

	/// <summary>The sprite of that name, looked up in the replacement when there is one; null if missing.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (replacement != null && replacement != this) return replacement.GetSprite(name);
		return spriteList.Find(s => s.name == name);
	}
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
