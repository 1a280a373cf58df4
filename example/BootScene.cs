// The game's first scene, built in code as a loaded scene would hold it: VideoSceneScript with what it reads,
// the intro movie's path, the loader label and its fade-in, the logo and its English and Russian art (blank
// placeholders, as all the missing art). VideoSceneScript sets the language, plays the intro, animates the
// loader's dots and then loads Main by name.
//   BootScene.Launch(setup) registers every scene of the game (this one, Main, MinigameSelect, Minigame1) and
//   loads this one, as the device starts the game; setup is MainScene's (see MainScene.Load).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootScene
{
	public const string Name = "Video";
	public static BootScene Current;

	public VideoSceneScript Video;

	static BootScene()
	{
		EngineHost.OnReset += () => Current = null;
	}

	public static void Launch(Action<MainScene> setup = null)
	{
		SceneManager.RegisterScene(Name, () => Current = new BootScene());
		MainScene.Register(setup);
		MiniGameScenes.Register();
		SceneManager.LoadScene(Name);
	}

	BootScene()
	{
		GameObject root = Make.Root(Name);
		Transform r = root.transform;
		Video = Make.Add<VideoSceneScript>("Video", r);
		Video.Path = "Intro.mp4";
		Video.Splash = Make.Add<UITexture>("Splash", r).gameObject;
		Video.LabelTexture = Make.Add<UITexture>("Logo", r, new Vector3(0f, 200f));
		Video.EngTexture = Make.Blank;
		Video.RuTexture = new Texture { name = "blank_ru" };
		Video.LoaderLabel = Make.Add<UILabel>("Loader", r, new Vector3(0f, -400f));
		Video.LoaderLabel.text = "Loading";
		Video.Tweener = Video.LoaderLabel.gameObject.AddComponent<TweenAlpha>();
		Video.Tweener.from = 0f;
		Video.Tweener.to = 1f;
		Video.Tweener.duration = 0.5f;
		Video.Tweener.enabled = false;
		root.SetActive(true);
	}
}
