/*
 * Runs a chest reward screen in three steps: a free pick among the first chests, then a second and
 * a third chest, each opened after an incentivized ad or skipped. Every opening goes through
 * OpenChestFunc, which either puts a random item into an aid bag tier or adds random coins, shows
 * the result and moves on after OpenChestDelay. _currentStep counts the chests passed and chooses
 * the next screen, and ResetOpenChest clears the shown gift before each step. The ad steps open
 * their chest only once OnRewardSuccessCallback is started as a coroutine. After the third chest,
 * ToCongratzPanel changes panels and blocks the current animal.
 */
using System.Collections;
using UnityEngine;

public class ChestScript : MonoBehaviour
{
    /// <summary>
    /// Item pool for the rare gift. Each entry's ToolIndex indexes into AidBagScript's tier arrays,
    /// and its SpriteNames needs at least two names, one per tier.
    /// </summary>
    public CustomizationSprite[]    Drops;
    public GameObject               DefaultGift;
    public UILabel                  DefaultGiftLabel;
    public UISprite                 SpecGift;
    public GameObject               Step1;
    public GameObject               Step2;
    public GameObject               Step3;
    public GameObject               OpenChest;
    public GameObject               OpenChestStep;
    public GameObject               CloseButton;
    public Animation[]              Step1Chests;
    public ParticleSystem           Particle;
    /// <summary>
    /// Start positions matched to Step1Chests by index, so this array needs at least as many
    /// entries; OnEnable puts each chest back at its position.
    /// </summary>
    public Vector3[]                Step1ChestsPosition;
    /// <summary>
    /// Serves both as the fade-out time of the opened-chest view and as the delay before the next
    /// step is shown.
    /// </summary>
    public float                    OpenChestDelay;
    public BoxCollider2D            OverallCollider;
    public GameObject               SkipButtonStep2;
    public GameObject               SkipButtonStep3;

    [Range(0f, 1f)]
    public float                    TopProbability;
    private int                     _currentStep;

    public static ChestScript   Instance;
    public void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        Step1.SetActive(true);
        Step2.SetActive(false);
        Step3.SetActive(false);
        SkipButtonStep3.SetActive(false);
        SkipButtonStep2.SetActive(false);
        // Restores the first-step chests so that the open and fly-away animations of an earlier
        // round leave nothing behind.
        for (int i = 0; i < Step1Chests.Length; i++)
        {
            Animation anim = Step1Chests[i];
            anim.transform.localPosition = Step1ChestsPosition[i];
            anim.transform.localScale = new Vector3(1f, 1f);
        }
        CloseButton.SetActive(false);
        OpenChestStep.SetActive(false);
        _currentStep = 0;
        AppmetricaLogEvent.Log2StepsEvent("Chests", "view_chest");
        SoundManager.Instance.PlaySound("chests_onenable");
        OverallCollider.enabled = false;
        // The gift shown last (an item, on the last chest of an earlier round) must not hide the coins.
        ResetOpenChest();
    }

    public void OnDisable()
    {
        Step1.SetActive(true);
        Step2.SetActive(true);
        OpenChestStep.SetActive(false);
        TweenAlpha.Begin(OpenChest, 0f, 1f);
        Destroy(OpenChest.GetComponent<TweenAlpha>());
    }

    /// <summary>
    /// The tapped chest plays its open clip and the others play their fly-away clip. Clip names end
    /// with the chest's index, so each Animation needs clips named for its own position. The
    /// particles and the hiding of Step1 come at 0.8 s, and the reward at 1.2 s.
    /// </summary>
    public void OnChestClick(int index)
    {
        for (int i = 0; i < Step1Chests.Length; i++)
        {
            if (i == index)
            {
                Step1Chests[i].Play("OpenChest" + i);
            }
            else
            {
                Step1Chests[i].Play("ChestFlyAway" + i);
            }       
        }
        Invoke("ParticlePlay", 0.8f);
        Invoke("OpenChestFunc", 1.2f);
        SoundManager.Instance.PlaySound("chests_ontap");
        // Stays enabled from the tap until ResetOpenChest turns it off at the next step.
        OverallCollider.enabled = true;
    }

    public void ToStep2()
    {
        Step2.SetActive(true);
        // The skip button appears only after three seconds; tapping the ad chest before then stops
        // this pending coroutine.
        StartCoroutine(EnableSkipButton(2));
        ResetOpenChest();
        
    }
    public void ToStep3()
    {
        // Reached by opening chest 2 or by skipping it: a skipped chest counts as passed.
        _currentStep = 2;
        CloseButton.SetActive(false);
        Step3.SetActive(true);
        StartCoroutine(EnableSkipButton(3));
        ResetOpenChest();
    }

    public void OnAdChestClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetCoonection.Instance.CreatePanel();
            return;
        }
        // Stopping the coroutines keeps a pending skip button from appearing during the ad. The
        // close button is scheduled for 3 s later unless OnRewardSuccessCallback cancels it first.
        StopAllCoroutines();
        Invoke("EnableCloseButton", 3f);
        AdvertismentScript.Instance.ShowIncentivizedAd();
        Step2.SetActive(false);
        AppmetricaLogEvent.Log2StepsEvent("Chests", "open_2_chest");
        SoundManager.Instance.PlaySound("chests_ontap");
    }

    /// <summary>
    /// Does anything only when started as a coroutine. After a short wait it cancels the pending
    /// close button, then opens the chest at once, without the particle and opening delays used for
    /// the first chest.
    /// </summary>
    public IEnumerator OnRewardSuccessCallback()
    {
        yield return new WaitForSeconds(0.1f);
        CancelInvoke("EnableCloseButton");
        ParticlePlay();
        OpenChestFunc();
        CoinsController.Instance.UpdateLabel();
        OverallCollider.enabled = true;
    }

    private void OpenChestFunc()
    {
        // Item branch: hiding DefaultGift makes the coin branch below skip, so a chest gives
        // either an item or coins, not both.
        if (Random.value < TopProbability)
        {
            DefaultGift.SetActive(false);
            SpecGift.gameObject.SetActive(true);
            int dropIndex = Random.Range(0, Drops.Length);
            // Random.Range with ints excludes the upper bound, so the tier is 0 or 1; it picks
            // both the sprite name and whether Tier1Array or Tier2Array is used.
            int tierIndex = Random.Range(0, 2);
            SpecGift.spriteName = Drops[dropIndex].SpriteNames[tierIndex];
            SpecGift.MakePixelPerfect();
            // Doubles the sprite after MakePixelPerfect has set it to its native size.
            SpecGift.width *= 2;
            SpecGift.height *= 2;
            int[] tierArray = tierIndex == 0 ? AidBagScript.Instance.Tier1Array : AidBagScript.Instance.Tier2Array;
            tierArray[Drops[dropIndex].ToolIndex]++;
            AidBagScript.Instance.SaveData();
            AppmetricaLogEvent.Log2StepsEvent("Medicine_Chest", "GIft", SpecGift.spriteName);
        }
        if (DefaultGift.activeSelf)
        {
            int randomReward = GetRandomCoinsAmount();
            // During scenario Step2 the reward is raised so that the animal at price index 2
            // becomes affordable. With a price of 1000, 600 coins and a roll of 200, the sum of
            // 800 falls short, so the reward becomes 1000 - 600 + 87 = 487, leaving 87 coins
            // spare.
            if (ScenarioScript.Instance.IsScenario && ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step2 &&
                CoinsController.Instance.GetCoinsAmount() + randomReward < AnimalRotation.Instance.AnimalPrices[2])
            {
                randomReward = AnimalRotation.Instance.AnimalPrices[2] - CoinsController.Instance.GetCoinsAmount() + 87;
            }
            CoinsController.Instance.AddCoins(randomReward);
            DefaultGiftLabel.text = randomReward.ToString();
            AppmetricaLogEvent.Log2StepsEvent("Revenue", "chest_win_candy", randomReward.ToString());
        }
        SoundManager.Instance.PlaySound("chest_openSFX", true);
        OpenChestStep.SetActive(true);
        TweenAlpha.Begin(OpenChest, OpenChestDelay, 0f);
        // Counts the chests passed (ToStep3 counts a skipped one); 1, 2 and 3 lead to step 2, step 3
        // and the congratulations screen, so step 3 must be the last chest.
        _currentStep++;
        CoinsController.Instance.UpdateLabel();
        // The label is refreshed now and again one second later.
        Invoke("UpdateCoins", 1f);
        switch (_currentStep)
        {
            case 1:
                Invoke("ToStep2", OpenChestDelay);
                break;
            case 2:
                Invoke("ToStep3", OpenChestDelay);
                break;
            case 3:
                Invoke("ToCongratzPanel", OpenChestDelay);
                break;
        }
    }

    private void UpdateCoins()
    {
        CoinsController.Instance.UpdateLabel();
    }

    /// <summary>
    /// Logs and zeroes HealingCaringCoins, then moves from ChestPanel to PresentsScreen with
    /// transition index 1, which plays no ambulance. The current animal is blocked in both
    /// branches; a healed one also has IsHealed cleared.
    /// </summary>
    public void ToCongratzPanel()
    {
        AppmetricaLogEvent.Log2StepsEvent("Revenue", "cure_and_care", CoinsController.Instance.HealingCaringCoins.ToString());
        CoinsController.Instance.HealingCaringCoins = 0;
        ScreenTransitionAnimation.Instance.Play(1, HealingProcess.Instance.ChestPanel, HealingProcess.Instance.PresentsScreen);
        if (HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].IsHealed)
        {
            AnimalTimings.Instance.BlockAnimal(HealingProcess.Instance.AnimalId);
            HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].IsHealed = false;
        }
        else
        {
            AnimalTimings.Instance.BlockAnimal(HealingProcess.Instance.AnimalId);
        }
        CheckIsLocked();
    }

    public void OnCoinsChestClick(int price)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetCoonection.Instance.CreatePanel();
            return;
        }
        StopAllCoroutines();
        Invoke("EnableCloseButton", 3f);
        AdvertismentScript.Instance.ShowIncentivizedAd();
        Step3.SetActive(false);
        AppmetricaLogEvent.Log2StepsEvent("Chests", "tap_3_chest");
        SoundManager.Instance.PlaySound("chests_ontap");
        OverallCollider.enabled = true;
    }

    /// <summary>
    /// A zero-length tween brings the opened-chest view back to full opacity, and that tween is
    /// then removed. The coin gift replaces the item, and OverallCollider is turned off, so each
    /// new step starts from this state.
    /// </summary>
    private void ResetOpenChest()
    {
        OpenChestStep.SetActive(false);
        TweenAlpha.Begin(OpenChest, 0f, 1f);
        Destroy(OpenChest.GetComponent<TweenAlpha>());
        DefaultGift.SetActive(true);
        SpecGift.gameObject.SetActive(false);
        OverallCollider.enabled = false;
    }

    private void ParticlePlay()
    {
        Step1.SetActive(false);
        Particle.Play();
    }

    private void EnableCloseButton()
    {
        CloseButton.SetActive(true);
    }
   
    private IEnumerator EnableSkipButton(int step)
    {
        yield return new WaitForSeconds(3f);
        GameObject button = step == 2 ? SkipButtonStep2 : SkipButtonStep3;
        button.SetActive(true);
    }

    /// <summary>
    /// Rolls a coin amount in three bands, with Range's upper bound excluded. A roll above 0.5
    /// gives 100 to 249, a roll between 0.15 and 0.5 gives 250 to 449, and a roll below 0.15 gives
    /// 450 to 599. For example, a roll of 0.3 lands in the middle band.
    /// </summary>
    private int GetRandomCoinsAmount()
    {
        int result = 0;
        float random = Random.value;
        if (random > 0.5)
        {
            result = Random.Range(100, 250);
        }
        if (random < 0.5 && random > 0.15)
        {
            result = Random.Range(250, 450);
        }
        if (random < 0.15)
        {
            result = Random.Range(450, 600);
        }
        return result;
    }

    /// <summary>
    /// Clears the current animal's RewardUnlocked flag if it is set.
    /// </summary>
    private void CheckIsLocked()
    {
        if (AnimalRotation.RewardUnlocked[HealingProcess.Instance.AnimalId])
        {
            AnimalRotation.RewardUnlocked[HealingProcess.Instance.AnimalId] = false;

        }
    }
    /// <summary>
    /// One possible item gift, set in the inspector.
    /// </summary>
    [System.Serializable]
    public class CustomizationSprite
    {
        public int      ToolIndex;
        public string[] SpriteNames;
    }
}
