// The game's Main scene, built in code as a loaded scene would hold it: the real classes with the inspector
// values they read (the catalogue of ills, problems, tools and animals is in MainScene.Catalogue.cs).
// Everything is made under the inactive "UI Root" and activated at the end, so every field is set before any
// Awake; the managers come first in the hierarchy, in the order their Awakes need (GameData before
// HealingData, IllIconsContoller before HealingData, ToolsPositions before the tools...), as the game's
// script execution order has them.
//   MainScene.Load(setup) loads it as the game does (LoadScene("Main")) and steps the frame that builds it;
//   MainScene.Register(setup) makes it the scene that SceneManager.LoadScene("Main") builds;
//   MainScene.Build(setup) builds it at once. setup runs before the activation (to add problems or ills,
//   or change inspector values). MainScene.Current is the scene built last (null after EngineHost.Reset).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class MainScene
{
	/// <summary>
	/// The index in this array is the animal id everywhere in the scene. It sets the order of the
	/// home prices and carousel slots, AnimalTimings, HealingData.AnimalsData, the Csv table rows,
	/// HealingProcess's body names and Congratz's texture names. BuildCatalogue also makes one body
	/// and one CongratzAnimalPrefabs/&lt;name&gt; prefab per entry, in this order. Reordering,
	/// adding or removing a name therefore moves every id at once. Adding a name also needs a
	/// Resources body and happy prefab of that name.
	/// </summary>
	public static readonly string[] AnimalNames = { "bear", "goat", "dog", "pig", "wolf", "cat", "hare", "deer", "fox", "owl", "horse", "cow", "duck" };
	public static MainScene Current;

	public GameObject Root;
	public UIRoot UIRoot;
	public Camera Camera;
	public UICamera UICamera;
	// Managers, in Awake order.
	public GameData GameData;
	public UIResolutionSwitcher Graphics;
	public ScenarioScript Scenario;
	public CustomizationController Customization;
	public IllIconsContoller IllIcons;
	public AnimalTimings AnimalTimings;
	public HealingData HealingData;
	public CSVParser Csv;
	public WoundsGenerationSystem Generator;
	public ToolsPositions ToolsPositions;
	public HealingProcess HealingProcess;
	public SoundManager Sound;
	public CoinsController Coins;
	public AdvertismentScript Ads;
	public IABPanelScript IABPanel;
	public MainIABScript IAB;
	public LocalNotificationsScript Notifications;
	public InternetCoonection Internet;
	public EyesMover EyesMover;
	public PainFacesController PainFaces;
	public FoamController Foam;
	public FlurryInit FlurryInit;
	public ArtVoteManager ArtVote;
	public FirebaseManager Firebase;
	public AndroidBackButtonFunc BackButton;
	// Home screen.
	public UIPanel HomeScreen;
	public AnimalRotation AnimalRotation;
	public DelayTimer DelayTimer;
	public ButtonUpdater ButtonUpdater;
	public UIButton PlayButton;
	public OnHealthyFade HealthyFade;
	public AutoScroll Scroll;
	public HomePanelSmallAnimalsLoader SmallAnimals;
	// The round's screens.
	public UIPanel HealingScreen, CaringScreen, ChestPanel, PresentsScreen;
	public UIEventButton HealingHomeButton, CaringHomeButton;
	public AidBagScript AidBag;
	public ChestScript Chest;
	public UIEventButton[] ChestButtons;
	public UIButton AdChestButton;
	public UIEventButton CoinsChestButton;
	public CongratzScript Congratz;
	public UIButton PresentsHomeButton;
	public ScreenTransitionAnimation Transition;
	public GameObject OptionsPanel, IAPanel, PanelParent;

	/// <summary>
	/// The static constructor runs once, before MainScene is first used, so the reset handler is
	/// subscribed only once however many scenes are built.
	/// </summary>
	static MainScene()
	{
		EngineHost.OnReset += () => Current = null;
	}

	/// <summary>Loads the scene as the game does, SceneManager.LoadScene("Main"), and steps the frame that builds
	/// it (Awake, OnEnable, Start); returns it.</summary>
	public static MainScene Load(Action<MainScene> setup = null)
	{
		// Register must come first so that the LoadScene call below builds with this setup and not
		// with one registered earlier.
		Register(setup);
		SceneManager.LoadScene("Main");
		// The scene is returned only after one stepped frame, so its Awakes and Starts have
		// already run. The returned value is whatever Build last stored in Current.
		Player.Step();
		return Current;
	}

	public static void Register(Action<MainScene> setup = null)
	{
		// The lambda captures setup, so every later LoadScene("Main") builds a fresh MainScene
		// with the same setup, not a reused instance.
		SceneManager.RegisterScene("Main", () => Build(setup));
	}

	public static MainScene Build(Action<MainScene> setup = null)
	{
		// The constructor leaves Root inactive with every field and the catalogue already set, so
		// setup can still change inspector values that the managers read in Awake.
		var s = new MainScene();
		setup?.Invoke(s);
		// Activating Root is what runs the Awakes. Current is assigned only after SetActive
		// returns, so during those Awakes Current still holds the previously built scene, or null
		// after a reset.
		s.Root.SetActive(true);
		return Current = s;
	}

	/// <summary>Screens and overlays by name, for reports.</summary>
	public IEnumerable<GameObject> Screens()
	{
		// Eight entries; IAPanel and OptionsPanel are already GameObjects, the others are the
		// objects of their components.
		return new[] { HomeScreen.gameObject, HealingScreen.gameObject, AidBag.gameObject, CaringScreen.gameObject, ChestPanel.gameObject, PresentsScreen.gameObject, IAPanel, OptionsPanel };
	}

	/// <summary>No screen transition running and the home button free.</summary>
	public bool Idle { get { return !Transition.Texture.activeSelf && !HealingProcess.HomeButtonBlocker; } }

	MainScene()
	{
		Root = new GameObject("UI Root");
		// Root is deactivated before any component is added, so nothing added below runs Awake
		// until Build activates it.
		Root.SetActive(false);
		UIRoot = Root.AddComponent<UIRoot>();
		Transform r = Root.transform;
		UICamera = Make.Add<UICamera>("Camera", r);
		// The Camera is read back from the object that Make.Add created for the UICamera. The
		// "MainCamera" tag lets Unity's Camera.main find it.
		Camera = UICamera.GetComponent<Camera>();
		Camera.tag = "MainCamera";

		// Children of "Managers" are added in the Awake order the managers need, so inserting a
		// manager means choosing its place in this sequence. RandomSeed is added here but kept in
		// no field.
		Transform m = Make.Object("Managers", r).transform;
		GameData = Make.Add<GameData>("GameData", m);
		Make.Add<RandomSeed>("RandomSeed", m);
		Graphics = Make.Add<UIResolutionSwitcher>("UIResolutionSwitcher", m);
		Scenario = Make.Add<ScenarioScript>("Scenario", m);
		Customization = Make.Add<CustomizationController>("Customization", m);
		IllIcons = Make.Add<IllIconsContoller>("IllIcons", m);
		AnimalTimings = Make.Add<AnimalTimings>("AnimalTimings", m);
		HealingData = Make.Add<HealingData>("HealingData", m);
		Generator = Make.Add<WoundsGenerationSystem>("WoundsGeneration", m);
		ToolsPositions = Make.Add<ToolsPositions>("ToolsPositions", m);
		HealingProcess = Make.Add<HealingProcess>("HealingProcess", m);
		Sound = Make.Add<SoundManager>("SoundManager", m);
		Coins = Make.Add<CoinsController>("CoinsController", m);
		Ads = Make.Add<AdvertismentScript>("Advertisment", m);
		IABPanel = Make.Add<IABPanelScript>("IABPanel", m);
		IAB = Make.Add<MainIABScript>("IAB", m);
		Notifications = Make.Add<LocalNotificationsScript>("LocalNotifications", m);
		Internet = Make.Add<InternetCoonection>("InternetConnection", m);
		EyesMover = Make.Add<EyesMover>("EyesMover", m);
		PainFaces = Make.Add<PainFacesController>("PainFaces", m);
		Foam = Make.Add<FoamController>("Foam", m);
		FlurryInit = Make.Add<FlurryInit>("Flurry", m);
		ArtVote = Make.Add<ArtVoteManager>("ArtVote", m);
		Firebase = Make.Add<FirebaseManager>("Firebase", m);
		BackButton = Make.Add<AndroidBackButtonFunc>("BackButton", m);

		// The order of these calls matters. SetManagers reads screens and panels made by the
		// Build* calls before it. BuildCatalogue runs last because SetManagers resets Generator's
		// lists' users (CaringToolsNames becomes an empty array), which AddProblem then appends
		// to. BuildCatalogue also sets Chest.Drops, so Chest must exist first.
		BuildCoinsBar(r);
		BuildHome(r);
		BuildHealing(r);
		BuildCaring(r);
		BuildChests(r);
		BuildPresents(r);
		BuildOverlays(r);
		SetManagers();
		BuildCatalogue();
	}

	void BuildCoinsBar(Transform r)
	{
		// The coins bar starts at its home position (700, 470); HealingPanelPosition is the same
		// x, 70 pixels lower, for the healing screens.
		Coins.CCTranform = Make.Object("Coins", r, new Vector3(700f, 470f)).gameObject;
		Coins.MainPanelPosition = Make.Object("CoinsOnHome", r, new Vector3(700f, 470f)).transform;
		Coins.HealingPanelPosition = Make.Object("CoinsOnHealing", r, new Vector3(700f, 400f)).transform;
		Coins.CoinsLabel = Make.Add<UILabel>("Label", Coins.CCTranform.transform);
		// Both tweens are added disabled so they stay still when Root activates, until something
		// enables them.
		Coins.CoinsLabel.gameObject.AddComponent<TweenColor>().enabled = false;
		Coins.CoinsLabel.gameObject.AddComponent<TweenScale>().enabled = false;
		Coins.Delay = 0.2f;
		Coins.GiftingCoins = new GameObject[3];
		Coins.Animations = new Animation[3];
		// Three gift coins, named Coin1 to Coin3 with clips Coin1_gift to Coin3_gift, each hidden
		// until played.
		for (int i = 0; i < 3; i++)
		{
			Coins.Animations[i] = Make.Add<Animation>("Coin" + (i + 1), Coins.CCTranform.transform);
			Coins.Animations[i].clip = Make.Clip("Coin" + (i + 1) + "_gift", 1f);
			Coins.GiftingCoins[i] = Coins.Animations[i].gameObject;
			Coins.GiftingCoins[i].SetActive(false);
		}
	}

	void BuildHome(Transform r)
	{
		HomeScreen = Make.Add<UIPanel>("MainPanel", r);
		Transform h = HomeScreen.transform;
		AnimalRotation = h.gameObject.AddComponent<AnimalRotation>();
		DelayTimer = h.gameObject.AddComponent<DelayTimer>();
		SmallAnimals = h.gameObject.AddComponent<HomePanelSmallAnimalsLoader>();
		int n = AnimalNames.Length;
		AnimalRotation.AnimalNames = AnimalNames;
		// A cloned array, so changing prefab names does not change AnimalNames or the arrays that
		// share it.
		AnimalRotation.AnimalsPrefabsNames = (string[])AnimalNames.Clone();
		AnimalRotation.AnimalPrices = new int[n];
		// Ids 0 and 1 keep price 0. From id 2 the price is 1000 + 500 × (id − 2): id 2 costs 1000,
		// id 3 costs 1500, and the last, id 12, costs 6000.
		for (int i = 2; i < n; i++)
			AnimalRotation.AnimalPrices[i] = 1000 + 500 * (i - 2);
		AnimalRotation.AnimalName = Make.Add<UILabel>("AnimalName", h, new Vector3(0f, 420f));
		AnimalRotation.BannerObjects = new[] { Make.Object("BannerPlace", h, new Vector3(0f, 500f)) };
		AnimalRotation.SmallAnimalsLoader = SmallAnimals;
		AnimalRotation.SoundDelayOnEnable = 1f;
		// The coins panel: the shortfall, a button that buys a candy pack and one that closes it.
		AnimalRotation.GetCoinsPanel = Make.Prefab("Panels/GetCoins");
		Transform gc = AnimalRotation.GetCoinsPanel.transform;
		GetCoinsPanelScript getCoins = gc.gameObject.AddComponent<GetCoinsPanelScript>();
		getCoins.Label = Make.Add<UILabel>("Label", gc);
		Make.Button("GetButton", gc, new Vector3(0f, -150f), getCoins, "OnGetButton");
		Make.Button("CloseButton", gc, new Vector3(500f, 250f), getCoins, "OnCloseButton");

		// The carousel: one small animal per slot, 400 pixels apart; the strip moves so the chosen one is at x = 0.
		GameObject catcher = Make.Widget<UIWidget>("SwipeCatcher", h, new Vector3(0f, 100f), 1920, 500).gameObject;
		Scroll = Make.Add<AutoScroll>("Scroll", h, new Vector3(0f, 100f));
		Scroll.X = new float[n];
		Scroll.Connection = new int[n];
		Scroll.SwipeCatcher = catcher;
		Scroll.ScrollTime = 0.3f;
		Scroll.ResizeRange = 300f;
		Scroll.AutoSelectRange = 60f;
		Scroll.SelectionSizeMultiplier = 0.3f;
		Scroll.MoverDelay = 3f;
		Scroll.SwipeTreshold = 100f;
		SmallAnimals.AnimalsIcon = new UITexture[n];
		SmallAnimals.CheckIcons = new GameObject[n];
		SmallAnimals.HealthyStateSpriteSize = new Vector2[n];
		SmallAnimals.IllStateSpriteSize = new Vector2[n];
		SmallAnimals.HealthySpritesPath = "SmallAnimals/Healthy";
		SmallAnimals.IllSpritesPath = "SmallAnimals/Ill";
		DelayTimer.ScrollLabels = new UILabel[n];
		// Slot i sits at x = 400 × i inside the strip, and Scroll.X[i] = −400 × i is the strip
		// position that brings it to the centre. For example, animal 3 sits at 1200, and the strip
		// at −1200 puts it at x = 0. Connection maps each slot to the animal of the same index.
		for (int i = 0; i < n; i++)
		{
			Scroll.X[i] = -400f * i;
			Scroll.Connection[i] = i;
			UITexture icon = Make.Add<UITexture>("Animal" + i, Scroll.transform, new Vector3(400f * i, 0f));
			icon.width = icon.height = 300;
			AutoSelect select = icon.gameObject.AddComponent<AutoSelect>();
			select.Data = Scroll;
			select.Tex = icon;
			select.AnimalId = i;
			select.Transform = icon.transform;
			select.CheckSprite = Make.Add<UISprite>("Check", icon.transform);
			SmallAnimals.AnimalsIcon[i] = icon;
			SmallAnimals.CheckIcons[i] = select.CheckSprite.gameObject;
			SmallAnimals.HealthyStateSpriteSize[i] = SmallAnimals.IllStateSpriteSize[i] = new Vector2(300f, 300f);
			// Each icon gets its own timer label, indexed like the animals, for DelayTimer.
			DelayTimer.ScrollLabels[i] = Make.Labels(icon.transform, false, "Timer")[0];
		}

		// The play/buy button and its looks, one per ButtonUpdater.AnimalStatus.
		PlayButton = Make.Button("PlayButton", h, new Vector3(0f, -330f), AnimalRotation, "OnPlayButton");
		Transform b = PlayButton.transform;
		ButtonUpdater = b.gameObject.AddComponent<ButtonUpdater>();
		ButtonUpdater.Button = b.GetComponent<UISprite>();
		ButtonUpdater.ButtonAnimation = b.gameObject.AddComponent<Animation>();
		ButtonUpdater.ButtonAnimation.clip = Make.Clip("PlayButtonPulse", 1f);
		string[] states = Enum.GetNames(typeof(ButtonUpdater.AnimalStatus));
		ButtonUpdater.ButtonSprite = Array.ConvertAll(states, st => "button_" + st.ToLowerInvariant());
		ButtonUpdater.ButtonLabel = Array.ConvertAll(Make.Labels(b, false, states), l => l.gameObject);
		ButtonUpdater.PurchaseStateIcons = Make.Hidden("PurchaseIcons", b);
		ButtonUpdater.RewardUnlockButton = Make.Hidden("RewardUnlockButton", b);
		// A healthy animal's state: its label on the button, and over the animal the overlay that a tap takes to
		// the mini-games, with a button that closes it.
		Transform healthy = ButtonUpdater.ButtonLabel[(int)ButtonUpdater.AnimalStatus.Healthy].transform;
		// HealthyFade is a child of the Healthy label, so it can only be visible while that
		// label's object is active.
		HealthyFade = Make.Widget<UISprite>("HealthyFade", healthy, new Vector3(0f, 430f), 400, 400, 25).gameObject.AddComponent<OnHealthyFade>();
		Make.Button("Close", HealthyFade.transform, new Vector3(250f, 250f), HealthyFade, "OnFadeClick");
		DelayTimer.UniButton = ButtonUpdater;
		DelayTimer.NormalLabel = Make.Add<UILabel>("NormalLabel", b);
		DelayTimer.TimerLabel = Make.Labels(b, false, "TimerLabel")[0];

		IllIcons.MainMenuIllsObject = Make.Object("Ills", h, new Vector3(0f, -200f));
		// Four ill icons and four filling sprites on the home screen. The healing and
		// congratulations screens make four of each too.
		IllIcons.MainMenuSprites = Make.Sprites(IllIcons.MainMenuIllsObject.transform, "Ill", 4);
		IllIcons.MainMenuFillingSprites = Make.Sprites(IllIcons.MainMenuIllsObject.transform, "Filling", 4, true);
		IABPanel.IAPButton = Make.Button("StoreButton", h, new Vector3(-800f, 450f), IABPanel, "OpenStore").gameObject;
		// The full-version slot sits one carousel step past the last animal: 400 × 13 = 5200,
		// after animal 12 at 4800.
		IABPanel.FullVersionOnScroll = Make.Object("FullVersionSlot", Scroll.transform, new Vector3(400f * n, 0f));
		IABPanel.Banner = Make.Object("Banner", h);
		ArtVote.Promo = Make.Hidden("Promo", h, new Vector3(800f, -400f));
		ArtVote.Header = Make.Add<UILabel>("Header", ArtVote.Promo.transform);
	}

	void BuildHealing(Transform r)
	{
		HealingScreen = Make.Add<UIPanel>("Healing", r);
		// The round's screens start inactive; only the home screen is active when Root activates.
		HealingScreen.gameObject.SetActive(false);
		Transform hs = HealingScreen.transform;
		GameObject toolPanel = Make.Object("ToolPanel", hs);
		// Healing tools hang under ToolParent at x = −750, the left edge, inside the ToolPanel
		// that AidBag also gets.
		ToolsPositions.ToolParent = Make.Object("ToolParent", toolPanel.transform, new Vector3(-750f, 0f));
		ToolsPositions.NailParent = Make.Object("NailParent", hs);
		HealingProcess.OrigParent = hs.gameObject;
		HealingHomeButton = Make.EventButton("HomeButton", hs, new Vector3(-850f, 470f), () => HealingProcess.HomeButtonReset(HealingScreen));

		Transform icons = Make.Object("IllIcons", hs, new Vector3(0f, 450f)).transform;
		IllIcons.HealingIconsParent = icons.gameObject;
		IllIcons.HealingPanelSprites = Make.Sprites(icons, "Ill", 4);
		IllIcons.HealingFillingSprites = Make.Sprites(icons, "Filling", 4, true);
		IllIcons.HealingCheckBoxSprites = Array.ConvertAll(Make.Sprites(icons, "Check", 4), c => c.gameObject);
		HealingProcess.IllDetectedSprite = Make.Add<UISprite>("IllDetected", hs, new Vector3(500f, 300f));
		HealingProcess.IllDetectedAnimation = HealingProcess.IllDetectedSprite.gameObject.AddComponent<Animation>();
		HealingProcess.IllDetectedAnimation.playAutomatically = false;
		// Four ill-detection clips, IllDetected0 to IllDetected3. The animation does not play on
		// activation.
		HealingProcess.IllDetectionClips = new AnimationClip[4];
		for (int i = 0; i < 4; i++)
			HealingProcess.IllDetectionClips[i] = Make.Clip("IllDetected" + i, 1f);

		// The aid bag: four looks of the tool to pick, the two paid ones behind coin blockers.
		AidBag = Make.Add<AidBagScript>("AidBag", hs);
		AidBag.gameObject.SetActive(false);
		Transform ab = AidBag.transform;
		AidBag.ToolPanel = toolPanel;
		AidBag.AidBagTools = new UISprite[4];
		// A look is tapped, or dragged into the bag (the zone tagged "AidBagZone").
		for (int i = 0; i < 4; i++)
		{
			// The four looks sit 300 pixels apart at x = −450, −150, 150 and 450. Each is its own
			// working zone, and a look is dropped on the "AidBag" zone tagged below.
			AidBagToolScript look = Make.Widget<UISprite>("Tool" + i, ab, new Vector3(-450f + 300f * i, 0f), 200, 100, 30).gameObject.AddComponent<AidBagToolScript>();
			look.Sprite = AidBag.AidBagTools[i] = look.GetComponent<UISprite>();
			look.WorkingZoneTransform = look.transform;
			look.WorkingZoneCollider = look.GetComponent<BoxCollider2D>();
			look.Tag = "AidBagZone";
			look.Index = i;
			Grab(ref look.GrabOffset, ref look.TweenTime);
		}
		Make.Widget<UIWidget>("Zone", ab, new Vector3(0f, -350f), 400, 200).tag = "AidBagZone";
		AidBag.Blockers = new GameObject[2];
		AidBag.CounterLabels = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			// The blocker is declared before it is assigned so the lambda can refer to it. Because
			// it is declared inside the loop, each lambda sees its own blocker.
			UIEventButton blocker = null;
			// Blockers cover looks 1 and 2, taking their positions. Look 0 is left free, and so is
			// look 3.
			blocker = Make.EventButton("Blocker" + (i + 1), ab, AidBag.AidBagTools[i + 1].transform.localPosition, () => AidBag.OnCoinsBlockedClick(blocker.gameObject), 40);
			AidBag.Blockers[i] = blocker.gameObject;
			// Counters sit under the two blocked looks at x = −150 and 150, y = −150, each
			// starting at "0".
			AidBag.CounterLabels[i] = Make.Add<UILabel>("Count", Make.Add<UISprite>("Counter" + (i + 1), ab, new Vector3(-150f + 300f * i, -150f)).transform);
			AidBag.CounterLabels[i].text = "0";
		}
		AidBag.FallingTool = Make.Add<UISprite>("FallingTool", ab);
		AidBag.FallingToolAnimation = AidBag.FallingTool.gameObject.AddComponent<Animation>();
		AidBag.FallingTool.gameObject.SetActive(false);
		HealingProcess.AidBag = AidBag.gameObject;
		// IABPanel gets the same array instance as AidBag.Blockers, not a copy.
		IABPanel.AidBagFullVerBlocker = AidBag.Blockers;
	}

	void BuildCaring(Transform r)
	{
		CaringScreen = Make.Add<UIPanel>("Care", r);
		CaringScreen.gameObject.SetActive(false);
		Transform cs = CaringScreen.transform;
		// The care parent is also where Foam places its foam.
		HealingProcess.OrigCareParent = Make.Object("CareParent", cs);
		ToolsPositions.CareToolParent = Make.Object("CareToolParent", cs, new Vector3(-750f, 0f));
		Foam.FoamParent = HealingProcess.OrigCareParent;
		CaringHomeButton = Make.EventButton("HomeButton", cs, new Vector3(-850f, 470f), () => HealingProcess.HomeButtonReset(CaringScreen));
	}

	void BuildChests(Transform r)
	{
		ChestPanel = Make.Add<UIPanel>("ChestPanel", r);
		ChestPanel.gameObject.SetActive(false);
		Transform cp = ChestPanel.transform;
		Chest = cp.gameObject.AddComponent<ChestScript>();
		// Step 1: three chests, one free pick; the others fly away.
		Chest.Step1 = Make.Object("Step1", cp);
		ChestButtons = new UIEventButton[3];
		Chest.Step1Chests = new Animation[3];
		Chest.Step1ChestsPosition = new Vector3[3];
		for (int i = 0; i < 3; i++)
		{
			// The loop variable is copied because a C# for loop shares one i across iterations.
			// Capturing i directly would give every chest the value 3.
			int chest = i;
			// Chests at x = −450, 0 and 450.
			Chest.Step1ChestsPosition[i] = new Vector3(-450f + 450f * i, 0f);
			ChestButtons[i] = Make.EventButton("Chest" + i, Chest.Step1.transform, Chest.Step1ChestsPosition[i], () => Chest.OnChestClick(chest));
			Chest.Step1Chests[i] = ChestButtons[i].gameObject.AddComponent<Animation>();
			Chest.Step1Chests[i].playAutomatically = false;
		}
		// Steps 2 and 3: a chest opened by watching a rewarded video each.
		Chest.Step2 = Make.Object("Step2", cp);
		AdChestButton = Make.Button("AdChest", Chest.Step2.transform, Vector3.zero, Chest, "OnAdChestClick");
		Chest.Step3 = Make.Object("Step3", cp);
		// The coins chest calls OnCoinsChestClick with 100.
		CoinsChestButton = Make.EventButton("CoinsChest", Chest.Step3.transform, Vector3.zero, () => Chest.OnCoinsChestClick(100));
		Chest.OpenChestStep = Make.Object("OpenChestStep", cp);
		Chest.OpenChest = Make.Add<UISprite>("OpenChest", Chest.OpenChestStep.transform).gameObject;
		Chest.DefaultGift = Make.Object("DefaultGift", Chest.OpenChest.transform);
		Chest.DefaultGiftLabel = Make.Add<UILabel>("Label", Chest.DefaultGift.transform);
		Chest.SpecGift = Make.Add<UISprite>("SpecGift", Chest.OpenChest.transform);
		Chest.Particle = Make.Add<ParticleSystem>("Particle", cp);
		Chest.CloseButton = Make.Button("CloseButton", cp, new Vector3(850f, 470f), Chest, "ToCongratzPanel").gameObject;
		Chest.SkipButtonStep2 = Make.Button("SkipStep2", cp, new Vector3(0f, -350f), Chest, "ToStep3").gameObject;
		Chest.SkipButtonStep3 = Make.Button("SkipStep3", cp, new Vector3(0f, -350f), Chest, "ToCongratzPanel").gameObject;
		// A 1920 × 1080 widget over the chest panel whose collider ChestScript keeps as
		// OverallCollider.
		Chest.OverallCollider = Make.Widget<UIWidget>("InputBlocker", cp, Vector3.zero, 1920, 1080, 100).GetComponent<BoxCollider2D>();
		Chest.OpenChestDelay = 1f;
		Chest.TopProbability = 0.3f;
	}

	void BuildPresents(Transform r)
	{
		PresentsScreen = Make.Add<UIPanel>("CongratzPanel", r);
		PresentsScreen.gameObject.SetActive(false);
		Transform ps = PresentsScreen.transform;
		Congratz = ps.gameObject.AddComponent<CongratzScript>();
		// The same array as AnimalNames, so texture names match the CongratzAnimalPrefabs made per
		// animal in BuildCatalogue.
		Congratz.HappyAnimalTextureNames = AnimalNames;
		Congratz.GratzStars = Make.Object("Stars", ps);
		Congratz.TempGratzStep = Make.Object("ComeBackLater", ps);
		Congratz.TextLabel = Make.Add<UILabel>("Text", ps, new Vector3(0f, 400f));
		Congratz.TimerLabel = Make.Add<UILabel>("Timer", Congratz.TempGratzStep.transform);
		Congratz.TextId = "congratz_text";
		IllIcons.CongratzPanelSprites = Make.Sprites(ps, "Ill", 4);
		PresentsHomeButton = Make.Button("HomeButton", ps, new Vector3(0f, -400f), Congratz, "OnCongrazButton");
		// A second handler on the same click, added after OnCongrazButton, so one tap also calls
		// ResetGameCicle on HealingProcess.
		PresentsHomeButton.onClick.Add(new EventDelegate(HealingProcess, "ResetGameCicle"));
	}

	void BuildOverlays(Transform r)
	{
		Transition = Make.Add<ScreenTransitionAnimation>("Transition", r);
		Transform t = Transition.transform;
		Transition.UiTexture = Make.Add<UITexture>("Cover", t);
		// Depth 200 puts the cover above the widgets made in this scene.
		Transition.UiTexture.depth = 200;
		Transition.Texture = Transition.UiTexture.gameObject;
		Transition.Tween = Transition.Texture.AddComponent<TweenAlpha>();
		Transition.Tween.from = 0f;
		Transition.Tween.to = 1f;
		Transition.Tween.duration = 0.3f;
		Transition.Tween.enabled = false;
		// When the fade-in finishes, AlphaBack on the transition is called.
		Transition.Tween.onFinished.Add(new EventDelegate(Transition, "AlphaBack"));
		// The cover starts inactive; Idle reads its activeSelf, so a new scene reports Idle as
		// long as HomeButtonBlocker is false.
		Transition.Texture.SetActive(false);
		Transition.Label = Make.Labels(t, false, "Label")[0].gameObject;
		Transition.AmbulanceAnimation = Make.Add<Animation>("Ambulance", t);
		Transition.AmbulanceAnimation.playAutomatically = false;
		Transition.AmbulanceForwardAnim = Make.Clip("AmbulanceForward", 1f);
		Transition.AmbulanceReverseAnim = Make.Clip("AmbulanceReverse", 1f);
		Transition.AmbulanceAnimTime = 1f;
		// Two transition textures, ambulance and fade.
		Transition.Textures = new[] { new Texture { name = "transition_ambulance" }, new Texture { name = "transition_fade" } };

		OptionsPanel = Make.Hidden("OptionsPanel", r);
		IAPanel = Make.Hidden("IAPanel", r);
		IABPanel.FullVersionInStorePanel = Make.Object("FullVersion", IAPanel.transform);
		// PanelParent is shared by ToolsPositions and IABPanel as the place for spawned panels.
		PanelParent = Make.Object("Panels", r);
	}

	void SetManagers()
	{
		int n = AnimalNames.Length;
		AnimalTimings.AnimalDelaysData = new AnimalTimings.AnimalDelays[n];
		HealingData.AnimalsData = new HealingData.AnimalsHealingData[n];
		for (int i = 0; i < n; i++)
		{
			// Every animal gets a 600-second (10-minute) timeout and an empty list of detected
			// ills.
			AnimalTimings.AnimalDelaysData[i] = new AnimalTimings.AnimalDelays { AnimalName = AnimalNames[i], TimeoutInSeconds = 600 };
			HealingData.AnimalsData[i] = new HealingData.AnimalsHealingData { AnimalName = AnimalNames[i], DetectedIlls = new List<HealingData.Ill>() };
		}
		// The predefined table, sized for src/Resources/PredefinedIlls.csv (13 animals, 3 rounds, one ill
		// each) and filled by the parser, as the editor did for the asset.
		Csv = ScriptableObject.CreateInstance<CSVParser>();
		Csv.name = Csv.PathToFile = "PredefinedIlls";
		Csv.PredefinedIlls = new CSVParser.PredefinedData[n];
		for (int i = 0; i < n; i++)
			Csv.PredefinedIlls[i] = new CSVParser.PredefinedData { Steps = new[] { CsvRound(), CsvRound(), CsvRound() } };
		Csv.ParseData();
		HealingData.PredefinedData = Csv;

		// Two graphics sets, HD for screens longer than 1500 pixels and SD for the others, each with its atlas, font
		// and texture; HD is the reference the scene was made with, so its texture is the one the widgets show.
		Graphics.ReferenceResolution = "HD";
		// The reference atlas and font are prefabs apart from those of the HD and SD sets made in
		// GraphicsSet.
		Graphics.ReferenceAtlases = new[] { EngineHost.NewPrefab("Atlas").AddComponent<UIAtlas>() };
		Graphics.ReferenceFonts = new[] { EngineHost.NewPrefab("Font").AddComponent<UIFont>() };
		// The HD set is listed first, with Make.Blank, the texture the bodies and logo also use.
		// SD gets its own named texture, so the two can be told apart.
		Graphics.Resolutions = new List<UIResolutionInfo> { GraphicsSet("HD", 1500, Make.Blank), GraphicsSet("SD", 0, new Texture { name = "blank_sd" }) };

		// Four tool slots 200 pixels apart, from y = 300 down to −300.
		ToolsPositions.ToolPosition = new[] { new Vector3(0f, 300f), new Vector3(0f, 100f), new Vector3(0f, -100f), new Vector3(0f, -300f) };
		ToolsPositions.IdleToolDepth = 10;
		// A dragged tool is drawn at depth 20, above idle tools at 10 and wounds at 5.
		ToolsPositions.DragToolDepth = 20;
		ToolsPositions.ReturnDuration = 0.5f;
		ToolsPositions.HealingPanel = HealingScreen.gameObject;
		ToolsPositions.ThermoScalePos = new Vector3(-500f, 300f);
		ToolsPositions.PanelParent = PanelParent;

		HealingProcess.AnimalBodysNames = AnimalNames;
		HealingProcess.AnimalNames = AnimalNames;
		HealingProcess.HomeScreen = HomeScreen;
		HealingProcess.HealingScreen = HealingScreen;
		HealingProcess.CaringScreen = CaringScreen;
		HealingProcess.ChestPanel = ChestPanel;
		HealingProcess.PresentsScreen = PresentsScreen;
		// Four panels; ChestPanel is set on its own field above but not listed here.
		HealingProcess.Panels = new[] { HomeScreen.gameObject, HealingScreen.gameObject, CaringScreen.gameObject, PresentsScreen.gameObject };
		// Both tool lists share one empty array. CaringToolsNames starts empty so that
		// AddProblem's appends number caring tools from 0.
		HealingProcess.HealingTools = HealingProcess.CaringTools = new GameObject[0];
		HealingProcess.CaringToolsNames = new string[0];
		// Four wound lists of six slots each; six is the spot limit that AddProblem's summary
		// gives.
		HealingProcess.Wounds = new HealingProcess.WoundList[4];
		for (int i = 0; i < 4; i++)
			HealingProcess.Wounds[i] = new HealingProcess.WoundList { Wounds = new Transform[6] };
		HealingProcess.StarsAnimTime = 1f;
		// The no-ads offer: buy no-ads, or close it (and see the ad).
		HealingProcess.DisableAdsPanelPrefab = Make.Prefab("Panels/DisableAds");
		Transform da = HealingProcess.DisableAdsPanelPrefab.transform;
		DisableAdsPanelScript offer = da.gameObject.AddComponent<DisableAdsPanelScript>();
		Make.Button("YesButton", da, new Vector3(0f, -150f), offer, "OnYesButtonClick");
		Make.Button("CloseButton", da, new Vector3(500f, 250f), offer, "OnCloseButtonClick");
		HealingProcess.FullVersionBannerPath = "Panels/FullVersionBanner";

		// Three separate sources on the SoundManager object, so effects, voice and music can play
		// together.
		Sound.SfxSource = Sound.gameObject.AddComponent<AudioSource>();
		Sound.VoiceSource = Sound.gameObject.AddComponent<AudioSource>();
		Sound.MusicSource = Sound.gameObject.AddComponent<AudioSource>();
		// A 120-second music clip set to loop.
		Sound.MusicSource.clip = new AudioClip { name = "music", length = 120f };
		Sound.MusicSource.loop = true;

		Ads.AndroidId = "appodeal-app-key";
		IABPanel.IAPanel = IAPanel;
		IABPanel.PanelsParent = PanelParent;
		IABPanel.LoaderPrefab = Make.Prefab("Panels/Loader");
		IAB.CandyPackCoins = new[] { 500, 1500, 5000 };
		Internet.NoInternetPanelPrefab = Make.Prefab("Panels/NoInternet");
		Transform ni = Internet.NoInternetPanelPrefab.transform;
		Make.Button("CloseButton", ni, new Vector3(500f, 250f), ni.gameObject.AddComponent<NoInternetConnectionScript>(), "OnCloseButtonClick");
		// One reminder of each kind: the day it fires, and whether each start schedules it again.
		int[] days = { 0, 1, 3, 0, 10, 14, 21, 30, 2 };
		var kinds = (LocalNotificationsScript.PushType[])Enum.GetValues(typeof(LocalNotificationsScript.PushType));
		Notifications.Pushes = Array.ConvertAll(kinds, k => new LocalNotificationsScript.Push
		{
			Name = k.ToString(), Type = k, Title = "push_title", Text = "push_" + k,
			DelayTime = k == LocalNotificationsScript.PushType.OnHealingBrake ? 3600f : 86400f * days[(int)k],
			UpdateOnStart = days[(int)k] > 0, CheckBorderInSeconds = 3600f
		});
		EyesMover.HealingProcessInstance = HealingProcess;
		// The pupils move up to 5 pixels, along x only.
		EyesMover.Radius = new Vector3(5f, 0f);
		PainFaces.TweenTime = 0.3f;
		// Pain faces tween in 0.3 s and hold for 1 s.
		PainFaces.FreezeTime = 1f;
		FlurryInit.FlurryAndroidId = "flurry-android-key";
		BackButton.HealingProcessObj = HealingProcess;
		BackButton.IabPanel = IAPanel;
		BackButton.HealingPanel = HealingScreen;
		BackButton.OptionsPanel = OptionsPanel;
	}

	static UIResolutionInfo GraphicsSet(string name, int threshold, Texture texture)
	{
		// Each set gets its own atlas and font prefabs, named by the set ("AtlasHD", "FontSD").
		// ScreenSizeThreshold is 1500 for HD and 0 for SD.
		return new UIResolutionInfo
		{
			ReferenceName = name, ScreenSizeThreshold = threshold, Textures = new[] { texture },
			Atlases = new[] { EngineHost.NewPrefab("Atlas" + name).AddComponent<UIAtlas>() },
			Fonts = new[] { EngineHost.NewPrefab("Font" + name).AddComponent<UIFont>() }
		};
	}

	/// <summary>
	/// One round of the predefined table: a single ill slot, 0 until ParseData fills it.
	/// </summary>
	static CSVParser.PredefinedData.Step CsvRound() { return new CSVParser.PredefinedData.Step { ills = new int[1] }; }
}
