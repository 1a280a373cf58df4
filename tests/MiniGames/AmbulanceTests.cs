using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MiniGameScenes;

public class AmbulanceTests
{
	static int Lane(Transform t) { return (int)System.Math.Round(t.localPosition.x / MiniGameScenes.Lane) + 1; }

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

		Click(s.Right.gameObject);
		RunTo(2.7f);
		Assert.Equal(2, s.CarLane);
		Assert.Equal(0, s.LivesLost(s.Game.Lifes));
		Assert.Contains(AppMetrica.Events, e => e.Name == "Games" && e.Parameters.ContainsKey("Play_ambulance"));
		Assert.InRange(s.Border.transform.localPosition.y, 0f, 1080f);
		s.SteerTo(Lane(s.OnRoad("Coin")[0]));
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

		Click(s.Restart.gameObject);
		Assert.False(s.Game.GameOverPanel.activeSelf);
		Assert.Equal(0, s.LivesLost(s.Game.Lifes));
		Assert.Equal(0, s.Game.CoinsEarnedCounter);
		Assert.Single(Appodeal.ShownAds);
		EngineHost.Run(1f);
		Assert.InRange(s.Objects.CurrentDistance, 1, 3);

		Click(s.Exit.gameObject);
		Assert.Equal("Minigame1", SceneManager.GetActiveScene().name);
		EngineHost.Run(Fade + 0.05f);
		Assert.Equal("MinigameSelect", SceneManager.GetActiveScene().name);
		Assert.Equal(2, Appodeal.ShownAds.Count);
		Assert.True(Select);
		Assert.Empty(EngineHost.Errors);
	}
}
