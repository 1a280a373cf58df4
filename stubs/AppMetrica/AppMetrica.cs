// Stand-in for the AppMetrica analytics SDK: reported events are kept in order in AppMetrica.Events
// (name and parameters, as the game passed them) and written to the console. Nothing is sent anywhere.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppMetrica
{
	public class ReportedEvent
	{
		public readonly string Name;
		public readonly Hashtable Parameters;

		public ReportedEvent(string name, Hashtable parameters)
		{
			Name = name;
			Parameters = parameters;
		}
	}

	public static readonly AppMetrica Instance = new AppMetrica();

	/// <summary>Every event reported since the last EngineHost.Reset, oldest first (for tests).</summary>
	public static readonly List<ReportedEvent> Events = new List<ReportedEvent>();

	static AppMetrica()
	{
		EngineHost.OnReset += Events.Clear;
	}

	public void ReportEvent(string message, Hashtable parameters)
	{
		Events.Add(new ReportedEvent(message, parameters));
		Console.WriteLine("AppMetrica event: " + message + " " + Format(parameters));
	}

	// {"b": {"c": "d"}} style, for the console.
	private static string Format(object value)
	{
		var table = value as Hashtable;
		if (table == null)
			return "\"" + value + "\"";
		return "{" + string.Join(", ", table.Keys.Cast<object>().Select(k => "\"" + k + "\": " + Format(table[k]))) + "}";
	}
}
