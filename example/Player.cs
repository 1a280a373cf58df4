// The player's finger: one pointer moved, pressed and released through Input.SetPointer, a frame at a time,
// so that UICamera sends the game its NGUI events (OnPress, OnClick, OnDragStart, OnDrag, OnDrop) as on a
// device. Positions are world points (world units are screen pixels, the origin at the screen's centre).
using System;
using UnityEngine;

public static class Player
{
	/// <summary>Called after every frame that the player's helpers step (the example prints from it).</summary>
	public static Action OnFrame;
	/// <summary>The pointer, in screen pixels.</summary>
	public static Vector3 Pointer;
	public static float FrameTime = 1f / 60f;

	static Player()
	{
		EngineHost.OnReset += () => OnFrame = null;
	}

	public static void Step()
	{
		EngineHost.Step(FrameTime);
		OnFrame?.Invoke();
	}

	public static void Wait(float seconds)
	{
		double end = Time.time + seconds;
		while (Time.time + 1e-4 < end)
			Step();
	}

	/// <summary>Steps frames until done is true or timeout seconds have passed; returns done.</summary>
	public static bool WaitFor(Func<bool> done, float timeout = 10f)
	{
		double end = Time.time + timeout;
		while (!done() && Time.time < end)
			Step();
		return done();
	}

	public static Vector3 ToScreen(Vector3 world) { return new Vector3(world.x + Screen.width * 0.5f, world.y + Screen.height * 0.5f); }

	public static Vector3 ToWorld(Vector3 screen) { return new Vector3(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f); }

	/// <summary>Puts the finger down on the object (at its position) for one frame.</summary>
	public static void Press(GameObject go)
	{
		Pointer = ToScreen(go.transform.position);
		Input.SetPointer(Pointer, true);
		Step();
	}

	public static void Release()
	{
		Input.SetPointer(Pointer, false);
		Step();
	}

	/// <summary>Press and release on the object: NGUI sends it OnPress(true), OnPress(false), OnClick.</summary>
	public static void Click(GameObject go)
	{
		Press(go);
		Release();
	}

	/// <summary>Moves the pressed finger by the world offset, evenly over that time.</summary>
	public static void MoveBy(Vector3 offset, float seconds = 0.25f)
	{
		Vector3 from = Pointer;
		int frames = Math.Max(1, (int)(seconds / FrameTime));
		for (int i = 1; i <= frames; i++)
		{
			Pointer = from + offset * ((float)i / frames);
			Input.SetPointer(Pointer, true);
			Step();
		}
	}

	/// <summary>Picks the object up (press, then 0.2 s for it to lift) and drags it so that aim (the object
	/// itself, or a part of it such as a tool's working tip) comes to the world point. The finger stays down.</summary>
	public static void Drag(GameObject go, Vector3 world, Transform aim = null)
	{
		Press(go);
		Wait(0.2f);
		aim = aim != null ? aim : go.transform;
		for (int i = 0; i < 3 && Vector2.Distance(aim.position, world) > 1f; i++)
			MoveBy(world - aim.position);
	}

	/// <summary>Rubs with the pressed finger: left and right by amplitude pixels each frame, until done is true
	/// or timeout seconds have passed; returns done.</summary>
	public static bool Rub(Func<bool> done, float timeout, float amplitude = 12f)
	{
		Vector3 centre = Pointer;
		double end = Time.time + timeout;
		for (int i = 0; !done() && Time.time < end; i++)
		{
			Pointer = centre + new Vector3(i % 2 == 0 ? amplitude : -amplitude, 0f);
			Input.SetPointer(Pointer, true);
			Step();
		}
		Pointer = centre;
		return done();
	}
}
