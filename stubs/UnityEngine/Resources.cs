// Stands in for the Unity engine: Resources (host-registered assets, text files, blank art), the asset types, and
// SceneManager (scenes are builders that the host registers).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset() : this("") { }

		public TextAsset(string text) { m_Text = text; }

		public string text { get { return m_Text; } }
	}

	public partial class Texture : Object { }

	public partial class Sprite : Object { }

	public partial class AudioClip : Object
	{
		public float length { get; set; }
	}

	public partial class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }

		public float progress { get { return 1f; } }
	}

	public partial class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".bytes" };

		/// <summary>Host only: what Load returns for that path (prefabs, textures...).</summary>
		public static void Register(string path, Object asset) { s_Assets[path] = asset; }

		internal static void Reset() { s_Assets.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>A registered asset; else a text file under Resources/ in the output folder as a TextAsset; else
		/// a blank placeholder for art (Texture, Sprite, AudioClip, AnimationClip); else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Assets.TryGetValue(path, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string extension in s_TextExtensions)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
					if (File.Exists(file))
						return Keep(path, new TextAsset(File.ReadAllText(file)));
				}
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance) || typeof(Sprite).IsAssignableFrom(systemTypeInstance)
				|| typeof(AudioClip).IsAssignableFrom(systemTypeInstance) || typeof(AnimationClip).IsAssignableFrom(systemTypeInstance))
				return Keep(path, (Object)Activator.CreateInstance(systemTypeInstance, true));
			return null;
		}

		static Object Keep(string path, Object asset)
		{
			asset.name = Path.GetFileName(path);
			s_Assets[path] = asset;
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		internal Scene(string name) { this.name = name; }

		public string name { get; }
	}

	public partial class SceneManager
	{
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		internal static string s_Active = "";
		static string s_Pending;

		/// <summary>Host only: LoadScene(name) runs this builder after clearing the scene; names not registered are
		/// scenes not in the build.</summary>
		public static void RegisterScene(string name, Action build) { s_Builders[name] = build; }

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		/// <summary>Applied at the start of the next frame step.</summary>
		public static void LoadScene(string sceneName) { s_Pending = sceneName; }

		internal static void Reset()
		{
			s_Builders.Clear();
			s_Active = "";
			s_Pending = null;
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, names the scene, runs its builder. A name
		/// that no builder was registered for is a scene not in the build: logged, and the current scene stays.</summary>
		internal static void ApplyPending()
		{
			string name = s_Pending;
			if (name == null)
				return;
			s_Pending = null;
			if (!s_Builders.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the build.");
				return;
			}
			foreach (GameObject go in EngineHost.s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent is null && go.m_Place == GameObject.Place.Scene)
					EngineHost.DestroyNow(go);
			EngineHost.Compact();
			s_Active = name;
			build();
		}
	}
}
