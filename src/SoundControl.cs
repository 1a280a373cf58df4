/*
 * Keeps the sound and music toggles, their sprites and sliders, and SoundManager's mute flags and
 * volumes in step. The on/off states are static, so every instance shares them. Dragging a slider
 * to zero turns its channel off, and dragging it up from zero turns it back on.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    public string SoundOnSprite;
    public string SoundOffSprite;
    public string MusicOnSprite;
    public string MusicOffSprite;

    public UISprite Sprite;
    public UISprite MusicSprite;

    public static bool SoundState = true;
    public static bool MusicState = true;
    public UISlider MusicSlider;
    public UISlider SoundSlider;
    private float _musicLength;
    private float _musicTimer;


    public void Awake()
    {
        // Init waits 2 seconds before reading SoundManager's mute flags.
        Invoke("Init", 2f);
    }

    #region Общие методы //

    private void Init()
    {
        SoundState = !SoundManager.Instance.SoundMute;
        MusicState = !SoundManager.Instance.MusicMute;

        Sprite.spriteName = SoundState ? SoundOnSprite : SoundOffSprite;
        MusicSprite.spriteName = MusicState ? MusicOnSprite : MusicOffSprite;
        // The sliders are set to 1 or 0 from the mute flags alone.
        SoundSlider.value = SoundState ? 1 : 0;
        MusicSlider.value = MusicState ? 1 : 0;
    }

    #endregion //

    #region Sound Switcher //

    public void SoundTurn()
    {
        SoundState = !SoundState;
        Sprite.spriteName = SoundState ? SoundOnSprite : SoundOffSprite;
        SoundSlider.value = SoundState ? 1 : 0;
        SoundManager.Instance.MuteSound(!SoundState);
        if (!SoundState) AppmetricaLogEvent.Log2StepsEvent("Other", "off_sound", "off_in_game");
    }

    #endregion //'

    #region Music Switcher //

    public void MusicTurn()
    {
        MusicState = !MusicState;
        MusicSprite.spriteName = MusicState ? MusicOnSprite : MusicOffSprite;
        MusicSlider.value = MusicState ? 1 : 0;
        SoundManager.Instance.MuteMusic(!MusicState);
    }

    #endregion //

    #region Sound Slider //

    public void OnSoundSlider()
    {
        SoundManager.Instance.SfxSource.volume = SoundSlider.value;
        SoundManager.Instance.VoiceSource.volume = SoundSlider.value;

        // Toggles only when volume and state disagree, so if the slider write in SoundTurn reports
        // back here it does not toggle again.
        if ((SoundManager.Instance.SfxSource.volume <= 0 && SoundState) ||
            SoundManager.Instance.SfxSource.volume > 0 && !SoundState)
            SoundTurn();
    }

    #endregion //

    #region Music Slider //

    public void OnMusicSlider()
    {
        // Music plays at one sixth of the slider, so a full slider gives about 0.167; a slider
        // below 0.006 puts the volume under 0.001, which counts as off.
        SoundManager.Instance.MusicSource.volume = MusicSlider.value / 6;

        if ((SoundManager.Instance.MusicSource.volume <= 0.001 && MusicState) ||
            SoundManager.Instance.MusicSource.volume > 0 && !MusicState)
            MusicTurn();
    }

    #endregion //
}
