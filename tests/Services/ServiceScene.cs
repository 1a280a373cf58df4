// The Main scene of MainScene with the panels that the store, push, settings and rating tests open (their
// prefabs and objects as the scene holds them), a small text table, and a returning player's prefs.
using UnityEngine;

public class ServiceScene
{
	/// <summary>
	/// S holds the loaded scene; the other fields keep the added rating, sound and credits objects
	/// so tests reach them directly.
	/// </summary>
	public MainScene S;
	public VotingScript Voting;
	public UIEventButton VotingButton;
	public SoundControl SoundControl;
	public GameObject TeamPanel;
	public UIEventButton TeamCloseButton;

	public static ServiceScene Load()
	{
		// The text table is registered before the scene loads. Its push texts carry the
		// @character's_name token, which the push tests see filled in, as in "bear is still ill".
		Resources.Register("Localization", new TextAsset("KEY,English\npush_title,Doctor\n" +
			"push_DailyCandyPush,@character's_name candy is waiting\npush_OnHealingBrake,@character's_name is still ill"));
		Round.SeedReturningPlayer();
		var x = new ServiceScene();
		// MainScene.Load runs Add on the scene while building it, so x must exist first for Add to
		// fill its fields.
		x.S = MainScene.Load(x.Add);
		return x;
	}

	void Add(MainScene s)
	{
		Make.Prefab(s.HealingProcess.FullVersionBannerPath).AddComponent<FullVersionBannerScript>();
		s.IAPanel.AddComponent<StorePanelScript>();
		GameObject candy = Make.Prefab("Panels/CandyPush");
		// The Coins label is where the push tests read the candy amount, such as "500" or "2000".
		candy.AddComponent<CandyPushPanelScript>().Coins = Make.Add<UILabel>("Coins", candy.transform);
		s.AnimalRotation.CandyPushPanel = candy;

		// The rating panel starts hidden; tests activate it themselves, or expect the home screen
		// to show it after a round.
		GameObject v = s.AnimalRotation.VotingPanel = Make.Hidden("VotingPanel", s.Root.transform);
		Voting = v.AddComponent<VotingScript>();
		Voting.RatePanel = Make.Object("Rate", v.transform);
		// Five star sprites, lit from the first one, so Voting(3) shows three on and two off.
		Voting.Stars = Make.Sprites(Voting.RatePanel.transform, "Star", 5, true);
		Voting.EnabledStarSprite = "star_on";
		Voting.DisabledStarSprite = "star_off";
		Voting.LikeGameUrl = "https://store.example/game";
		Voting.FeedbackPanel = Make.Hidden("Feedback", v.transform);
		Voting.InputLabel = Make.Add<UIInput>("Input", Voting.FeedbackPanel.transform);
		// A click calls Voting.OnButtonClick; its "Rate" label is visible and the "Send" one
		// hidden until the feedback form.
		VotingButton = Make.EventButton("Button", v.transform, new Vector3(0f, -460f), Voting.OnButtonClick, 60);
		VotingButton.gameObject.AddComponent<Animation>();
		Voting.Button = VotingButton;
		Voting.ButtonLabel = Make.Object("Rate", VotingButton.transform);
		Voting.ButtonLabel2 = Make.Hidden("Send", VotingButton.transform);
		// The 0.5 s fade stays disabled until the rating flow starts it; the feedback tests wait
		// 0.6 s for it.
		Voting.TweenAlpha = v.AddComponent<TweenAlpha>();
		Voting.TweenAlpha.duration = 0.5f;
		Voting.TweenAlpha.enabled = false;

		// SoundControl is assigned before Slider is called, because each slider's EventDelegate
		// targets it by handler name.
		SoundControl = s.OptionsPanel.AddComponent<SoundControl>();
		SoundControl.SoundOnSprite = "sound_on";
		SoundControl.SoundOffSprite = "sound_off";
		SoundControl.MusicOnSprite = "music_on";
		SoundControl.MusicOffSprite = "music_off";
		SoundControl.Sprite = Make.Add<UISprite>("Sound", s.OptionsPanel.transform);
		SoundControl.MusicSprite = Make.Add<UISprite>("Music", s.OptionsPanel.transform);
		SoundControl.SoundSlider = Slider("SoundSlider", s.OptionsPanel.transform, 300f, "OnSoundSlider");
		SoundControl.MusicSlider = Slider("MusicSlider", s.OptionsPanel.transform, 150f, "OnMusicSlider");

		TeamPanel = Make.Hidden("TeamPanel", s.Root.transform);
		var team = TeamPanel.AddComponent<TeamPanelScript>();
		// The close button's handler removes the panel, so the credits test checks that TeamPanel
		// becomes null.
		TeamCloseButton = Make.EventButton("Close", TeamPanel.transform, new Vector3(850f, -450f), team.OnCloseButton, 60);
	}

	// A slider as the scene holds it: a widget 1000 pixels wide with its collider, onChange linked to the handler.
	UISlider Slider(string name, Transform parent, float y, string handler)
	{
		var slider = Make.Widget<UISprite>(name, parent, new Vector3(0f, y), 1000, 40, 100).gameObject.AddComponent<UISlider>();
		slider.onChange.Add(new EventDelegate(SoundControl, handler));
		return slider;
	}
}
