/*
 * Tests for visual effect components and timed helpers, run inside the simulated engine host. Each
 * test resets the host and builds a small hierarchy with Make. It then activates the root so the
 * components start, and drives time forward with EngineHost.Run, Step or RunTo. The results are
 * read from child counts, positions, sprite or clip names and whether objects survive. Each test
 * ends by checking that the host logged no errors.
 */
using UnityEngine;
using Xunit;
using static MiniGameScenes;
using static Road;

public class EffectsTests
{
	// N: bubbles rise from the spawner every interval; a press pops one, the others go at the tween's end or with the spawner.
	[Fact]
	public void BubblesPopWhenPressed()
	{
		EngineHost.Reset();
		GameObject root = Make.Root("Bubbles");
		BubleController spawner = Make.Add<BubleController>("Spawner", root.transform);
		spawner.SpawnParent = Make.Object("Parent", root.transform).transform;
		spawner.SpawnInterval = 1f;
		spawner.Buble = Prefab("Buble", 0, 0, "Untagged", 100, 100);
		BubleScript buble = spawner.Buble.AddComponent<BubleScript>();
		buble.Tweener = spawner.Buble.AddComponent<TweenPosition>();
		buble.Tweener.duration = 4f;
		// The prefab's tween starts disabled. With one bubble a second and a 4 s tween, the count
		// at 5.5 s settles at four.
		buble.Tweener.enabled = false;
		root.SetActive(true);
		EngineHost.Run(0.5f);
		Transform first = spawner.SpawnParent.GetChild(0);
		Assert.Equal(1, spawner.SpawnParent.childCount);
		Assert.Equal(Vector3.one, first.localScale);

		// Adds half the screen size to turn the bubble's centre-origin position into the
		// corner-origin coordinates the pointer takes.
		Vector3 p = first.position + new Vector3(Screen.width / 2f, Screen.height / 2f);
		Input.SetPointer(p, true);
		// Press and release happen on separate steps, so each is seen in its own frame.
		EngineHost.Step();
		Input.SetPointer(p, false);
		EngineHost.Step();
		// Unity's bool conversion is false for a destroyed object, so this checks the pop removed
		// the bubble.
		Assert.False(first);
		RunTo(5.5f);
		Assert.Equal(4, spawner.SpawnParent.childCount);
		// Disabling only the spawner has to clear every bubble still under the parent within 2 s.
		spawner.gameObject.SetActive(false);
		EngineHost.Run(2f);
		Assert.Equal(0, spawner.SpawnParent.childCount);
		Assert.Empty(EngineHost.Errors);
	}

	// N: snow falls from the spawn line with one of two flakes, each removed below the threshold; disabling clears it.
	[Fact]
	public void SnowFallsAndIsClearedWhenDisabled()
	{
		EngineHost.Reset();
		Snow snow = Make.Add<Snow>("Snow", Make.Root("Snow").transform);
		snow.SnowParent = Make.Object("Flakes", snow.transform);
		// A flake prefab with a null tag and zero size.
		snow.SnowPrefab = Prefab("Flake", 0, 0, null, 0, 0);
		snow.Snow1SpriteName = "snow1";
		snow.Snow2SpriteName = "snow2";
		snow.SnowSpeed = 200f;
		snow.BottomTrashold = -600f;
		snow.CreateInterval = 1f;
		snow.SpawnPos = new Vector3(500, 600);
		snow.transform.parent.gameObject.SetActive(true);
		EngineHost.Run(0.5f);
		Transform first = snow.SnowParent.transform.GetChild(0);
		// The spawn x may fall anywhere between -SpawnPos.x and +SpawnPos.x.
		Assert.InRange(first.localPosition.x, -500f, 500f);
		// A flake spawned at y 600 that falls at 200 per second for 0.5 s is near y 500; the
		// window allows for frame timing.
		Assert.InRange(first.localPosition.y, 490f, 510f);
		Assert.Contains(first.GetComponent<UISprite>().spriteName, new[] { "snow1", "snow2" });
		// Falling from 600 to the -600 threshold takes 6 s, so by 6.5 s the first flake is gone
		// and six others remain.
		RunTo(6.5f);
		Assert.False(first);
		Assert.Equal(6, snow.SnowParent.transform.childCount);
		snow.gameObject.SetActive(false);
		EngineHost.Run(2f);
		Assert.Equal(0, snow.SnowParent.transform.childCount);
		Assert.Empty(EngineHost.Errors);
	}

	// N: the timed helpers: a sound on every enable, hide after a delay, destroy after a time, slide away and destroy, destroy on a flagged disable.
	[Fact]
	public void TimedHelpersHideAndDestroyOnTime()
	{
		EngineHost.Reset();
		GameObject root = Make.Root("Helpers");
		SoundManager sound = Make.Add<SoundManager>("Sound", root.transform);
		sound.SfxSource = sound.gameObject.AddComponent<AudioSource>();
		// One AudioSource serves all three channels, so any played clip can be read from
		// SfxSource.
		sound.MusicSource = sound.VoiceSource = sound.SfxSource;
		Make.Add<OnEnableSound>("Bell", root.transform).Id = "bell";
		DelayedExit exit = Make.Add<DelayedExit>("Exit", root.transform);
		exit.Delay = 1f;
		Make.Add<DestroyIn>("In", root.transform).Time = 1f;
		DestroyOnSeconds slide = Make.Add<DestroyOnSeconds>("Slide", root.transform, new Vector3(300, 300));
		slide.SecondsBeforeDestroy = 1;
		slide.TweenTime = 0.5f;
		slide.transform.localRotation = Quaternion.Euler(0, 0, 30);
		Deactivate deactivate = Make.Add<Deactivate>("Deactivate", root.transform);
		root.SetActive(true);
		Assert.Equal("bell", sound.SfxSource.clip.name);
		// Clearing the clip and toggling Bell shows the sound plays on each enable, not just the
		// first.
		sound.SfxSource.clip = null;
		GameObject bell = root.transform.Find("Bell").gameObject;
		bell.SetActive(false);
		bell.SetActive(true);
		Assert.Equal("bell", sound.SfxSource.clip.name);

		exit.DelayedExitStart();
		// Toggling Deactivate before it is flagged must leave it alive, as asserted below.
		deactivate.gameObject.SetActive(false);
		deactivate.gameObject.SetActive(true);
		// At 0.9 s no one-second timer has fired, and the slide still keeps its 30° tilt.
		EngineHost.Run(0.9f);
		Assert.True(exit.gameObject.activeSelf);
		Assert.True(root.transform.Find("In"));
		Assert.True(deactivate);
		Assert.Equal(30f, slide.transform.localEulerAngles.z, 3);
		// At 1.25 s the exit has hidden and In is destroyed. The slide is mid-tween, straightened
		// and between x 300 and its target.
		EngineHost.Run(0.35f);
		Assert.False(exit.gameObject.activeSelf);
		Assert.False(root.transform.Find("In"));
		Assert.Equal(0f, slide.transform.localEulerAngles.z, 3);
		Assert.InRange(slide.transform.position.x, 100f, 200f);
		// At 1.55 s the 1 s wait plus the 0.5 s tween have passed, so the slide is destroyed.
		EngineHost.Run(0.3f);
		Assert.False(slide);
		// Once flagged, the next disable destroys the object, and this is visible after one step.
		deactivate.DestroyOnDisable();
		deactivate.gameObject.SetActive(false);
		EngineHost.Step();
		Assert.False(deactivate);
		Assert.Empty(EngineHost.Errors);
	}
}
