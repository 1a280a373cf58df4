using System.Linq;
using UnityEngine;
using Xunit;

public class DiagnosisToolTests
{
	// D1: the thermometer held on the fever spot fills its side scale, heals the spot and flies home.
	[Fact]
	public void ThermometerHeldOnTheFeverSpotHealsIt()
	{
		MainScene s = ToolScene.Start(0, true, m => m.Thermometer);
		ThermometrTool th = ToolScene.Tool<ThermometrTool>();
		Transform fever = ToolScene.Wounds().Single();
		Player.Drag(th.gameObject, fever.position, th.FakeTransform);
		Player.Wait(0.75f);
		Assert.True(th.SideThermo.activeSelf);
		Assert.InRange(th.SideThermoTexture.fillAmount, 0.3f, 0.7f);
		// Leaving the spot empties the scale; back on it, the hold starts over.
		Player.MoveBy(new Vector3(0f, -300f));
		Assert.False(th.SideThermo.activeSelf);
		Assert.Equal(0f, th.SideThermoTexture.fillAmount);
		Player.MoveBy(new Vector3(0f, 300f));
		Player.Wait(1f);
		Assert.Single(ToolScene.Wounds());
		Player.Wait(0.6f);
		Assert.Empty(ToolScene.Wounds());
		Assert.True(ToolScene.Completed("thermometer"));
		Player.Release();
		Player.Wait(1f);
		Assert.True(th == null);
		Assert.False(s.HealingProcess.HomeButtonBlocker);
		Assert.Empty(EngineHost.Errors);
	}
}
