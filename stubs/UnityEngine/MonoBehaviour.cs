// Stands in for the Unity engine: MonoBehaviour (messages, coroutines, Invoke), Time, and the frame loop that
// the host drives through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_OnEnabled, m_Started;

		internal override void SetLive(bool live)
		{
			if (live)
			{
				if (!m_Awoken)
				{
					m_Awoken = true;
					Messages.Send(this, "Awake", null);
				}
				if (enabled && !m_OnEnabled && m_GameObject.m_Live && !m_Destroyed)
				{
					m_OnEnabled = true;
					Messages.Send(this, "OnEnable", null);
				}
			}
			else
			{
				Disable();
				EngineHost.StopCoroutines(this, null);
			}
		}

		internal override void EnabledChanged()
		{
			if (!enabled)
				Disable();
			else if (!m_OnEnabled)
			{
				m_OnEnabled = true;
				Messages.Send(this, "OnEnable", null);
			}
		}

		internal void Disable()
		{
			if (m_OnEnabled)
			{
				m_OnEnabled = false;
				Messages.Send(this, "OnDisable", null);
			}
		}

		/// <summary>Runs the routine at once up to its first yield. Not on an inactive object (logged, as in Unity).</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			Messages m = Messages.Find(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return m.Call(this, null) is IEnumerator routine ? StartRoutine(routine, methodName) : null;
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = this, m_Routine = routine, m_Method = methodName };
			EngineHost.s_Coroutines.Add(co);
			EngineHost.Advance(co);
			return co;
		}

		/// <summary>Stops the coroutines started with StartCoroutine(methodName).</summary>
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, co => co.m_Method == methodName); }

		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, co => co.m_Routine == routine); }

		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, co => co == routine); }

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			if (repeatRate <= 0f)
				Debug.LogError("Invoke repeat rate has to be larger than 0.");
			else
				EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }

		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }

		public bool IsInvoking(string methodName)
		{
			foreach (EngineHost.Invocation i in EngineHost.s_Invokes)
				if (i.Owner == this && !i.Cancelled && i.Name == methodName)
					return true;
			return false;
		}
	}

	public partial class YieldInstruction { }

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }

	public sealed partial class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_ResumeFrame;
		internal double m_WakeTime;
		internal Coroutine m_Nested;
		internal bool m_OwnsNested;

		internal Coroutine() { }
	}

	public partial class Time
	{
		internal static double s_Time;
		internal static float s_DeltaTime;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// This equals deltaTime here; in Unity, unscaledDeltaTime ignores Time.timeScale, so the
		/// two differ whenever that scale is not 1.
		/// </summary>
		public static float unscaledDeltaTime { get { return s_DeltaTime; } }
		/// <summary>The stepped time, like time: the host's clock, not the wall clock.</summary>
		public static float realtimeSinceStartup { get { return (float)s_Time; } }
	}

	/// <summary>The host's side of the engine (tests, examples): resets the world and runs frames.</summary>
	public static partial class EngineHost
	{
		internal sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Name;
			public double Next;
			public float Rate;
			public bool Cancelled;
		}

		enum Phase { None, Update, EndOfFrame }

		const double Epsilon = 1e-6;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
		internal static readonly List<Object> s_ToDestroy = new List<Object>();
		static Phase s_Phase;
		static int s_Frame;

		/// <summary>Exceptions thrown by game messages, coroutines and invokes (logged, and the engine went on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Stand-ins with static state register here to be cleared by Reset.</summary>
		public static event Action OnReset;

		public static int Frame { get { return s_Frame; } }

		/// <summary>Destroys every object (kept and asset ones too) without messages, and clears time, input,
		/// resources, scenes, PlayerPrefs (memory only) and Errors; then runs OnReset.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				go.m_Live = false;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Components.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_ToDestroy.Clear();
			s_Frame = 0;
			s_Phase = Phase.None;
			Time.s_Time = 0.0;
			Time.s_DeltaTime = 0f;
			Errors.Clear();
			Physics2D.Reset();
			Input.Reset();
			Resources.Reset();
			UnityEngine.SceneManagement.SceneManager.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.Reset();
			Handheld.PlayedMovies.Clear();
			WWW.Sent.Clear();
			OnReset?.Invoke();
		}

		/// <summary>A GameObject that is an asset: in no scene, gets no messages; Instantiate makes live copies.</summary>
		public static GameObject NewPrefab(string name) { return new GameObject(name, GameObject.Place.Asset); }

		/// <summary>Names the active scene without loading anything.</summary>
		public static void SetActiveScene(string name) { UnityEngine.SceneManagement.SceneManager.s_Active = name; }

		/// <summary>One frame: time advances; pending scene load; Start; FixedUpdate; 2D physics and triggers;
		/// Update; coroutines; Invokes; LateUpdate; end-of-frame coroutines; deferred destroys.</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			s_Frame++;
			Time.s_DeltaTime = deltaTime;
			Time.s_Time += deltaTime;
			Input.BeginFrame();
			s_Phase = Phase.Update;
			try
			{
				UnityEngine.SceneManagement.SceneManager.ApplyPending();
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_OnEnabled && !mb.m_Started && !mb.m_Destroyed)
					{
						mb.m_Started = true;
						Messages.Send(mb, "Start", null);
					}
				// FixedUpdate goes out once per frame here, and 2D physics steps by the frame's
				// own deltaTime; Unity runs FixedUpdate and physics on a fixed timestep, so a
				// frame can hold none, one or several of them.
				SendToRunning("FixedUpdate");
				Physics2D.Simulate(deltaTime);
				SendToRunning("Update");
				ResumeCoroutines(Coroutine.Wait.Frame);
				RunInvokes();
				SendToRunning("LateUpdate");
				s_Phase = Phase.EndOfFrame;
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				while (s_ToDestroy.Count > 0)
				{
					Object[] batch = s_ToDestroy.ToArray();
					s_ToDestroy.Clear();
					foreach (Object o in batch)
						DestroyNow(o);
				}
				Compact();
			}
			finally
			{
				s_Phase = Phase.None;
			}
		}

		/// <summary>Steps frames until that much time has passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			double end = Time.s_Time + seconds;
			while (Time.s_Time + Epsilon < end)
				Step(deltaTime);
		}

		/// <summary>OnApplicationPause to the enabled behaviours of active objects.</summary>
		public static void SendApplicationPause(bool pauseStatus) { SendToRunning("OnApplicationPause", pauseStatus, false); }

		public static void SendApplicationFocus(bool hasFocus) { SendToRunning("OnApplicationFocus", hasFocus, false); }

		static void SendToRunning(string message, object arg = null, bool started = true)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_OnEnabled && (mb.m_Started || !started) && !mb.m_Destroyed)
					Messages.Send(mb, message, arg);
		}

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
			Errors.Add(e);
		}

		// Coroutines: a yielded null or any other object waits one frame, WaitForSeconds the time, a Coroutine or
		// IEnumerator until that routine is done, WaitForEndOfFrame the end of the frame.
		internal static void Advance(Coroutine co)
		{
			bool more;
			try
			{
				more = co.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more || co.m_Done)
			{
				co.m_Done = true;
				// A routine waiting on this one goes on at once.
				if (!more)
					foreach (Coroutine waiting in s_Coroutines.ToArray())
						if (waiting.m_Nested == co && !waiting.m_Done)
							Advance(waiting);
				return;
			}
			object current = co.m_Routine.Current;
			co.m_Wait = Coroutine.Wait.Frame;
			co.m_ResumeFrame = s_Frame + 1;
			co.m_Nested = null;
			co.m_OwnsNested = false;
			switch (current)
			{
				case WaitForSeconds w:
					co.m_Wait = Coroutine.Wait.Seconds;
					co.m_WakeTime = Time.s_Time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					co.m_Wait = Coroutine.Wait.EndOfFrame;
					co.m_ResumeFrame = s_Phase == Phase.Update ? s_Frame : s_Frame + 1;
					break;
				case Coroutine nested:
					co.m_Wait = Coroutine.Wait.Routine;
					co.m_Nested = nested;
					break;
				case IEnumerator routine:
					co.m_Wait = Coroutine.Wait.Routine;
					co.m_Nested = co.m_Owner.StartCoroutine(routine);
					co.m_OwnsNested = true;
					break;
			}
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					continue;
				}
				bool ready = co.m_Wait switch
				{
					Coroutine.Wait.Frame => phase == Coroutine.Wait.Frame && s_Frame >= co.m_ResumeFrame,
					Coroutine.Wait.Seconds => phase == Coroutine.Wait.Frame && s_Frame >= co.m_ResumeFrame && Time.s_Time + Epsilon >= co.m_WakeTime,
					Coroutine.Wait.Routine => phase == Coroutine.Wait.Frame && (co.m_Nested == null || co.m_Nested.m_Done),
					_ => phase == Coroutine.Wait.EndOfFrame && s_Frame >= co.m_ResumeFrame,
				};
				if (ready)
					Advance(co);
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && !co.m_Done && (match == null || match(co)))
					Stop(co);
		}

		static void Stop(Coroutine co)
		{
			co.m_Done = true;
			if (co.m_OwnsNested && co.m_Nested != null)
				Stop(co.m_Nested);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			s_Invokes.Add(new Invocation { Owner = owner, Name = name, Next = Time.s_Time + time, Rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (Invocation i in s_Invokes)
				if (i.Owner == (object)owner && (name == null || i.Name == name))
					i.Cancelled = true;
		}

		/// <summary>Due Invokes; a repeating one fires as many times as are due.</summary>
		static void RunInvokes()
		{
			foreach (Invocation i in s_Invokes.ToArray())
				while (!i.Cancelled && Time.s_Time + Epsilon >= i.Next)
				{
					if (i.Owner.m_Destroyed)
					{
						i.Cancelled = true;
						break;
					}
					if (i.Rate > 0f)
						i.Next += i.Rate;
					else
						i.Cancelled = true;
					Messages m = Messages.Find(i.Owner.GetType(), i.Name);
					if (m == null)
					{
						Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Name + " couldn't be called.");
						i.Cancelled = true;
					}
					else
						m.Call(i.Owner, null);
				}
			s_Invokes.RemoveAll(i => i.Cancelled);
		}

		/// <summary>OnDisable, then OnDestroy (for awoken behaviours); the object then equals null.</summary>
		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed)
				return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			var objects = new List<GameObject>();
			var components = new List<Component>();
			if (o is GameObject go)
				Collect(go, objects, components);
			else if (o is Component c)
				components.Add(c);
			foreach (Component c in components)
				if (c is MonoBehaviour mb)
				{
					mb.Disable();
					StopCoroutines(mb, null);
					CancelInvokes(mb, null);
				}
			foreach (Component c in components)
				if (c is MonoBehaviour mb && mb.m_Awoken)
					Messages.Send(mb, "OnDestroy", null);
			if (o is GameObject root)
				root.m_Transform.m_Parent?.m_Children.Remove(root.m_Transform);
			else if (o is Component c)
				c.m_GameObject?.m_Components.Remove(c);
			foreach (GameObject g in objects)
			{
				g.m_Destroyed = true;
				g.m_Live = false;
			}
			foreach (Component c in components)
				c.m_Destroyed = true;
			o.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> objects, List<Component> components)
		{
			objects.Add(go);
			components.AddRange(go.m_Components);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.m_GameObject, objects, components);
		}

		/// <summary>Drops destroyed objects from the world's lists.</summary>
		internal static void Compact()
		{
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
			s_Behaviours.RemoveAll(c => c.m_Destroyed);
		}
	}
}
