using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MiniGameScenes;
using static Road;

public class AmbulanceTests
{
	static int LaneOf(Transform t) { return (int)System.Math.Round(t.localPosition.x / MiniGameScenes.Lane) + 1; }

	// After its round, a healthy animal's overlay leads to the mini-games; its close button only closes it.
	[Fact]
	public void HealthyFadeLeadsToTheMiniGames()
	{
		Assert.True(Round.Play(System.IO.TextWriter.Null));
		MainScene main = MainScene.Current;
		Assert.False(main.HealthyFade.gameObject.activeInHierarchy);
		main.Scroll.MoveToPosition(0);
		Player.Wait(0.5f);
		Assert.True(main.HealthyFade.gameObject.activeInHierarchy);
		Player.Click(main.HealthyFade.transform.Find("Close").gameObject);
		Assert.False(main.HealthyFade);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);

		main = MainScene.Load();
		Player.Wait(1f);
		Player.Click(main.HealthyFade.gameObject);
		Player.Step();
		Assert.Equal("MinigameSelect", SceneManager.GetActiveScene().name);
		Assert.True(Select);
		Assert.Empty(EngineHost.Errors);
	}

	// M1: the list opens a mini-game by index through the fade, and its Home button goes to Main.
	[Fact]
	public void ListOpensAMiniGameThroughTheFadeOrGoesHome()
	{
		EngineHost.Reset();
		Register();
		Load("MinigameSelect");
		Assert.Contains(AppMetrica.Events, e => e.Name == "Games" && e.Parameters.ContainsKey("Open_Games"));
		Player.Click(Select.transform.parent.Find("Ambulance").gameObject);
		EngineHost.Run(Fade / 2);
		Assert.InRange(Select.Effect.GetComponent<UISprite>().alpha, 0.3f, 0.7f);
		Assert.Equal("MinigameSelect", SceneManager.GetActiveScene().name);
		EngineHost.Run(Fade / 2 + 0.05f);
		Assert.Equal("Minigame1", SceneManager.GetActiveScene().name);
		Assert.Equal("MiniGame:Opened1", Analytics.Flurry.Events.Single().Name);
		Assert.True(Current.Objects);

		MainScene.Register();
		Load("MinigameSelect");
		Player.Click(Select.transform.parent.Find("Home").gameObject);
		EngineHost.Run(Fade + 0.05f);
		Assert.True(MainScene.Current.AnimalRotation);
		Assert.Empty(EngineHost.Errors);
	}

	// M2: a free run: dodge, take a coin, lose four lives, see the record, restart, exit to the list.
	[Fact]
	public void FreeRunEndsAfterFourLivesWithItsRecordThenRestartsAndExits()
	{
		EngineHost.Reset();
		PlayerPrefs.SetInt(PlayerPrefsConstants.AMBULANCE_RECORD, 5);
		var s = Enter(false);
		Assert.True(s.Objects.MiniGameUI.activeSelf);
		Assert.False(s.Objects.TransitionModeUI.activeSelf);
		Assert.Equal("15", s.Coins.Label.text);

		Player.Click(s.Right.gameObject);
		RunTo(2.7f);
		Assert.Equal(2, s.CarLane());
		Assert.Equal(0, s.LivesLost(s.Game.Lifes));
		Assert.Contains(AppMetrica.Events, e => e.Name == "Games" && e.Parameters.ContainsKey("Play_ambulance"));
		Assert.InRange(s.Border.transform.localPosition.y, 0f, 1080f);
		s.SteerTo(LaneOf(s.OnRoad("Coin")[0]));
		RunTo(4.4f);
		Assert.Equal("25", s.Coins.Label.text);
		Assert.Equal(25, PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER));
		Assert.Equal(10, s.Game.CoinsEarnedCounter);

		s.SteerTo(1);
		RunTo(7f);
		Assert.Equal(1, s.LivesLost(s.Game.Lifes));
		Assert.False(s.Game.GameOverPanel.activeSelf);
		RunTo(18.5f);
		int distance = s.Objects.CurrentDistance;
		Assert.True(s.Game.GameOverPanel.activeSelf);
		Assert.Equal(4, s.LivesLost(s.Game.Lifes));
		Assert.Equal("5", s.Game.GameOverRecordLabel.text);
		Assert.Equal(distance.ToString(), s.Game.GameOverDistance.text);
		Assert.Equal(s.Game.CoinsEarnedCounter.ToString(), s.Game.CoinsEarned.text);
		Assert.True(s.Game.Stars.activeSelf);
		Assert.Equal(distance, PlayerPrefs.GetInt(PlayerPrefsConstants.AMBULANCE_RECORD));
		Assert.Equal(s.Game.CoinsEarned.text, (string)AppMetrica.Events.Last(e => e.Name == "Revenue").Parameters["ambulance"]);
		EngineHost.Run(1f);
		Assert.Equal(distance, s.Objects.CurrentDistance);
		Assert.Empty(s.OnRoad("Obstacle"));

		Player.Click(s.Restart.gameObject);
		Assert.False(s.Game.GameOverPanel.activeSelf);
		Assert.Equal(0, s.LivesLost(s.Game.Lifes));
		Assert.Equal(0, s.Game.CoinsEarnedCounter);
		Assert.Single(Appodeal.ShownAds);
		EngineHost.Run(1f);
		Assert.InRange(s.Objects.CurrentDistance, 1, 3);

		Player.Click(s.Exit.gameObject);
		Assert.Equal("Minigame1", SceneManager.GetActiveScene().name);
		EngineHost.Run(Fade + 0.05f);
		Assert.Equal("MinigameSelect", SceneManager.GetActiveScene().name);
		Assert.Equal(2, Appodeal.ShownAds.Count);
		Assert.True(Select);
		Assert.Empty(EngineHost.Errors);
	}

	// M3: the story ride: no coins, a finish line, the ambulance drives off and the full bar returns to Main.
	[Fact]
	public void StoryRideHasNoCoinsAndReturnsToMainAtTheFinish()
	{
		EngineHost.Reset();
		MainScene.Register();
		var s = Enter(true);
		Assert.True(s.Objects.TransitionModeUI.activeSelf);
		Assert.False(s.Objects.MiniGameUI.activeSelf);
		Player.Click(s.Right.gameObject);
		RunTo(1f);
		Assert.Equal(8f, s.Objects.ObstacleCreationInterval);
		Assert.Equal(Speed - 0.2f, s.Objects.Speed);
		RunTo(7f);
		Assert.NotNull(s.Objects.transform.Find("Finish(Clone)"));
		RunTo(8f);
		Assert.Equal(0f, s.Objects.Speed);
		Player.Click(s.Left.gameObject);
		Assert.Equal(0f, s.Ambulance.Player.localEulerAngles.z, 3);
		RunTo(9f);
		Assert.Empty(s.OnRoad("Obstacle"));
		Assert.Equal(2, s.CarLane());
		Assert.True(s.Ambulance.Player.localPosition.y > CarY);
		Assert.Empty(s.OnRoad("Coin"));
		Assert.Equal(0, s.LivesLost(s.Game.TransitionSprites));
		Assert.DoesNotContain(AppMetrica.Events, e => e.Name == "Games");

		RunTo(10f);
		Assert.Equal("Minigame1", SceneManager.GetActiveScene().name);
		Assert.False(AnimalRotation.IsFromMiniGame);
		RunTo(10.5f);
		Assert.True(AnimalRotation.IsFromMiniGame);
		RunTo(10.7f);
		Assert.True(MainScene.Current.AnimalRotation);
		Assert.False(AnimalRotation.IsFromMiniGame || AnimalRotation.IsTransitionMode);
		Assert.Empty(EngineHost.Errors);
	}

	// M2 rule: a press moves one lane with a tilt that rights itself; presses at the edges are ignored.
	[Fact]
	public void LanePressesAreIgnoredAtTheEdges()
	{
		EngineHost.Reset();
		var s = Enter(false);
		Transform car = s.Ambulance.Player;
		Player.Click(s.Left.gameObject);
		Assert.Equal(6f, car.localEulerAngles.z, 3);
		EngineHost.Run(0.3f);
		Assert.Equal(new Vector3(-Lane, CarY), car.localPosition);
		Assert.Equal(0f, car.localEulerAngles.z, 3);
		Player.Click(s.Left.gameObject);
		Assert.Equal(0f, car.localEulerAngles.z, 3);
		s.SteerTo(2);
		Player.Click(s.Right.gameObject);
		EngineHost.Run(0.3f);
		Assert.Equal(new Vector3(Lane, CarY), car.localPosition);
		Assert.Equal(0f, car.localEulerAngles.z, 3);
		Assert.Empty(EngineHost.Errors);
	}

	// M2 rule: while the lane ahead is blocked the tip points to a free lane, until the seventh obstacle.
	[Fact]
	public void TipPointsToAFreeLaneUntilTheSeventhObstacle()
	{
		EngineHost.Reset();
		var s = Enter(false, m =>
		{
			m.Obstacle.transform.localPosition = new Vector3(-Lane, 600);
			m.Objects.ObstacleCreationInterval = 0.5f;
		});
		GameObject tip = s.Ambulance.Tip.gameObject;
		RunTo(1.2f);
		Assert.False(tip.activeSelf);
		Player.Click(s.Left.gameObject);
		Assert.Equal("ambulance_turnonobstacle", s.Sound.SfxSource.clip.name);
		EngineHost.Step();
		Assert.True(tip.activeSelf);
		Assert.Equal(-1f, s.Ambulance.Tip.localScale.x);
		Player.Click(s.Right.gameObject);
		EngineHost.Step();
		Assert.False(tip.activeSelf);
		RunTo(3.6f);
		Player.Click(s.Left.gameObject);
		EngineHost.Step();
		Assert.NotEmpty(s.OnRoad("Obstacle"));
		Assert.False(tip.activeSelf);
	}

	// M2 rules: a run short of the record keeps it without stars; a second restart is ignored; a coin speeds up a slow road.
	[Fact]
	public void ShortRunKeepsTheRecordAndASecondRestartIsIgnored()
	{
		EngineHost.Reset();
		PlayerPrefs.SetInt(PlayerPrefsConstants.AMBULANCE_RECORD, 1000);
		var s = Enter(false, m => m.Objects.ObstacleCreationInterval = 1f);
		RunTo(6f);
		Assert.True(s.Game.GameOverPanel.activeSelf);
		Assert.Equal("1000", s.Game.GameOverRecordLabel.text);
		Assert.False(s.Game.Stars.activeSelf);
		Assert.Equal(1000, PlayerPrefs.GetInt(PlayerPrefsConstants.AMBULANCE_RECORD));

		s.Game.RestartGame();
		s.Game.RestartGame();
		Assert.Single(Appodeal.ShownAds);
		EngineHost.Step();
		Assert.Equal(0.71f, s.Objects.Speed, 3);
		EngineHost.Run(1f);
		Assert.Equal(3, s.Objects.CurrentDistance);
		Assert.Empty(EngineHost.Errors);
	}

	// M3 rule: four lives lost in the story ride show the lose pop-up and stop the ride, with no record.
	[Fact]
	public void StoryRideShowsTheLosePopupAfterFourLives()
	{
		EngineHost.Reset();
		var s = Enter(true, m =>
		{
			m.Objects.ObstacleCreationInterval = 0.5f;
			m.Objects.FinishSpawnTime = 30f;
		});
		RunTo(6.5f);
		Assert.True(s.Game.LosePopup.activeSelf);
		Assert.False(s.Game.GameOverPanel.activeSelf);
		Assert.Equal(4, s.LivesLost(s.Game.TransitionSprites));
		float bar = s.Objects.ProgressBar.fillAmount;
		EngineHost.Run(2f);
		Assert.Empty(s.OnRoad("Obstacle"));
		Assert.Equal(bar, s.Objects.ProgressBar.fillAmount);
		Assert.False(PlayerPrefs.HasKey(PlayerPrefsConstants.AMBULANCE_RECORD));
		Assert.Equal("Minigame1", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);
	}
}

/// <summary>The tests' side of the mini-game scenes that the example registers (MiniGameScenes).</summary>
static class Road
{
	/// <summary>Both scenes registered, the mode set, stepped into the ambulance scene.</summary>
	public static MiniGameScenes Enter(bool story, System.Action<MiniGameScenes> setup = null)
	{
		AnimalRotation.IsTransitionMode = story;
		Register(setup);
		Load("Minigame1");
		return Current;
	}

	/// <summary>Loads the scene and steps into it.</summary>
	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		EngineHost.Step();
	}

	public static void RunTo(float time)
	{
		EngineHost.Run(time - Time.time);
	}

	/// <summary>The spawned objects on the road with that tag.</summary>
	public static Transform[] OnRoad(this MiniGameScenes s, string tag)
	{
		return System.Array.FindAll(s.Objects.ObstacleParent.GetComponentsInChildren<Transform>(), t => t.CompareTag(tag));
	}

	public static int LivesLost(this MiniGameScenes s, UISprite[] hearts)
	{
		return System.Array.FindAll(hearts, h => h.spriteName == s.Game.LifeDisabledSpriteName).Length;
	}

	/// <summary>The ambulance's lane, from where it stands.</summary>
	public static int CarLane(this MiniGameScenes s) { return (int)System.Math.Round(s.Ambulance.Player.localPosition.x / Lane) + 1; }

	/// <summary>Presses the lane buttons until the ambulance is in that lane.</summary>
	public static void SteerTo(this MiniGameScenes s, int lane)
	{
		while (s.CarLane() != lane)
		{
			Player.Click((s.CarLane() < lane ? s.Right : s.Left).gameObject);
			EngineHost.Run(0.2f);
		}
	}
}
