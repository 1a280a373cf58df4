// Small helpers that make in code what the editor would have saved in a scene or a prefab: objects with their
// components, widgets with colliders, buttons wired to a method, prefabs registered for Resources.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public static class Make
{
	/// <summary>The blank placeholder of the missing art, that every UITexture built here shows.</summary>
	public static readonly Texture Blank = new Texture { name = "blank" };

	/// <summary>An inactive scene root with a UIRoot and a UICamera.</summary>
	public static GameObject Root(string name)
	{
		GameObject root = Object(name, null);
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		Add<UICamera>("Camera", root.transform);
		return root;
	}

	/// <summary>A GameObject under parent at local position pos. Add components after this: under an inactive
	/// parent or a prefab they get no Awake until the scene is activated or the prefab copied.</summary>
	public static GameObject Object(string name, Transform parent, Vector3 pos = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>A GameObject under parent holding one component of type T (a UITexture shows Blank).</summary>
	public static T Add<T>(string name, Transform parent, Vector3 pos = default(Vector3)) where T : Component
	{
		T c = Object(name, parent, pos).AddComponent<T>();
		if (c is UITexture t) t.mainTexture = Blank;
		return c;
	}

	/// <summary>An inactive GameObject under parent.</summary>
	public static GameObject Hidden(string name, Transform parent, Vector3 pos = default(Vector3))
	{
		GameObject go = Object(name, parent, pos);
		go.SetActive(false);
		return go;
	}

	/// <summary>A widget of that size and depth with a BoxCollider2D of the same size, as NGUI makes it.</summary>
	public static T Widget<T>(string name, Transform parent, Vector3 pos, int width, int height, int depth = 0) where T : UIWidget
	{
		T w = Add<T>(name, parent, pos);
		w.width = width;
		w.height = height;
		w.depth = depth;
		w.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return w;
	}

	/// <summary>A prefab (an asset: no messages until copied) named after the last part of path and registered
	/// for Resources.Load under path.</summary>
	public static GameObject Prefab(string path)
	{
		GameObject go = EngineHost.NewPrefab(Path.GetFileName(path));
		Resources.Register(path, go);
		return go;
	}

	/// <summary>A button whose click calls the named methods of target, in order (UIButton.onClick).</summary>
	public static UIButton Button(string name, Transform parent, Vector3 pos, MonoBehaviour target, params string[] methods)
	{
		UIButton b = Widget<UISprite>(name, parent, pos, 200, 100, 30).gameObject.AddComponent<UIButton>();
		foreach (string m in methods) b.onClick.Add(new EventDelegate(target, m));
		return b;
	}

	/// <summary>A UIEventButton whose click event runs call: an inspector event, with its argument if any.</summary>
	public static UIEventButton EventButton(string name, Transform parent, Vector3 pos, UnityAction call, int depth = 30)
	{
		UIEventButton b = Widget<UISprite>(name, parent, pos, 200, 100, depth).gameObject.AddComponent<UIEventButton>();
		b.OnClickEvent = new UnityEvent();
		b.OnPressEvent = new UnityEvent();
		b.OnUnPressEvent = new UnityEvent();
		b.OnClickEvent.AddListener(call);
		return b;
	}

	public static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

	/// <summary>Labels under parent, one per name, each inactive unless active is set.</summary>
	public static UILabel[] Labels(Transform parent, bool active, params string[] names)
	{
		return Array.ConvertAll(names, n =>
		{
			UILabel l = Add<UILabel>(n, parent);
			l.gameObject.SetActive(active);
			return l;
		});
	}

	/// <summary>count sprites under parent named prefix0, prefix1...</summary>
	public static UISprite[] Sprites(Transform parent, string prefix, int count, bool active = false)
	{
		var sprites = new UISprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = Add<UISprite>(prefix + i, parent);
			sprites[i].gameObject.SetActive(active);
		}
		return sprites;
	}

	public static T[] Append<T>(T[] array, T item)
	{
		var longer = new T[array == null ? 1 : array.Length + 1];
		array?.CopyTo(longer, 0);
		longer[longer.Length - 1] = item;
		return longer;
	}

	public static T[] Prepend<T>(T item, T[] array)
	{
		var longer = new T[array.Length + 1];
		array.CopyTo(longer, 1);
		longer[0] = item;
		return longer;
	}
}
