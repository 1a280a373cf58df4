using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Analytics;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

// Options, buttons, the back key, the rating panel, analytics and remote config.
public class SettingsTests
{
	public SettingsTests() { EngineHost.Reset(); }

	// The options read the saved mute flags; the toggles and sliders mute, unmute and set the volumes.
	[Fact]
	public void SoundAndMusicTogglesAndSlidersMuteAndSetTheVolumes()
	{
		PlayerPrefs.SetInt(PlayerPrefsConstants.SOUND_CONTROL, 0);
		ServiceScene x = ServiceScene.Load();
		MainScene s = x.S;
		SoundControl c = x.SoundControl;
		s.OptionsPanel.SetActive(true);
		Player.Wait(2.1f);
		Assert.Equal("sound_off", c.Sprite.spriteName);
		Assert.Equal(0f, c.SoundSlider.value);
		Assert.Equal("music_on", c.MusicSprite.spriteName);

		c.SoundTurn();
		Assert.False(s.Sound.SoundMute);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsConstants.SOUND_CONTROL));
		// Each slider is pressed at its middle (0.5) and dragged: a pixel is a thousandth.
		Player.Press(c.SoundSlider.gameObject);
		Player.MoveBy(new Vector3(-500f, 0f));
		Player.Release();
		Assert.True(s.Sound.SoundMute);
		Assert.Equal("sound_off", c.Sprite.spriteName);
		Assert.Equal(0f, s.Sound.VoiceSource.volume);
		Assert.Equal("off_in_game", (string)AppMetrica.Events.Single(e => e.Name == "Other").Parameters["off_sound"]);
		Player.Press(c.SoundSlider.gameObject);
		Player.MoveBy(new Vector3(-100f, 0f));
		Player.Release();
		Assert.False(s.Sound.SoundMute);
		Assert.Equal(0.4f, s.Sound.SfxSource.volume);

		Player.Press(c.MusicSlider.gameObject);
		Assert.Equal(0.5f / 6, s.Sound.MusicSource.volume, 4);
		Assert.True(s.Sound.MusicSource.isPlaying);
		Player.MoveBy(new Vector3(-497f, 0f));
		Player.Release();
		Assert.True(s.Sound.MusicMute);
		Assert.False(s.Sound.MusicSource.isPlaying);
		c.MusicTurn();
		Assert.True(s.Sound.MusicSource.isPlaying);
		Assert.Equal(1f, c.MusicSlider.value);
		Assert.Empty(EngineHost.Errors);
	}

	// A button of the credits panel: its events on press and click, the button sound, the panel closed.
	[Fact]
	public void TheCreditsCloseButtonSoundsAndClosesThePanel()
	{
		ServiceScene x = ServiceScene.Load();
		Player.Wait(1f);
		x.TeamPanel.SetActive(true);
		var events = new List<string>();
		x.TeamCloseButton.OnPressEvent.AddListener(() => events.Add("press"));
		x.TeamCloseButton.OnUnPressEvent.AddListener(() => events.Add("release"));
		Player.Click(x.TeamCloseButton.gameObject);
		Assert.Equal(new[] { "press", "release" }, events);
		Assert.Equal("any_button_pressed", x.S.Sound.SfxSource.clip.name);
		Assert.True(x.TeamPanel == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The back key closes one overlay a press (the store, then the options), abandons the round from the
	// healing screen, and quits from home.
	[Fact]
	public void TheBackKeyClosesOverlaysThenLeavesTheScreen()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		s.IABPanel.OpenStore();
		s.OptionsPanel.SetActive(true);
		Back();
		Assert.False(s.IAPanel.activeSelf);
		Assert.True(s.OptionsPanel.activeSelf);
		Back();
		Assert.False(s.OptionsPanel.activeSelf);

		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
		Back();
		Assert.True(Player.WaitFor(() => s.HomeScreen.gameObject.activeSelf && s.Idle));
		Assert.False(s.HealingScreen.gameObject.activeSelf);
		Assert.False(Application.QuitCalled);
		Back();
		Assert.True(Application.QuitCalled);
		Assert.Empty(EngineHost.Errors);
	}

	static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Player.Step();
	}

	// The button waits for a vote; four or five stars give 100 coins and open the store page.
	[Fact]
	public void AGoodRatingGivesCoinsAndOpensTheStorePage()
	{
		ServiceScene x = ServiceScene.Load();
		Player.Wait(1f);
		x.Voting.gameObject.SetActive(true);
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(1.1f);
		Assert.Equal(15, x.S.Coins.GetCoinsAmount());
		Assert.True(x.Voting.gameObject.activeSelf);

		x.Voting.Voting(5);
		Assert.All(x.Voting.Stars, st => Assert.Equal("star_on", st.spriteName));
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(1.1f);
		Assert.Equal(15 + 100, x.S.Coins.GetCoinsAmount());
		Assert.Equal(new[] { "https://store.example/game" }, Application.OpenedUrls);
		Assert.Equal(new[] { "5_stars", "Go_to_GP" }, AppMetrica.Events.Where(e => e.Name == "Voting").Select(e => (string)e.Parameters["Vote1"]));
		Assert.Null(x.S.AnimalRotation.VotingPanel);
		Assert.True(x.Voting == null);
		Assert.Empty(EngineHost.Errors);
	}

	// The rating panel is offered on the home screen after a completed round, once.
	[Fact]
	public void TheRatingPanelIsOfferedAfterARound()
	{
		GameObject panel = null;
		MainScene s = Clinic.Open(1, m => { Clinic.Flu(m); panel = m.AnimalRotation.VotingPanel = Make.Hidden("VotingPanel", m.Root.transform); });
		RewardTests.ToChests(s);
		s.Chest.ToCongratzPanel();
		Assert.True(Player.WaitFor(() => s.PresentsScreen.gameObject.activeSelf && s.Idle));
		Assert.False(panel.activeSelf);
		Player.Click(s.PresentsHomeButton.gameObject);
		Assert.True(Player.WaitFor(() => panel.activeSelf));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsConstants.VOTING_FLAG));
		Assert.Empty(EngineHost.Errors);
	}

	// Three stars lead to the feedback form; its text is sent (and rewarded again) only from three characters.
	[Theory]
	[InlineData("ab", false)]
	[InlineData("abc", true)]
	public void ABadRatingSendsTheFeedbackOnlyFromThreeCharacters(string text, bool sent)
	{
		ServiceScene x = ServiceScene.Load();
		Player.Wait(1f);
		x.Voting.gameObject.SetActive(true);
		x.Voting.Voting(3);
		Assert.Equal(new[] { "star_on", "star_on", "star_on", "star_off", "star_off" }, x.Voting.Stars.Select(st => st.spriteName));
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(0.6f);
		Assert.True(x.Voting.FeedbackPanel.activeSelf);
		Assert.False(x.Voting.RatePanel.activeSelf);

		x.Voting.InputLabel.value = text;
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(1.1f);
		Assert.False(x.Voting.gameObject.activeSelf);
		Assert.Empty(Application.OpenedUrls);
		Assert.Equal(sent ? 1 : 0, WWW.Sent.Count);
		Assert.Equal(15 + 100 + (sent ? 103 : 0), x.S.Coins.GetCoinsAmount());
		if (sent)
			Assert.StartsWith("abc<br>", WWW.Sent[0].Form.Fields.Single(f => f.Key == "body").Value);
		Assert.Empty(EngineHost.Errors);
	}

	// A second click during the fade to the feedback form is not taken as a good rating.
	[Fact]
	public void ASecondClickDuringTheFadeKeepsTheFeedbackForm()
	{
		ServiceScene x = ServiceScene.Load();
		Player.Wait(1f);
		x.Voting.gameObject.SetActive(true);
		x.Voting.Voting(2);
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(0.1f);
		Player.Click(x.VotingButton.gameObject);
		Player.Wait(1.1f);
		Assert.True(x.Voting.FeedbackPanel.activeSelf);
		Assert.Empty(Application.OpenedUrls);
		Assert.Equal(15, x.S.Coins.GetCoinsAmount());
		Assert.Empty(EngineHost.Errors);
	}

	// The three event forms nest their steps; the component reports on each enable; Flurry's session starts.
	[Fact]
	public void AnalyticsEventsNestTheirStepsAndTheSessionsStart()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Step();
		Assert.Equal("flurry-android-key", Flurry.SessionApiKey);
		AppMetrica.Events.Clear();
		AppmetricaLogEvent.Log2StepsEvent("a", "b");
		AppmetricaLogEvent.Log3StepsEvent("a", "b", "c", "d");
		AppmetricaLogEvent.Log4StepsEvent("a", "b", "c", "e", "f");
		var log = Make.Hidden("Logger", s.Root.transform).AddComponent<AppmetricaLogEvent>();
		log.Event = "g";
		log.Field2 = "h";
		log.Data2 = "i";
		log.gameObject.SetActive(true);
		log.gameObject.SetActive(false);
		log.gameObject.SetActive(true);

		var e = AppMetrica.Events;
		Assert.Equal(new[] { "a", "a", "a", "g", "g" }, e.Select(v => v.Name));
		Assert.Equal("", e[0].Parameters["b"]);
		Assert.Equal("d", ((Hashtable)e[1].Parameters["b"])["c"]);
		Assert.Equal("f", ((Hashtable)((Hashtable)e[2].Parameters["b"])["c"])["e"]);
		Assert.Equal("i", e[4].Parameters["h"]);
	}

	// Remote config fetched (its completion on a worker thread) switches the mini-games promo on; its link
	// is the default one the server did not change.
	[Fact]
	public void FetchedRemoteConfigShowsThePromo()
	{
		FirebaseRemoteConfig.ServerValues = new Dictionary<string, object> { { "minigames_isenabled_bool", "true" }, { "minigames_header_string", "New games" } };
		MainScene s = ServiceScene.Load().S;
		Assert.True(SpinWait.SpinUntil(() => { Player.Step(); return s.ArtVote.Promo.activeSelf; }, 5000));
		Assert.Equal("New games", s.ArtVote.Header.text);
		s.ArtVote.OnPromoClick();
		Assert.StartsWith("https://play.google.com/", Application.OpenedUrls.Single());
		Assert.Empty(EngineHost.Errors);
	}
}
