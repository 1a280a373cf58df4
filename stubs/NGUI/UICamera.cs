// Stands in for NGUI's UICamera: each frame it reads the engine's pointer (Input, button 0), finds the
// topmost collider under it and sends NGUI's events as messages to that object's scripts: OnPress(true) on
// the press; OnDragStart once the pointer has moved a few pixels, then OnDrag(delta) on the pressed object;
// on release OnPress(false) on it, then OnDrop(pressed object) on the object beneath if it was dragged, or
// OnClick() on it if not and the pointer is still over it. One camera (the first enabled) reads the pointer.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>The pointer while it is pressed.</summary>
	public class MouseOrTouch
	{
		/// <summary>Screen position.</summary>
		public Vector2 pos;
		/// <summary>Movement since the press.</summary>
		public Vector2 totalDelta;
		/// <summary>The object that got OnPress(true).</summary>
		public GameObject pressed;
		public bool dragStarted;
	}

	/// <summary>Pointer movement, in pixels, that turns a press into a drag.</summary>
	const float DragThreshold = 5f;

	/// <summary>The pressed pointer (at most one: the host has one).</summary>
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
	/// <summary>The pointer in world units, as of the last frame.</summary>
	public static Vector3 lastWorldPosition;
	/// <summary>The pointer's screen position, as of the last frame.</summary>
	public static Vector2 lastEventPosition { get; private set; }

	static readonly List<UICamera> mList = new List<UICamera>();
	static readonly MouseOrTouch mTouch = new MouseOrTouch();
	Camera mCam;

	static UICamera()
	{
		EngineHost.OnReset += () =>
		{
			activeTouches.Clear();
			mList.Clear();
			mTouch.pressed = null;
			lastWorldPosition = Vector3.zero;
			lastEventPosition = Vector2.zero;
		};
	}

	/// <summary>Number of pressed pointers.</summary>
	public static int CountInputSources()
	{
		return activeTouches.Count;
	}

	public static bool IsPressed(GameObject go)
	{
		return go != null && activeTouches.Exists(t => t.pressed == go);
	}

	/// <summary>The topmost object under the pointer, leaving out ignore and what is below it in the hierarchy.</summary>
	public static GameObject ObjectUnderPointer(GameObject ignore)
	{
		return mList.Count > 0 ? mList[0].Raycast(lastEventPosition, ignore) : null;
	}

	void Awake()
	{
		mCam = GetComponent<Camera>();
		if (mCam == null) mCam = gameObject.AddComponent<Camera>();
	}

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	void Update()
	{
		if (mList[0] != this) return;
		Vector2 pos = Input.mousePosition;
		lastEventPosition = pos;
		lastWorldPosition = mCam.ScreenToWorldPoint(pos);
		MouseOrTouch touch = mTouch;
		bool held = activeTouches.Contains(touch);

		if (Input.GetMouseButtonDown(0) && !held)
		{
			touch.pos = pos;
			touch.totalDelta = Vector2.zero;
			touch.dragStarted = false;
			touch.pressed = Raycast(pos, null);
			activeTouches.Add(touch);
			held = true;
			Notify(touch.pressed, "OnPress", true);
		}
		else if (held && (pos.x != touch.pos.x || pos.y != touch.pos.y))
		{
			Vector2 delta = new Vector2(pos.x - touch.pos.x, pos.y - touch.pos.y);
			touch.pos = pos;
			touch.totalDelta = new Vector2(touch.totalDelta.x + delta.x, touch.totalDelta.y + delta.y);
			if (!touch.dragStarted && touch.totalDelta.x * touch.totalDelta.x + touch.totalDelta.y * touch.totalDelta.y > DragThreshold * DragThreshold)
			{
				// The drag takes the whole movement since the press, so a dragged item stays under the pointer.
				touch.dragStarted = true;
				delta = touch.totalDelta;
				Notify(touch.pressed, "OnDragStart", null);
			}
			if (touch.dragStarted) Notify(touch.pressed, "OnDrag", delta);
		}

		if (held && !Input.GetMouseButton(0))
		{
			GameObject pressed = touch.pressed;
			activeTouches.Remove(touch);
			touch.pressed = null;
			Notify(pressed, "OnPress", false);
			if (touch.dragStarted) Notify(Raycast(pos, pressed), "OnDrop", pressed);
			else if (pressed != null && Raycast(pos, null) == pressed) Notify(pressed, "OnClick", null);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The object of the topmost collider under the screen point: the one with the highest UIWidget depth (its own
	/// widget, else the highest below it), the later hit on a tie; ignore and its children are left out.
	/// </summary>
	GameObject Raycast(Vector2 screenPos, GameObject ignore)
	{
		RaycastHit2D[] hits = Physics2D.BoxCastAll(mCam.ScreenToWorldPoint(screenPos), Vector2.zero, 0f, Vector2.zero);
		GameObject best = null;
		int bestDepth = int.MinValue;
		foreach (RaycastHit2D hit in hits)
		{
			if (hit.collider == null) continue;
			GameObject go = hit.collider.gameObject;
			if (ignore != null && go.transform.IsChildOf(ignore.transform)) continue;
			int depth = Depth(go);
			if (best != null && depth < bestDepth) continue;
			best = go;
			bestDepth = depth;
		}
		return best;
	}

	static int Depth(GameObject go)
	{
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null) return widget.depth;
		int depth = int.MinValue;
		foreach (UIWidget w in go.transform.GetComponentsInChildren<UIWidget>(false))
			if (w.depth > depth) depth = w.depth;
		return depth;
	}
}
