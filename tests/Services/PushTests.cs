using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Push = LocalNotificationsScript.PushType;

// Local notifications on the device stand-in: scheduled on start, rewarded when one just fired, the reminder
// of an animal left ill.
public class PushTests
{
	public PushTests() { EngineHost.Reset(); }

	static string Ago(double seconds) { return Convert.ToString(DateTime.Now - TimeSpan.FromSeconds(seconds)); }

	// K: a second notification service, rejected as a duplicate, leaves the notifications queued with the first.
	[Fact]
	public void ADuplicateServiceLeavesTheQueuedNotifications()
	{
		new GameObject("Service").AddComponent<Project.Notifications.LocalNotificationService>();
		var queued = Project.Notifications.LocalNotificationService.AddNotification();
		new GameObject("Again").AddComponent<Project.Notifications.LocalNotificationService>();
		EngineHost.Step();
		var list = (System.Collections.IList)typeof(Project.Notifications.LocalNotificationService)
			.GetField("_notifications", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Contains(queued, list.Cast<object>());
		Project.Notifications.LocalNotificationService.RemoveAllNotifications();
	}

	// Seven seconds after the start, every push marked UpdateOnStart is scheduled, and its time kept.
	[Fact]
	public void TheStartSchedulesThePushesMarkedUpdateOnStart()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(6.9f);
		Assert.Empty(AndroidLocalNotificationCenter.Scheduled);
		Player.Wait(0.2f);

		var pushes = s.Notifications.Pushes;
		var due = pushes.Where(p => p.UpdateOnStart).ToArray();
		var scheduled = AndroidLocalNotificationCenter.Scheduled;
		Assert.Equal(due.Length, scheduled.Count);
		for (int i = 0; i < due.Length; i++)
		{
			Assert.Equal(i + 1, scheduled[i].Id);
			Assert.InRange(scheduled[i].Delay, due[i].DelayTime - 2, due[i].DelayTime);
			Assert.Equal("Doctor", scheduled[i].Title);
		}
		Assert.Equal(" candy is waiting", scheduled[Array.IndexOf(due, pushes[(int)Push.DailyCandyPush])].Text);
		string[] times = PlayerPrefsX.GetStringArray("push_trigger_timer");
		for (int i = 0; i < pushes.Length; i++)
			Assert.Equal(pushes[i].UpdateOnStart, times[i] != string.Empty);
		Assert.Empty(EngineHost.Errors);
	}

	// Pushes that fired within their window give their reward a second after the start (a candy pop-up,
	// an animal); a stale one gives nothing; the pop-up's button credits the candy. One that fires while the game
	// is in the background gives its reward on resume, and those given already do not come again.
	[Fact]
	public void APushThatJustFiredGivesItsReward()
	{
		var times = Enumerable.Repeat(string.Empty, 9).ToArray();
		times[(int)Push.DailyCandyPush] = Ago(600);
		times[(int)Push.Day3CandyPush] = Ago(7200);
		times[(int)Push.On10DayAnimalGift] = Ago(60);
		PlayerPrefsX.SetStringArray("push_trigger_timer", times);
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1.1f);

		var panel = s.HomeScreen.GetComponentsInChildren<CandyPushPanelScript>().Single();
		Assert.Equal("500", panel.Coins.text);
		Assert.Equal(0, s.AnimalRotation.AnimalPrices[2]);
		Assert.Equal(0, PlayerPrefsX.GetIntArray(PlayerPrefsConstants.ANIMAL_PRICES)[2]);
		Assert.Equal(new[] { "candy_gift_1", "new_character" },
			AppMetrica.Events.Where(e => e.Name == "Purshes").Select(e => e.Parameters.Keys.Cast<string>().Single()));

		panel.OnOkButtonClick();
		Player.Wait(1.1f);
		Assert.Equal(15 + 500, s.Coins.GetCoinsAmount());
		Assert.Null(s.HomeScreen.GetComponentInChildren<CandyPushPanelScript>());
		Assert.Contains(AppMetrica.Events, e => e.Name == "Revenue" && e.Parameters["purshes"] is System.Collections.Hashtable h && (string)h["candy_gift_1"] == "500");

		EngineHost.SendApplicationPause(true);
		s.Notifications._triggerTime[(int)Push.Day3CandyPush] = Ago(60);
		EngineHost.SendApplicationPause(false);
		Player.Wait(1.1f);
		Assert.Equal("2000", s.HomeScreen.GetComponentsInChildren<CandyPushPanelScript>().Single().Coins.text);
		Assert.Empty(EngineHost.Errors);
	}

	// Paused on the healing screen, the "still ill" reminder is scheduled with the animal's name, and
	// resuming cancels it; paused on the home screen, nothing is scheduled.
	[Fact]
	public void PausedOnTheHealingScreenTheReminderIsScheduledAndCancelledOnResume()
	{
		MainScene s = ServiceScene.Load().S;
		Player.Wait(1f);
		EngineHost.SendApplicationPause(true);
		Assert.Empty(AndroidLocalNotificationCenter.Scheduled);
		EngineHost.SendApplicationPause(false);

		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.HealingScreen.gameObject.activeSelf && s.Idle));
		Player.Wait(7f - Time.time + 0.5f);
		int pushes = AndroidLocalNotificationCenter.Scheduled.Count;
		EngineHost.SendApplicationPause(true);
		var reminder = AndroidLocalNotificationCenter.Scheduled.Last();
		Assert.Equal("bear is still ill", reminder.Text);
		Assert.InRange(reminder.Delay, 3598, 3600);
		Assert.NotEqual(string.Empty, s.Notifications._triggerTime[(int)Push.OnHealingBrake]);

		EngineHost.SendApplicationPause(false);
		Assert.Equal(pushes, AndroidLocalNotificationCenter.Scheduled.Count);
		Assert.DoesNotContain(reminder, AndroidLocalNotificationCenter.Scheduled);
		Assert.Empty(EngineHost.Errors);
	}
}
