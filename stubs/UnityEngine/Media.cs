// Stands in for the Unity engine: Camera (world units are screen pixels), Animation, AudioSource and
// ParticleSystem. Nothing is drawn or heard; what plays is kept as state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera tagged "MainCamera" on an active object, as in Unity.</summary>
		public static Camera main
		{
			get
			{
				foreach (Component c in EngineHost.s_Components)
					if (c is Camera cam && cam.enabled && !c.m_Destroyed && c.m_GameObject.m_Live && c.m_GameObject.CompareTag("MainCamera"))
						return cam;
				return null;
			}
		}

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		/// <summary>One to one, the world origin at the screen centre.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x + Screen.width * 0.5f, position.y + Screen.height * 0.5f, position.z);
		}
	}

	public partial class AnimationClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>Plays by name: Played records each name; isPlaying holds until the clip's length has passed (the
	/// clip is known by name only when it is the Animation's clip).</summary>
	public partial class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Clip;
		[SerializeField] bool m_PlayAutomatically = true;
		double m_End = double.NegativeInfinity;

		/// <summary>Host only: the names played, in order.</summary>
		[NonSerialized] public List<string> Played = new List<string>();

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		public bool isPlaying { get { return Time.s_Time < m_End; } }

		internal override void SetLive(bool live)
		{
			if (live && m_PlayAutomatically && m_Clip && enabled)
				Play();
		}

		public bool Play() { return Play(m_Clip ? m_Clip.name : ""); }

		public bool Play(string animation)
		{
			Played.Add(animation);
			m_End = Time.s_Time + (m_Clip && m_Clip.name == animation ? m_Clip.length : 0f);
			return true;
		}

		public void Stop() { m_End = double.NegativeInfinity; }
	}

	public partial class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Mute, m_Loop;
		bool m_Playing;
		double m_End;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		/// <summary>From Play until Stop, or until the clip's length has passed when not looping.</summary>
		public bool isPlaying { get { return m_Playing && (m_Loop || Time.s_Time < m_End); } }

		public void Play()
		{
			m_Playing = m_Clip;
			m_End = Time.s_Time + (m_Clip ? m_Clip.length : 0f);
		}

		public void Stop() { m_Playing = false; }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public partial class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}
}
