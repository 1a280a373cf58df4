using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
	// A press lights the targets and logs the first touch; the tool follows the finger and the eyes look its way;
	// released away from the wounds it goes back; dropped on a cut it heals it and the pain face comes and goes.
	[Fact]
	public void AToolFollowsTheFingerAndSnapsBackWhenReleasedAway()
	{
		MainScene s = Clinic.Open();
		Clinic.Play(s);
		Clinic.PickLook(s);
		HealingProcess hp = s.HealingProcess;
		BaseTool tool = Clinic.Tool(hp.HealingTools, 0);
		Transform[] cuts = hp.Wounds[0].Wounds.Where(w => w).ToArray();
		EyesComponent eyes = hp.GetCurrentAnimalData().Eyes.GetComponent<EyesComponent>();

		Player.Drag(tool.gameObject, new Vector3(600f, 300f));
		Assert.All(cuts, c => Assert.True(c.Find("hl").gameObject.activeSelf));
		Assert.Equal(20, tool.Sprite.depth);
		Assert.True(Vector3.Distance(new Vector3(600f, 300f), tool.transform.position) < 1f);
		for (int i = 0; i < 2; i++)
		{
			Vector3 centre = eyes.RotatePoints[i].position;
			Vector3 pupil = Quaternion.Euler(0f, 0f, -Vector2.Angle(Player.ToWorld(Player.Pointer), centre)) * s.EyesMover.Radius + centre;
			Assert.True(Vector3.Distance(pupil, eyes.Pupils[i].position) < 0.01f);
		}
		Player.Release();
		Player.Wait(0.1f);
		Assert.Equal(tool.SpawnPosition, tool.transform.position);
		Assert.All(cuts, c => Assert.False(c.Find("hl").gameObject.activeSelf));
		Assert.Equal(10, tool.Sprite.depth);
		Assert.Equal(cuts, hp.Wounds[0].Wounds.Where(w => w));

		UISprite pain = hp.GetCurrentPainFace().GetComponent<UISprite>();
		Clinic.Treat(hp.HealingTools, 0);
		Assert.Equal(1, Clinic.Logged("Mechanics", "band_aid", "touch", "bear"));
		Assert.Single(hp.Wounds[0].Wounds, w => w);
		Player.Wait(0.4f);
		Assert.Equal(1f, pain.alpha);
		Player.Wait(1.5f);
		Assert.Equal(0f, pain.alpha);
		Assert.Empty(EngineHost.Errors);
	}

	// The mouth opens while an oral tool (the tooth brush) is held, and closes on release.
	[Fact]
	public void TheMouthOpensWhileTheToothBrushIsHeld()
	{
		MainScene s = Clinic.Open();
		s.HealingData.AnimalsData[0].IsHealed = true;
		Player.Click(s.PlayButton.gameObject);
		Assert.True(Player.WaitFor(() => s.CaringScreen.gameObject.activeSelf && s.Idle));
		UISprite mouth = s.HealingProcess.GetCurrentOpenMouthFace().GetComponent<UISprite>();
		GameObject brush = s.HealingProcess.CaringTools.First(t => t && t.GetComponent<ToothBrushTool>());

		Player.Press(brush);
		Player.Wait(0.4f);
		Assert.Equal(1f, mouth.alpha);
		Player.Release();
		Player.Wait(0.4f);
		Assert.Equal(0f, mouth.alpha);
		Assert.Empty(EngineHost.Errors);
	}
}
