// The mini-game scenes as the editor would hold them (MinigameSelect and the ambulance scene Minigame1), built
// inactive with their inspector fields set, then activated; and a few tiny helpers to make objects and click.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MiniGameScenes
{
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

	/// <summary>Registers both scenes; setup runs on each new ambulance scene before it is activated.</summary>
	public static void Register(Action<MiniGameScenes> setup = null)
	{
		SceneManager.RegisterScene("MinigameSelect", () => Select = BuildSelect());
		SceneManager.RegisterScene("Minigame1", () => Current = BuildAmbulance(setup));
	}

	/// <summary>Both scenes registered, the mode set, stepped into the ambulance scene.</summary>
	public static MiniGameScenes Enter(bool story, Action<MiniGameScenes> setup = null)
	{
		AnimalRotation.IsTransitionMode = story;
		AnimalRotation.IsFromMiniGame = false;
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

	/// <summary>An inactive scene root with a UIRoot and a UICamera.</summary>
	public static GameObject Root(string name)
	{
		GameObject root = Obj(name, null);
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		Obj("Camera", root.transform).AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		return root;
	}

	static SceneTransitionEffect Effect(Transform parent)
	{
		SceneTransitionEffect effect = Add<SceneTransitionEffect>("Fade", parent);
		effect.gameObject.AddComponent<UISprite>().alpha = 0f;
		effect.Alpha = effect.gameObject.AddComponent<TweenAlpha>();
		effect.Alpha.from = 0f;
		effect.Alpha.duration = Fade;
		effect.Alpha.enabled = false;
		return effect;
	}

	static MinigameSelectScript BuildSelect()
	{
		GameObject root = Root("MinigameSelect");
		MinigameSelectScript select = Add<MinigameSelectScript>("Select", root.transform);
		select.Effect = Effect(root.transform);
		Button("Home", root.transform, -800, 400, select, "HomeButtonClick");
		root.SetActive(true);
		return select;
	}

	static MiniGameScenes BuildAmbulance(Action<MiniGameScenes> setup)
	{
		var s = new MiniGameScenes();
		GameObject root = Root("Minigame1");
		Transform r = root.transform;
		s.Sound = Add<SoundManager>("Sound", r);
		s.Sound.SfxSource = Add<AudioSource>("Sfx", r);
		s.Sound.VoiceSource = Add<AudioSource>("Voice", r);
		s.Sound.MusicSource = Add<AudioSource>("Music", r);
		Add<AdvertismentScript>("Ads", r);
		SceneTransitionEffect effect = Effect(r);

		ObjectsController o = s.Objects = Add<ObjectsController>("Road", r);
		o.Effect = effect;
		o.Speed = Speed;
		o.DistanceIncreaseRate = 0.5f;
		o.ObstacleCreationInterval = 4f;
		o.PropsCreationInterval = 2f;
		o.CoinGenerationInterval = 4f;
		o.BottomTreshold = -700f;
		o.FinishSpawnTime = 6f;
		o.ObstacleParent = Obj("Obstacles", o.transform);
		s.Obstacle = Prefab("Obstacle", 0, 600, "Obstacle", 150, 100);
		s.Coin = Prefab("Coin", 0, 1400, "Coin", 100, 100);
		s.Finish = Prefab("Finish", 0, 600, null, 0, 0);
		o.ObstaclePrefabs = new[] { s.Obstacle };
		o.PropPrefabs = new[] { Prefab("Tree", -600, 600, null, 0, 0) };
		o.CoinPrefab = s.Coin;
		o.FinishPrefab = s.Finish;

		GameObject free = o.MiniGameUI = Obj("MiniGameUI", r);
		GameObject story = o.TransitionModeUI = Obj("TransitionModeUI", r);
		free.SetActive(false);
		story.SetActive(false);
		o.Distance = Add<UILabel>("Distance", r);
		o.ProgressBar = Add<UISprite>("Progress", story.transform);
		o.ProgressBar.fillAmount = 0f;
		o.ProgressCar = Obj("ProgressCar", story.transform).transform;

		AmbulanceController a = s.Ambulance = o.Ambulance = Add<AmbulanceController>("Ambulance", r);
		a.Player = Obj("Car", a.transform, 0, CarY).transform;
		a.PlayerSprite = a.Player.gameObject.AddComponent<UISprite>();
		(a.PlayerCollider = a.Player.gameObject.AddComponent<BoxCollider2D>()).size = new Vector2(150, 200);
		a.PlayerPositions = new Transform[3];
		a.FakeTransforms = new Transform[3];
		a.FakeCollider2Ds = new BoxCollider2D[3];
		for (int i = 0; i < 3; i++)
		{
			a.PlayerPositions[i] = Obj("Lane" + i, a.transform, (i - 1) * Lane, CarY).transform;
			a.FakeCollider2Ds[i] = Add<BoxCollider2D>("Probe" + i, a.transform, (i - 1) * Lane, 100);
			a.FakeCollider2Ds[i].size = new Vector2(150, 400);
			a.FakeTransforms[i] = a.FakeCollider2Ds[i].transform;
		}
		a.Tip = Obj("Tip", a.transform, 0, -100).transform;
		a.TargetTag = "Obstacle";
		a.CoinTag = "Coin";
		a.TweenTime = 0.2f;
		s.Left = Button("Left", r, -700, -400, a, "MoveLeft");
		s.Right = Button("Right", r, 700, -400, a, "MoveRight");

		SimpleCoinsContoller c = s.Coins = a.CoinsContoller = Add<SimpleCoinsContoller>("Coins", free.transform);
		c.Label = c.gameObject.AddComponent<UILabel>();
		c.GiftingCoins = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			c.GiftingCoins[i] = Obj("Gift" + i, c.transform);
			c.GiftingCoins[i].AddComponent<Animation>();
			c.GiftingCoins[i].SetActive(false);
		}

		GameController g = s.Game = a.GameControl = Add<GameController>("Game", r);
		g.Effect = effect;
		g.ProgressBar = o.ProgressBar;
		g.LifeEnabledSpriteName = "heart_on";
		g.LifeDisabledSpriteName = "heart_off";
		g.LifesParent = Obj("Lifes", free.transform);
		g.LifesTransitionParent = Obj("Lifes", story.transform);
		g.Lifes = new UISprite[4];
		g.TransitionSprites = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			(g.Lifes[i] = Add<UISprite>("Life" + i, g.LifesParent.transform, 600 + 80 * i, 450)).spriteName = "heart_on";
			(g.TransitionSprites[i] = Add<UISprite>("Life" + i, g.LifesTransitionParent.transform, 600 + 80 * i, 450)).spriteName = "heart_on";
		}
		g.LifeDecreasePrefab = EngineHost.NewPrefab("LifeDecrease");
		g.LifeDecreasePrefab.AddComponent<UISprite>();
		g.LifeDecreasePrefab.AddComponent<TweenAlpha>().enabled = false;
		g.LifeDecreasePrefab.AddComponent<TweenPosition>().enabled = false;
		g.GameOverPanel = Obj("GameOver", free.transform);
		g.GameOverRecordLabel = Add<UILabel>("Record", g.GameOverPanel.transform);
		g.GameOverDistance = Add<UILabel>("Distance", g.GameOverPanel.transform);
		g.CoinsEarned = Add<UILabel>("CoinsEarned", g.GameOverPanel.transform);
		g.Stars = Obj("Stars", g.GameOverPanel.transform);
		g.Stars.SetActive(false);
		s.Restart = Button("Restart", g.GameOverPanel.transform, -600, 200, g, "RestartGame");
		s.Exit = Button("Exit", free.transform, -800, 400, g, "Exit");
		g.GameOverPanel.SetActive(false);
		g.LosePopup = Obj("LosePopup", story.transform);
		g.LosePopup.SetActive(false);

		s.Border = Add<BorderMover>("Border", r, -900, 0);
		s.Border.Border = s.Border.transform;
		s.Border.TopPoint = new Vector3(-900, 1080);
		s.Border.BottomPoint = new Vector3(-900, -1080);

		setup?.Invoke(s);
		root.SetActive(true);
		return s;
	}

	/// <summary>The spawned objects on the road with that tag.</summary>
	public Transform[] OnRoad(string tag)
	{
		return Array.FindAll(Objects.ObstacleParent.GetComponentsInChildren<Transform>(), t => t.CompareTag(tag));
	}

	public int LivesLost(UISprite[] hearts)
	{
		return Array.FindAll(hearts, h => h.spriteName == Game.LifeDisabledSpriteName).Length;
	}

	/// <summary>The ambulance's lane, from where it stands.</summary>
	public int CarLane { get { return (int)Math.Round(Ambulance.Player.localPosition.x / Lane) + 1; } }

	/// <summary>Presses the lane buttons until the ambulance is in that lane.</summary>
	public void SteerTo(int lane)
	{
		while (CarLane != lane)
		{
			Click((CarLane < lane ? Right : Left).gameObject);
			EngineHost.Run(0.2f);
		}
	}

	// Tiny helpers.

	public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	/// <summary>A prefab at that local position, with a tag and a collider of that size when a tag is given.</summary>
	public static GameObject Prefab(string name, float x, float y, string tag, float width, float height)
	{
		GameObject go = EngineHost.NewPrefab(name);
		go.transform.localPosition = new Vector3(x, y);
		go.AddComponent<UISprite>();
		if (tag == null) return go;
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>A 200x100 button whose click calls the method of target.</summary>
	public static UIButton Button(string name, Transform parent, float x, float y, MonoBehaviour target, string method)
	{
		UISprite sprite = Add<UISprite>(name, parent, x, y);
		sprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 100);
		UIButton button = sprite.gameObject.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>A tap with the pointer on the object: pressed for one frame, then released.</summary>
	public static void Click(GameObject go)
	{
		Vector3 p = go.transform.position + new Vector3(Screen.width / 2f, Screen.height / 2f);
		Input.SetPointer(p, true);
		EngineHost.Step();
		Input.SetPointer(p, false);
		EngineHost.Step();
	}
}
