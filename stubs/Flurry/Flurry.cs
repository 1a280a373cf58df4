// Stand-in for the Flurry analytics plugin (namespace Analytics: MonoSingleton<T>, Flurry, LogLevel):
// logged events are kept in order in Flurry.Events (name and parameters) and written to the console;
// StartSession keeps the Android key in Flurry.SessionApiKey. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public enum LogLevel
	{
		All
	}

	/// <summary>A component made on first use of Instance, on its own object that survives scene loads.</summary>
	public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T _instance;

		static MonoSingleton()
		{
			EngineHost.OnReset += () => _instance = null;
		}

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
				return _instance;
			}
		}
	}

	public sealed class Flurry : MonoSingleton<Flurry>
	{
		public class LoggedEvent
		{
			public readonly string Name;
			public readonly Dictionary<string, string> Parameters;

			public LoggedEvent(string name, Dictionary<string, string> parameters)
			{
				Name = name;
				Parameters = parameters;
			}
		}

		/// <summary>Every event logged since the last EngineHost.Reset, oldest first (for tests).</summary>
		public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

		/// <summary>The Android key of the started session; null before StartSession (for tests).</summary>
		public static string SessionApiKey;

		static Flurry()
		{
			EngineHost.OnReset += () =>
			{
				Events.Clear();
				SessionApiKey = null;
			};
		}

		public void SetLogLevel(LogLevel level)
		{
			// The console gets every event, as at LogLevel.All, the only level the game sets.
		}

		public void StartSession(string apiKeyIOS, string apiKeyAndroid)
		{
			SessionApiKey = apiKeyAndroid;
			Console.WriteLine("Flurry session started: " + apiKeyAndroid);
		}

		public void LogEvent(string eventName)
		{
			LogEvent(eventName, null);
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Events.Add(new LoggedEvent(eventName, parameters));
			Console.WriteLine("Flurry event: " + eventName +
				(parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + ": " + p.Value)) + "}"));
		}
	}
}
