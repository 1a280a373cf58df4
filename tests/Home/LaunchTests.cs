/*
 * Runs the boot scene and checks the language choice, the intro art and movie, the loader dots and
 * the hand-off to Main by name. FirstStartTests covers the graphics-set choice by screen size and
 * the swap of atlases, fonts and textures. It also covers the first-start helpers: a new random
 * seed, a camera viewport fitted to two anchors, and objects kept across a scene load. Each test
 * resets the engine first and ends by expecting no logged errors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
	// Launch: the game starts at its boot scene: language, intro movie, loader dots, then Main by name.
	[Theory]
	[InlineData(SystemLanguage.Russian, "Russian", true)]
	[InlineData(SystemLanguage.ChineseTraditional, "Chinese", false)]
	[InlineData(SystemLanguage.Unknown, "English", false)]
	public void LaunchSetsTheLanguagePlaysTheIntroAndLoadsMain(SystemLanguage system, string language, bool ruArt)
	{
		EngineHost.Reset();
		Application.systemLanguage = system;
		// German is set first, so the assert sees the language the launch picks rather than a
		// leftover value.
		Localization.language = "German";
		BootScene.Launch();
		EngineHost.Step();
		Assert.Equal(BootScene.Name, SceneManager.GetActiveScene().name);
		VideoSceneScript video = BootScene.Current.Video;
		Assert.Equal(language, Localization.language);
		// Only Russian gets the Russian label art. Traditional Chinese and Unknown both get the
		// English texture.
		Assert.Same(ruArt ? video.RuTexture : video.EngTexture, video.LabelTexture.mainTexture);
		Assert.Equal(video.Path, Handheld.PlayedMovies.Single());
		Assert.False(video.Tweener.enabled);

		// After 0.5 s the loader tween is on and one dot shows. After 1.5 s more there are four
		// dots, and Main has still not loaded.
		EngineHost.Run(0.5f);
		Assert.True(video.Tweener.enabled);
		Assert.Equal("Loading.", video.LoaderLabel.text);
		EngineHost.Run(1.5f);
		Assert.Equal("Loading....", video.LoaderLabel.text);
		Assert.Null(MainScene.Current);

		// A further 0.1 s, 2.1 s in all, brings Main in by name, and the video script goes with
		// the boot scene.
		EngineHost.Run(0.1f);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		UIResolutionSwitcher graphics = MainScene.Current.Graphics;
		// On Main, the resolution switcher has already replaced the first reference atlas with the
		// first set's atlas.
		Assert.Same(graphics.Resolutions[0].Atlases[0], graphics.ReferenceAtlases[0].replacement);
		Assert.False(video);
		Assert.Empty(EngineHost.Errors);
	}
}

public class FirstStartTests
{
	// Graphics set: the first set whose threshold is below the longer screen side; atlases, fonts and textures follow it.
	[Theory]
	[InlineData(1920, 1080, "HD")]
	[InlineData(720, 1280, "SD")]
	[InlineData(480, 320, "LD")]
	public void TheGraphicsSetIsChosenByTheLongerScreenSide(int width, int height, string chosen)
	{
		EngineHost.Reset();
		Screen.width = width;
		Screen.height = height;
		var root = new GameObject("UI Root").AddComponent<UIRoot>();
		var shown = new GameObject("Shown").AddComponent<UITexture>();
		var other = new GameObject("Other").AddComponent<UITexture>();
		shown.transform.parent = root.transform;
		other.transform.parent = root.transform;
		var holder = new GameObject("Switcher");
		// The holder stays inactive while the switcher is filled in. The switcher's Unity
		// callbacks therefore do not run until SetActive(true) below, when all sets exist.
		holder.SetActive(false);
		var switcher = holder.AddComponent<UIResolutionSwitcher>();
		switcher.ReferenceResolution = "Ref";
		switcher.ReferenceAtlases = new[] { holder.AddComponent<UIAtlas>() };
		switcher.ReferenceFonts = new[] { holder.AddComponent<UIFont>() };
		switcher.Resolutions = new System.Collections.Generic.List<UIResolutionInfo>();
		// The thresholds are HD 1500, SD 800, LD 0 and Ref max, and the choice goes by the longer
		// side. 1920×1080 has 1920, above 1500, so it gets HD. 720×1280 has 1280, between 800 and
		// 1500, so it gets SD. 480×320 has 480, so it gets LD.
		foreach (var (name, threshold) in new[] { ("HD", 1500), ("SD", 800), ("LD", 0), ("Ref", int.MaxValue) })
			switcher.Resolutions.Add(new UIResolutionInfo
			{
				ReferenceName = name, ScreenSizeThreshold = threshold, Atlases = new[] { holder.AddComponent<UIAtlas>() },
				Fonts = new[] { holder.AddComponent<UIFont>() }, Textures = new[] { new Texture() }
			});
		// Shown starts on the reference set's texture, so it must be swapped. Other's texture
		// belongs to no set and must stay as it is.
		shown.mainTexture = switcher.Resolutions[3].Textures[0];
		other.mainTexture = new Texture();
		var otherTexture = other.mainTexture;

		holder.SetActive(true);
		var set = switcher.Resolutions.Find(r => r.ReferenceName == chosen);
		Assert.Equal(chosen, UIResolutionSwitcher.CurrentResolution);
		Assert.Same(set.Atlases[0], switcher.ReferenceAtlases[0].replacement);
		Assert.Same(set.Fonts[0], switcher.ReferenceFonts[0].replacement);
		Assert.Same(set.Textures[0], shown.mainTexture);
		Assert.Same(otherTexture, other.mainTexture);
		Assert.Empty(EngineHost.Errors);
	}

	// A texture widget with no texture yet leaves the others swapped to the chosen set.
	[Fact]
	public void AnEmptyTextureWidgetDoesNotStopTheSwap()
	{
		EngineHost.Reset();
		Screen.width = 720;
		Screen.height = 1280;
		UITexture shown = null;
		// An empty texture widget is added before Shown, and Shown must still end on the SD blank.
		MainScene.Load(m => { Make.Add<UITexture>("Empty", m.Root.transform).mainTexture = null; shown = Make.Add<UITexture>("Shown", m.Root.transform); });
		Assert.Equal("blank_sd", shown.mainTexture.name);
		Assert.Empty(EngineHost.Errors);
	}

	// First start: a new seed, the camera held to its anchors, kept objects survive the next scene.
	[Fact]
	public void FirstStartSeedsRandomAnchorsTheViewportAndKeepsObjects()
	{
		EngineHost.Reset();
		Screen.width = 1000;
		Screen.height = 500;
		// The seed is set to 7 so the assert can see RandomSeed replace it as soon as the
		// component is added.
		Random.seed = 7;
		var kept = new GameObject("Kept");
		kept.AddComponent<RandomSeed>();
		kept.AddComponent<DontDestroyObjectOnLoad>();
		var topLeft = new GameObject("TL").transform;
		var bottomRight = new GameObject("BR").transform;
		topLeft.position = new Vector3(-400, 150, 0);
		bottomRight.position = new Vector3(100, -100, 0);
		var cameraObject = new GameObject("Camera");
		var camera = cameraObject.AddComponent<Camera>();
		var viewport = cameraObject.AddComponent<UIViewport>();
		viewport.sourceCamera = camera;
		viewport.topLeft = topLeft;
		viewport.bottomRight = bottomRight;
		// The expected rect for these anchors on a 1000×500 screen is (0.1, 0.3, 0.5, 0.5). The
		// expected size 1 equals fullSize 2 times the rect height 0.5.
		viewport.fullSize = 2f;
		Assert.NotEqual(7, Random.seed);

		EngineHost.Step();
		Assert.Equal(new Rect(0.1f, 0.3f, 0.5f, 0.5f), camera.rect);
		Assert.Equal(1f, camera.orthographicSize);
		// With one anchor inactive, the viewport must turn the camera off.
		topLeft.gameObject.SetActive(false);
		EngineHost.Step();
		Assert.False(camera.enabled);

		// An empty Main is loaded: the object with DontDestroyObjectOnLoad survives and the camera
		// object does not.
		SceneManager.RegisterScene("Main", () => { });
		SceneManager.LoadScene("Main");
		EngineHost.Step();
		Assert.True(kept);
		Assert.False(cameraObject);
		Assert.Empty(EngineHost.Errors);
	}
}
