// The mini-game scenes as the editor would hold them, built in code: MinigameSelect (the list, whose ambulance
// entry loads Minigame1, and its Home button) and the ambulance scene Minigame1, each built inactive with its
// inspector fields set, then activated. Register() makes them the scenes that SceneManager.LoadScene builds by
// those names; Current and Select are the scenes built last.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each built ambulance scene gets a new instance holding references to its parts, so callers can
/// reach the controllers, buttons and prefabs of the scene that is running.
/// </summary>
public class MiniGameScenes
{
	/// <summary>
	/// Fade is the fade tween's duration in seconds, Lane the spacing between the three lanes and
	/// CarY the car's height: the lanes sit at x -250, 0 and 250, all at y -300.
	/// </summary>
	public const float Fade = 0.5f, Speed = 500f, Lane = 250f, CarY = -300f;
	public static MiniGameScenes Current;
	public static MinigameSelectScript Select;

	public ObjectsController Objects;
	public AmbulanceController Ambulance;
	public GameController Game;
	public SimpleCoinsContoller Coins;
	public BorderMover Border;
	public SoundManager Sound;
	public UIButton Left, Right, Restart, Exit;
	public GameObject Obstacle, Coin, Finish;

	/// <summary>
	/// These are static fields, so they outlive a scene. On a world reset, the last built scenes
	/// are forgotten and both AnimalRotation flags are cleared, so a new run starts without them.
	/// </summary>
	static MiniGameScenes()
	{
		EngineHost.OnReset += () =>
		{
			Current = null;
			Select = null;
			AnimalRotation.IsTransitionMode = AnimalRotation.IsFromMiniGame = false;
		};
	}

	/// <summary>Registers both scenes; setup runs on each new ambulance scene before it is activated.</summary>
	public static void Register(Action<MiniGameScenes> setup = null)
	{
		// The lambdas assign Select and Current as a side effect, so each load of a scene replaces
		// the instance kept from the load before.
		SceneManager.RegisterScene("MinigameSelect", () => Select = BuildSelect());
		SceneManager.RegisterScene("Minigame1", () => Current = BuildAmbulance(setup));
	}

	/// <summary>The scene's sound manager (each scene has its own, as Main has).</summary>
	static SoundManager AddSound(Transform parent)
	{
		SoundManager sound = Make.Add<SoundManager>("Sound", parent);
		// The three AudioSources are siblings of the SoundManager under parent, not its children.
		sound.SfxSource = Make.Add<AudioSource>("Sfx", parent);
		sound.VoiceSource = Make.Add<AudioSource>("Voice", parent);
		sound.MusicSource = Make.Add<AudioSource>("Music", parent);
		return sound;
	}

	static SceneTransitionEffect Effect(Transform parent)
	{
		SceneTransitionEffect effect = Make.Add<SceneTransitionEffect>("Fade", parent);
		// The overlay sprite starts fully transparent, and its TweenAlpha is disabled, so nothing
		// fades while the scene is built.
		effect.gameObject.AddComponent<UISprite>().alpha = 0f;
		effect.Alpha = effect.gameObject.AddComponent<TweenAlpha>();
		effect.Alpha.from = 0f;
		effect.Alpha.duration = Fade;
		effect.Alpha.enabled = false;
		return effect;
	}

	static MinigameSelectScript BuildSelect()
	{
		GameObject root = Make.Root("MinigameSelect");
		AddSound(root.transform);
		MinigameSelectScript select = Make.Add<MinigameSelectScript>("Select", root.transform);
		select.Effect = Effect(root.transform);
		// The list: one entry, the ambulance game (the scene "Minigame" + its index).
		Make.EventButton("Ambulance", root.transform, Vector3.zero, () => select.LoadMinigame(1));
		Make.Button("Home", root.transform, new Vector3(-800, 400), select, "HomeButtonClick");
		// Activation comes last, so the components get Awake only after every inspector field
		// above has been set.
		root.SetActive(true);
		return select;
	}

	static MiniGameScenes BuildAmbulance(Action<MiniGameScenes> setup)
	{
		var s = new MiniGameScenes();
		GameObject root = Make.Root("Minigame1");
		Transform r = root.transform;
		s.Sound = AddSound(r);
		Make.Add<AdvertismentScript>("Ads", r);
		// A single fade effect is shared: it is given to both the ObjectsController and the
		// GameController.
		SceneTransitionEffect effect = Effect(r);

		ObjectsController o = s.Objects = Make.Add<ObjectsController>("Road", r);
		o.Effect = effect;
		o.Speed = Speed;
		o.DistanceIncreaseRate = 0.5f;
		o.ObstacleCreationInterval = 4f;
		o.PropsCreationInterval = 2f;
		o.CoinGenerationInterval = 4f;
		o.BottomTreshold = -700f;
		o.FinishSpawnTime = 6f;
		o.ObstacleParent = Make.Object("Obstacles", o.transform);
		// The obstacle starts at local y 600 with a 150 by 100 collider tagged Obstacle. Finish
		// and Tree pass no tag, so they get no collider.
		s.Obstacle = Prefab("Obstacle", 0, 600, "Obstacle", 150, 100);
		s.Coin = Prefab("Coin", 0, 1400, "Coin", 100, 100);
		s.Finish = Prefab("Finish", 0, 600, null, 0, 0);
		o.ObstaclePrefabs = new[] { s.Obstacle };
		o.PropPrefabs = new[] { Prefab("Tree", -600, 600, null, 0, 0) };
		o.CoinPrefab = s.Coin;
		o.FinishPrefab = s.Finish;

		// Both UI roots start hidden. The progress bar, the progress car and the lose popup go
		// under TransitionModeUI; the coins, lives, game over panel and exit button go under
		// MiniGameUI.
		GameObject free = o.MiniGameUI = Make.Hidden("MiniGameUI", r);
		GameObject story = o.TransitionModeUI = Make.Hidden("TransitionModeUI", r);
		o.Distance = Make.Add<UILabel>("Distance", r);
		o.ProgressBar = Make.Add<UISprite>("Progress", story.transform);
		o.ProgressBar.fillAmount = 0f;
		o.ProgressCar = Make.Object("ProgressCar", story.transform).transform;

		AmbulanceController a = s.Ambulance = o.Ambulance = Make.Add<AmbulanceController>("Ambulance", r);
		// The car starts on the middle lane, at x 0.
		a.Player = Make.Object("Car", a.transform, new Vector3(0, CarY)).transform;
		a.PlayerSprite = a.Player.gameObject.AddComponent<UISprite>();
		(a.PlayerCollider = a.Player.gameObject.AddComponent<BoxCollider2D>()).size = new Vector2(150, 200);
		a.PlayerPositions = new Transform[3];
		a.FakeTransforms = new Transform[3];
		a.FakeCollider2Ds = new BoxCollider2D[3];
		for (int i = 0; i < 3; i++)
		{
			a.PlayerPositions[i] = Make.Object("Lane" + i, a.transform, new Vector3((i - 1) * Lane, CarY)).transform;
			// Each lane has a probe collider, 150 by 400, centred at y 100, well above the car at
			// y -300.
			a.FakeCollider2Ds[i] = Make.Add<BoxCollider2D>("Probe" + i, a.transform, new Vector3((i - 1) * Lane, 100));
			a.FakeCollider2Ds[i].size = new Vector2(150, 400);
			a.FakeTransforms[i] = a.FakeCollider2Ds[i].transform;
		}
		a.Tip = Make.Object("Tip", a.transform, new Vector3(0, -100)).transform;
		a.TargetTag = "Obstacle";
		a.CoinTag = "Coin";
		a.TweenTime = 0.2f;
		s.Left = Make.Button("Left", r, new Vector3(-700, -400), a, "MoveLeft");
		s.Right = Make.Button("Right", r, new Vector3(700, -400), a, "MoveRight");

		// The same SimpleCoinsContoller is stored both in the scene object and in the
		// AmbulanceController.
		SimpleCoinsContoller c = s.Coins = a.CoinsContoller = Make.Add<SimpleCoinsContoller>("Coins", free.transform);
		c.Label = c.gameObject.AddComponent<UILabel>();
		c.GiftingCoins = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			c.GiftingCoins[i] = Make.Hidden("Gift" + i, c.transform);
			c.GiftingCoins[i].AddComponent<Animation>();
		}

		GameController g = s.Game = a.GameControl = Make.Add<GameController>("Game", r);
		g.Effect = effect;
		g.ProgressBar = o.ProgressBar;
		g.LifeEnabledSpriteName = "heart_on";
		g.LifeDisabledSpriteName = "heart_off";
		g.LifesParent = Make.Object("Lifes", free.transform);
		g.LifesTransitionParent = Make.Object("Lifes", story.transform);
		g.Lifes = new UISprite[4];
		g.TransitionSprites = new UISprite[4];
		// Four hearts are placed at x 600, 680, 760 and 840, at y 450. The transition set repeats
		// the same names and positions under the other parent.
		for (int i = 0; i < 4; i++)
		{
			(g.Lifes[i] = Make.Add<UISprite>("Life" + i, g.LifesParent.transform, new Vector3(600 + 80 * i, 450))).spriteName = "heart_on";
			(g.TransitionSprites[i] = Make.Add<UISprite>("Life" + i, g.LifesTransitionParent.transform, new Vector3(600 + 80 * i, 450))).spriteName = "heart_on";
		}
		// This prefab is made directly by EngineHost, so it is not registered for Resources.Load.
		// Its tweens are disabled until used.
		g.LifeDecreasePrefab = EngineHost.NewPrefab("LifeDecrease");
		g.LifeDecreasePrefab.AddComponent<UISprite>();
		g.LifeDecreasePrefab.AddComponent<TweenAlpha>().enabled = false;
		g.LifeDecreasePrefab.AddComponent<TweenPosition>().enabled = false;
		g.GameOverPanel = Make.Hidden("GameOver", free.transform);
		g.GameOverRecordLabel = Make.Add<UILabel>("Record", g.GameOverPanel.transform);
		g.GameOverDistance = Make.Add<UILabel>("Distance", g.GameOverPanel.transform);
		g.CoinsEarned = Make.Add<UILabel>("CoinsEarned", g.GameOverPanel.transform);
		g.Stars = Make.Hidden("Stars", g.GameOverPanel.transform);
		s.Restart = Make.Button("Restart", g.GameOverPanel.transform, new Vector3(-600, 200), g, "RestartGame");
		s.Exit = Make.Button("Exit", free.transform, new Vector3(-800, 400), g, "Exit");
		g.LosePopup = Make.Hidden("LosePopup", story.transform);

		s.Border = Make.Add<BorderMover>("Border", r, new Vector3(-900, 0));
		// The mover moves its own transform between two points on the scene's left edge, at y 1080
		// and -1080.
		s.Border.Border = s.Border.transform;
		s.Border.TopPoint = new Vector3(-900, 1080);
		s.Border.BottomPoint = new Vector3(-900, -1080);

		// setup runs while the root is still inactive, so any fields it changes are in place
		// before the first Awake.
		setup?.Invoke(s);
		root.SetActive(true);
		return s;
	}

	/// <summary>A prefab at that local position, with a tag and a collider of that size when a tag is given.</summary>
	public static GameObject Prefab(string name, float x, float y, string tag, float width, float height)
	{
		// Unlike Make.Prefab, this prefab is not registered for Resources, and its local position
		// is set on the asset itself.
		GameObject go = EngineHost.NewPrefab(name);
		go.transform.localPosition = new Vector3(x, y);
		go.AddComponent<UISprite>();
		// Without a tag, width and height are ignored and no collider is added.
		if (tag == null) return go;
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}
}
