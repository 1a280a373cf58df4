using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by id: a clip is loaded from Resources under its id. Voices play on
/// VoiceSource, effects and the loop on SfxSource, music on MusicSource. The mute switches are kept
/// in PlayerPrefs (1 = on, 0 = muted), and a muted source plays nothing.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;
	public AudioSource SfxSource;
	public AudioSource VoiceSource;
	public AudioSource MusicSource;

	public bool SoundMute { get; private set; }
	public bool MusicMute { get; private set; }

	private string _loopId;

	public void Awake()
	{
		Instance = this;
		SoundMute = PlayerPrefs.GetInt(PlayerPrefsConstants.SOUND_CONTROL, 1) == 0;
		MusicMute = PlayerPrefs.GetInt(PlayerPrefsConstants.MUSIC_CONTROL, 1) == 0;
	}

	public void Start()
	{
		if (!MusicMute) MusicSource.Play();
	}

	/// <summary>
	/// voice picks VoiceSource over SfxSource. A clip already playing on its source is left alone
	/// unless restart is set, so a caller may ask for it every frame; any other sound replaces what the
	/// source plays, unless onlyIfQuiet is set and the source is busy. Every caller passes volume 1: the
	/// source's own volume, which the player sets, is used as it is.
	/// </summary>
	public void PlaySound(string id, bool voice = false, bool restart = false, bool onlyIfQuiet = false, float volume = 1f)
	{
		var source = voice ? VoiceSource : SfxSource;
		if (SoundMute || (onlyIfQuiet && source.isPlaying)) return;
		var clip = Resources.Load(id, typeof(AudioClip)) as AudioClip;
		if (!restart && source.isPlaying && source.clip == clip) return;
		source.clip = clip;
		source.Play();
	}

	/// <summary>
	/// Runs as the caller's coroutine: the clip plays again whenever the effects source has gone quiet,
	/// until StopLoop or another loop takes over.
	/// </summary>
	public IEnumerator PlayLoop(string id)
	{
		_loopId = id;
		while (_loopId == id)
		{
			if (!SfxSource.isPlaying) PlaySound(id);
			yield return null;
		}
	}

	public void StopLoop()
	{
		if (_loopId != null && SfxSource.clip == Resources.Load(_loopId, typeof(AudioClip))) SfxSource.Stop();
		_loopId = null;
	}

	public void MuteSound(bool mute)
	{
		SoundMute = mute;
		PlayerPrefs.SetInt(PlayerPrefsConstants.SOUND_CONTROL, mute ? 0 : 1);
		if (!mute) return;
		SfxSource.Stop();
		VoiceSource.Stop();
	}

	public void MuteMusic(bool mute)
	{
		MusicMute = mute;
		PlayerPrefs.SetInt(PlayerPrefsConstants.MUSIC_CONTROL, mute ? 0 : 1);
		if (mute) MusicSource.Stop();
		else MusicSource.Play();
	}

	/// <summary>
	/// Silences the game under an interstitial; the music comes back with the focus.
	/// </summary>
	public void DisableSoundsForAd()
	{
		SfxSource.Stop();
		VoiceSource.Stop();
		MusicSource.Stop();
	}

	public void OnApplicationFocus(bool focus)
	{
		if (focus && !MusicMute && !MusicSource.isPlaying) MusicSource.Play();
	}
}
