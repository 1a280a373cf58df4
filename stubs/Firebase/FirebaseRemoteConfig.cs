// Stand-in for Firebase Remote Config (static API): there is no server here. Values are the defaults given to
// SetDefaults; FetchAsync completes at once with LastFetchStatus.Failure (reason Error), unless a test has put
// values in FirebaseRemoteConfig.ServerValues: then the fetch succeeds with a copy of them, which
// ActivateFetched makes current.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus
	{
		Success,
		Failure,
		Pending
	}

	public enum FetchFailureReason
	{
		Error,
		Throttled
	}

	public class ConfigSettings
	{
		public bool IsDeveloperMode { get; set; }
	}

	public class ConfigInfo
	{
		public LastFetchStatus LastFetchStatus { get; }
		public FetchFailureReason LastFetchFailureReason { get; }
		public DateTime ThrottledEndTime { get; }

		internal ConfigInfo(LastFetchStatus status, FetchFailureReason reason)
		{
			LastFetchStatus = status;
			LastFetchFailureReason = reason;
		}
	}

	public struct ConfigValue
	{
		private readonly object _value;

		internal ConfigValue(object value)
		{
			_value = value;
		}

		public string StringValue
		{
			get { return Convert.ToString(_value, CultureInfo.InvariantCulture) ?? ""; }
		}

		public bool BooleanValue
		{
			get
			{
				bool value;
				return bool.TryParse(StringValue, out value) && value;
			}
		}
	}

	public static class FirebaseRemoteConfig
	{
		/// <summary>Test only: what a fetch brings back; null (the default) means no server, so fetches fail.</summary>
		public static IDictionary<string, object> ServerValues;

		private static Dictionary<string, object> _defaults = new Dictionary<string, object>();
		private static Dictionary<string, object> _active = new Dictionary<string, object>();
		private static Dictionary<string, object> _fetched;

		static FirebaseRemoteConfig()
		{
			EngineHost.OnReset += () =>
			{
				ServerValues = null;
				_defaults = new Dictionary<string, object>();
				_active = new Dictionary<string, object>();
				_fetched = null;
				Settings = null;
				Info = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error);
			};
		}

		public static ConfigSettings Settings { get; set; }

		public static ConfigInfo Info { get; private set; } = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error);

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			_defaults = new Dictionary<string, object>(defaults);
		}

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			if (ServerValues == null)
			{
				Info = new ConfigInfo(LastFetchStatus.Failure, FetchFailureReason.Error);
			}
			else
			{
				_fetched = new Dictionary<string, object>(ServerValues);
				Info = new ConfigInfo(LastFetchStatus.Success, FetchFailureReason.Error);
			}
			return Task.CompletedTask;
		}

		/// <summary>Makes the last fetched values current; false when nothing new was fetched.</summary>
		public static bool ActivateFetched()
		{
			var fetched = _fetched;
			if (fetched == null)
				return false;
			_fetched = null;
			_active = fetched;
			return true;
		}

		/// <summary>The current (activated) value of the key, else its default, else an empty value.</summary>
		public static ConfigValue GetValue(string key)
		{
			object value;
			if (_active.TryGetValue(key, out value) || _defaults.TryGetValue(key, out value))
				return new ConfigValue(value);
			return new ConfigValue(null);
		}
	}
}
