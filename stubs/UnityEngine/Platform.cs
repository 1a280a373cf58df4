// Stands in for the Unity engine: the device and platform (Application, Input, Screen, SystemInfo, Handheld, WWW),
// Debug, enums, attributes and UnityEvent (inspector links copied by Instantiate, run-time listeners not). Nothing is
// sent or shown: calls are recorded where the host can read them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public partial class Application
	{
		public static RuntimePlatform platform { get; set; }
		public static NetworkReachability internetReachability { get; set; }
		public static SystemLanguage systemLanguage { get; set; }
		public static string version { get; set; }

		/// <summary>Host only: the addresses given to OpenURL, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>Host only: whether Quit was called.</summary>
		public static bool QuitCalled { get; private set; }

		static Application() { Reset(); }

		public static void OpenURL(string url) { OpenedUrls.Add(url); }

		public static void Quit() { QuitCalled = true; }

		internal static void Reset()
		{
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			systemLanguage = SystemLanguage.English;
			version = "1.0";
			OpenedUrls.Clear();
			QuitCalled = false;
		}
	}

	/// <summary>One pointer (mouse or single touch) and keys, set by the host. Down and Up are true during the
	/// first frame step after the change.</summary>
	public partial class Input
	{
		static Vector3 s_Position;
		static bool s_Pressed, s_PendingDown, s_PendingUp, s_Down, s_Up;
		static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>(), s_Keys = new HashSet<KeyCode>();

		/// <summary>Host only.</summary>
		public static void SetPointer(Vector3 screenPosition, bool pressed)
		{
			s_Position = screenPosition;
			if (pressed != s_Pressed)
			{
				s_Pressed = pressed;
				if (pressed)
					s_PendingDown = true;
				else
					s_PendingUp = true;
			}
		}

		/// <summary>Host only: the key is down during the next frame step.</summary>
		public static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			s_Down = s_PendingDown;
			s_Up = s_PendingUp;
			s_PendingDown = s_PendingUp = false;
			(s_Keys, s_PendingKeys) = (s_PendingKeys, s_Keys);
			s_PendingKeys.Clear();
		}

		internal static void Reset()
		{
			s_Position = Vector3.zero;
			s_Pressed = s_PendingDown = s_PendingUp = s_Down = s_Up = false;
			s_Keys.Clear();
			s_PendingKeys.Clear();
		}

		public static Vector3 mousePosition { get { return s_Position; } }
		public static int touchCount { get { return s_Pressed ? 1 : 0; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
	}

	public partial class Screen
	{
		/// <summary>Settable by the host; 1920x1080 by default.</summary>
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

		internal static void Reset()
		{
			width = 1920;
			height = 1080;
		}
	}

	public partial class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public partial class Handheld
	{
		/// <summary>Host only: the paths given to PlayFullScreenMovie, in order.</summary>
		public static readonly List<string> PlayedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full,
			FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
		{
			PlayedMovies.Add(path);
			return true;
		}
	}

	/// <summary>A web request that sends nothing: recorded in Sent, and done at once with empty text.</summary>
	public partial class WWW
	{
		/// <summary>Host only: every request made, in order.</summary>
		public static readonly List<WWW> Sent = new List<WWW>();

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			Form = form;
			Sent.Add(this);
		}

		public string url { get; }
		/// <summary>Host only: the form posted, if any.</summary>
		public WWWForm Form { get; }
		public bool isDone { get { return true; } }
		public string text { get { return ""; } }
		public string error { get { return null; } }
	}

	public partial class WWWForm
	{
		/// <summary>Host only: the fields added, in order.</summary>
		public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>To the console.</summary>
	public partial class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage
	{
		Arabic = 1, Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21, Portuguese = 28, Russian = 30,
		Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed partial class SerializeField : Attribute { }

	public abstract partial class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed partial class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public partial class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>Persistent calls, made as the inspector makes them (a target object and its method, serialized, so
	/// Instantiate copies them and points those that target the copied tree at the copies), then listeners added
	/// at run time (not serialized, so Instantiate does not copy them, as in Unity).</summary>
	[Serializable]
	public partial class UnityEvent
	{
		[Serializable]
		class PersistentCall
		{
			public Object m_Target;
			public string m_MethodName;
		}

		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		/// <summary>Host only: a persistent call to a parameterless method of a UnityEngine.Object, as the inspector links it.</summary>
		public void AddPersistentListener(UnityAction call)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
		}

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }

		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

		/// <summary>The persistent calls whose target still exists, then the run-time listeners.</summary>
		public void Invoke()
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray())
				if (p.m_Target)
					((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), p.m_Target, p.m_MethodName))();
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>Only so that the namespace exists: the game imports it and uses nothing from it.</summary>
	public static partial class Placeholder { }
}
