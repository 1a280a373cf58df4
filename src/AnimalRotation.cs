using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The home screen: the carousel's current animal with its name, rest timer, ill icons and play/buy
/// button; the animals' coin prices (0 once bought, kept in PlayerPrefs under ANIMAL_PRICES); rewards
/// from videos and pushes; the way to the mini-games. It sits on the home screen, so OnEnable runs on
/// every return home.
/// </summary>
public class AnimalRotation : MonoBehaviour
{
	public static AnimalRotation Instance;
	/// <summary>
	/// Animals unlocked for one round by a rewarded video, by animal id; ChestScript clears them.
	/// </summary>
	public static bool[] RewardUnlocked = new bool[PlayerPrefsConstants.ANIMAL_AMOUNT];
	/// <summary>
	/// The ambulance game is the story ride back to the clinic rather than free play.
	/// </summary>
	public static bool IsTransitionMode;
	/// <summary>
	/// Set by the mini-game on its way back to Main.
	/// </summary>
	public static bool IsFromMiniGame;

	public int CurrentAnimalId;
	public string[] AnimalNames;
	public UILabel AnimalName;
	public int[] AnimalPrices;
	public string[] AnimalsPrefabsNames;
	public GameObject GetCoinsPanel;
	public GameObject CandyPushPanel;
	public GameObject VotingPanel;
	public GameObject[] BannerObjects;
	public HomePanelSmallAnimalsLoader SmallAnimalsLoader;
	public bool ShouldMoveToNext;
	public float SoundDelayOnEnable;

	public void Awake()
	{
		Instance = this;
		if (PlayerPrefs.HasKey(PlayerPrefsConstants.ANIMAL_PRICES))
			AnimalPrices = PlayerPrefsX.GetIntArray(PlayerPrefsConstants.ANIMAL_PRICES);
		// Back from a mini-game, the story ride is over.
		if (IsFromMiniGame) IsFromMiniGame = IsTransitionMode = false;
	}

	public void Start()
	{
		var pushes = LocalNotificationsScript.Instance;
		pushes.StartCoroutine(pushes.UpdatePushes());
		pushes.CheckCurrentPushes();
	}

	public void OnEnable()
	{
		StartCoroutine(OnHomeScreen());
	}

	/// <summary>
	/// Waits a frame, so that the carousel's own OnEnable (and at launch every Start) has run, and
	/// refreshes the current animal; after a round the carousel moves on to the next animal. The
	/// greeting comes SoundDelayOnEnable seconds later.
	/// </summary>
	private IEnumerator OnHomeScreen()
	{
		yield return null;
		ChoseAnimalEvent(CurrentAnimalId);
		AdvertismentScript.Instance.ShowBanner();
		if (ShouldMoveToNext)
		{
			ShouldMoveToNext = false;
			SmallAnimalsLoader.UpdateAnimals();
			AutoScroll.Instance.SwipeRight(false);
			// The rating panel is offered after a completed round, once.
			if (VotingPanel && PlayerPrefs.GetInt(PlayerPrefsConstants.VOTING_FLAG, 0) == 0)
			{
				VotingPanel.SetActive(true);
				PlayerPrefs.SetInt(PlayerPrefsConstants.VOTING_FLAG, 1);
			}
		}

		yield return new WaitForSeconds(SoundDelayOnEnable);
		SoundManager.Instance.PlaySound("mainpanel_onenable", true);
	}

	/// <summary>
	/// The id ANIMAL_AMOUNT is the carousel's full-version slot: it has no timer and its button buys
	/// the full version.
	/// </summary>
	public void ChoseAnimalEvent(int animalId)
	{
		CurrentAnimalId = animalId;
		AnimalName.text = Localization.Get(AnimalNames[animalId]);
		var status = GetStatus(animalId);
		// Set before CheckTimer, which gives the button's status back to it when no timer runs, and
		// again after it, so that a cured animal shows Healthy rather than Timer while it rests.
		DelayTimer.Instance.UniButton.SetStatus(status);
		if (animalId < PlayerPrefsConstants.ANIMAL_AMOUNT) DelayTimer.Instance.CheckTimer(animalId);
		DelayTimer.Instance.UniButton.SetStatus(status);
		IllIconsContoller.Instance.UpdateIcons();
	}

	/// <summary>
	/// A resting animal shows Timer, or Healthy once it has no ills left; an animal with a price that
	/// no video unlocked shows Bought (its price).
	/// </summary>
	private ButtonUpdater.AnimalStatus GetStatus(int animalId)
	{
		if (animalId == PlayerPrefsConstants.ANIMAL_AMOUNT) return ButtonUpdater.AnimalStatus.Buy;
		if (AnimalTimings.Instance.GetAnimalTimingState(animalId))
			return HealingData.Instance.AnimalsData[animalId].DetectedIlls.Count == 0
				? ButtonUpdater.AnimalStatus.Healthy
				: ButtonUpdater.AnimalStatus.Timer;
		return AnimalPrices[animalId] > 0 && !RewardUnlocked[animalId]
			? ButtonUpdater.AnimalStatus.Bought
			: ButtonUpdater.AnimalStatus.Play;
	}

	/// <summary>
	/// The play/buy button, wired in the scene. Acts on the current animal's status: play starts the
	/// round, a price is paid in coins (short of coins, the coins panel opens), the full-version slot
	/// buys the full version; a resting or healthy animal starts nothing.
	/// </summary>
	public void OnPlayButton()
	{
		var animalId = CurrentAnimalId;
		switch (GetStatus(animalId))
		{
			case ButtonUpdater.AnimalStatus.Play:
				AdvertismentScript.Instance.HideBanner();
				HealingProcess.Instance.ChooseAnimal(animalId);
				break;
			case ButtonUpdater.AnimalStatus.Bought:
				if (CoinsController.Instance.ConsumeCoins(AnimalPrices[animalId]))
					Unlock(animalId);
				else
					GetCoinsPanelEnabling(AnimalPrices[animalId]);
				break;
			case ButtonUpdater.AnimalStatus.Buy:
				IABPanelScript.Instance.PurchaseFullVersion((int)MainIABScript.PurchaseSource.Scroll);
				break;
		}
	}

	private void Unlock(int animalId)
	{
		AnimalPrices[animalId] = 0;
		PlayerPrefsX.SetIntArray(PlayerPrefsConstants.ANIMAL_PRICES, AnimalPrices);
		ChoseAnimalEvent(CurrentAnimalId);
	}

	/// <summary>
	/// Started when a rewarded video closes on the home screen: the current animal is free for one
	/// round.
	/// </summary>
	public IEnumerator OnRewardCallback()
	{
		yield return null;
		RewardUnlocked[CurrentAnimalId] = true;
		ChoseAnimalEvent(CurrentAnimalId);
	}

	/// <summary>
	/// The full version; it is reapplied on every start, so the prices are not saved.
	/// </summary>
	public void UnlockAllAnimals()
	{
		Array.Clear(AnimalPrices, 0, AnimalPrices.Length);
		ChoseAnimalEvent(CurrentAnimalId);
	}

	/// <summary>
	/// The gift of the ten-day push: the first animal that still has a price becomes free.
	/// </summary>
	public void OnPushAnimalGift()
	{
		var animalId = Array.FindIndex(AnimalPrices, price => price > 0);
		if (animalId >= 0) Unlock(animalId);
	}

	public void OnCandyPush(int coins)
	{
		NGUITools.AddChild(gameObject, CandyPushPanel).GetComponent<CandyPushPanelScript>().SetCoinsAmount(coins);
	}

	/// <summary>
	/// Opens the coins panel with the shortfall, as AidBagScript does.
	/// </summary>
	public void GetCoinsPanelEnabling(int coins)
	{
		var panel = NGUITools.AddChild(gameObject, GetCoinsPanel);
		panel.GetComponent<GetCoinsPanelScript>().SetLabel(Mathf.Abs(CoinsController.Instance.GetCoinsAmount() - coins));
	}

	/// <summary>
	/// A player short of coins is sent back to the bear, animal 0.
	/// </summary>
	public void ScrollToBear()
	{
		AutoScroll.Instance.MoveToPosition(Array.IndexOf(AutoScroll.Instance.Connection, 0));
	}

	public void ShowBannerObjects(bool show)
	{
		foreach (var bannerObject in BannerObjects) bannerObject.SetActive(show);
	}

	public void LoadMiniGame()
	{
		SceneManager.LoadScene("MinigameSelect");
	}
}
