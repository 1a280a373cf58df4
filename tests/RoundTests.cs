using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The example's round (example/Round.cs) on the Main scene built by MainScene, played with the pointer.
public class RoundTests
{
	[Fact]
	public void ARoundPlayedWithThePointerComesBackHome()
	{
		var log = new StringWriter();
		try
		{
			Assert.True(Round.Play(log), log.ToString());

			// Coins: 15 at the start, 3 for each tool whose work is done (thermometer, band-aid, four caring
			// tools), what the chests gave, 200 on the presents screen and 50 for the full round.
			int tools = AppMetrica.Events.Count(e => e.Name == "Mechanics" && e.Parameters.Values.OfType<Hashtable>().Any(h => h.ContainsKey("completed")));
			int candy = AppMetrica.Events.Where(e => e.Name == "Revenue" && e.Parameters.ContainsKey("chest_win_candy"))
				.Sum(e => int.Parse((string)e.Parameters["chest_win_candy"]));
			Assert.Equal(6, tools);
			Assert.Equal(15 + 3 * tools + candy + 200 + 50, CoinsController.Instance.GetCoinsAmount());
			Assert.Equal(CoinsController.Instance.GetCoinsAmount(), PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER));

			// The cured bear rests for its timeout, and the home screen has moved on to the next animal.
			AnimalTimings.AnimalDelays rest = AnimalTimings.Instance.AnimalDelaysData[0];
			Assert.True(rest.BlockedByTimer);
			Assert.InRange((rest.UnblockTime - DateTime.Now).TotalSeconds, rest.TimeoutInSeconds - 60, rest.TimeoutInSeconds);
			Assert.Equal(1, AnimalRotation.Instance.CurrentAnimalId);
			Assert.Empty(HealingData.Instance.AnimalsData[0].DetectedIlls);
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsConstants.FULL_CYCLES_TOTAL));
			Assert.Empty(EngineHost.Errors);
		}
		finally
		{
			EngineHost.Reset();
		}
	}
}
