/*
 * Runs the aid-bag choice step of a healing round. For each wound index from
 * WoundsGenerationSystem that is marked as in the aid bag, it shows four tool sprites and lets the
 * player pick one, and it records the pick in CustomizationController. Tiers 1 and 2 are stocked
 * tools: their per-wound counts live in two 21-slot int arrays saved in PlayerPrefs, and their
 * blockers can be cleared by stock or bought away with coins. OnEnable sets the round up,
 * SetSprites and OnAidBagFulfil walk _currentIndex through the wounds, CloseBag ends the bag after
 * the last one, and OnDisable restores the scene.
 */
using System.Collections.Generic; 
using UnityEngine;

public class AidBagScript : MonoBehaviour
{
    // static
    public const string TIER_1_ITEM_ARRAY = "tier1aidbagarray";
    public const string TIER_2_ITEM_ARRAY = "tier2aidbagarray";


    // references
    public static AidBagScript Instance;
    /// <summary>
    /// Stock per wound index for the tier 1 tool (sprite index 1); Tier2Array holds the same for
    /// sprite index 2, and both are replaced by the saved arrays in Awake.
    /// </summary>
    public int[] Tier1Array = new int[21];
    public int[] Tier2Array = new int[21];
    /// <summary>
    /// Wound indexes for the current round; _currentIndex walks this list.
    /// </summary>
    public List<int> _indexes = new List<int>();
    public UISprite[] AidBagTools;
    public GameObject ToolPanel;
    public Animation FallingToolAnimation;
    public UISprite FallingTool;

    /// <summary>
    /// Blockers[0] covers tier 1 (20 coins) and Blockers[1] covers tier 2 (30 coins); CounterLabels
    /// follows the same order.
    /// </summary>
    public GameObject[] Blockers;
    public UILabel[] CounterLabels;

    /// <summary>
    /// Set once every wound has a pick, so any later OnEnable hides the bag at once.
    /// </summary>
    public bool IsCollected;

    private GameObject _animal;
    /// <summary>
    /// Indexed by position in _indexes, not by wound index, and refreshed only outside diagnostic
    /// mode.
    /// </summary>
    public GameObject[] _healingTools = new GameObject[4];

    /// <summary>
    /// A position in _indexes, not a wound index; wound lookups go through _indexes[_currentIndex].
    /// </summary>
    public int _currentIndex;

    public void Awake()
    {
        Instance = this;
        // Seeds both saved arrays with the zeroed defaults on first run; only the tier 1 key is
        // checked.
        if (!PlayerPrefs.HasKey(TIER_1_ITEM_ARRAY))
        {
            PlayerPrefsX.SetIntArray(TIER_1_ITEM_ARRAY, Tier1Array);
            PlayerPrefsX.SetIntArray(TIER_2_ITEM_ARRAY, Tier2Array);
        }

        // If the saved tier 1 array has a different length from the 21 slots, both arrays are
        // overwritten with defaults, so the code can index by wound, and all stored stock is lost.
        if (PlayerPrefsX.GetIntArray(TIER_1_ITEM_ARRAY).Length != Tier1Array.Length)
        {
            PlayerPrefsX.SetIntArray(TIER_1_ITEM_ARRAY, Tier1Array);
            PlayerPrefsX.SetIntArray(TIER_2_ITEM_ARRAY, Tier2Array);
        }

        Tier1Array = PlayerPrefsX.GetIntArray(TIER_1_ITEM_ARRAY);
        Tier2Array = PlayerPrefsX.GetIntArray(TIER_2_ITEM_ARRAY);
    }

    public void OnEnable()
    {
        // Shows every blocker and counter first, undoing what the scenario step hid; this also
        // runs when the bag is already collected.
        foreach (var go in Blockers)
        {
            go.SetActive(true);
        }
        foreach (var counterLabel in CounterLabels)
        {
            counterLabel.parent.gameObject.SetActive(true);
            counterLabel.gameObject.SetActive(true);
        }
      // A collected bag switches itself off again at once, which runs OnDisable.
      if (IsCollected)
        {
            gameObject.SetActive(false);
            return;
        }

        // Diagnostic rounds keep the previous _healingTools, and OnAidBagFulfil skips Customize
        // there.
        if (!HealingProcess.Instance.IsDiagnostic) _healingTools = WoundsGenerationSystem.Instance.GetCurrentTools();
        _indexes = WoundsGenerationSystem.Instance.GetCurrentIndexes();
        _animal = HealingProcess.Instance.GetCurrentAnimalData().gameObject;
        // Hides the animal, tool panel and healing icons while the bag is open; OnDisable shows
        // them again.
        _animal.SetActive(false);
        ToolPanel.SetActive(false);
        IllIconsContoller.Instance.HideHealingIcons();
        SetSprites();
        
        Invoke("SoundOnEnable", 3);

        // In the tutorial scenario the bag is hidden at Start, and at Step1 only the first tool is
        // offered, with no blockers or counters.
        if (ScenarioScript.Instance.IsScenario)
        {
            switch (ScenarioScript.Instance.Step)
            {
                case ScenarioScript.ScenarioStep.Start:
                    gameObject.SetActive(false);
                    break;
                case ScenarioScript.ScenarioStep.Step1:
                    ScenarioToolAndBlocker();
                    break;
                default:
                    break;
            }
        }
    }

    private void ScenarioToolAndBlocker()
    {
        for (int i = 0; i < AidBagTools.Length; i++)
        {
            if (i > 0) AidBagTools[i].gameObject.SetActive(false);
        }
        foreach (var go in Blockers)
        {
            go.SetActive(false);
        }
        foreach (var counterLabel in CounterLabels)
        {
            counterLabel.parent.gameObject.SetActive(false);
            counterLabel.gameObject.SetActive(false);
        }
    }

    private void SetSprites()
    {
        // With no wounds the bag closes without being marked collected.
        if (_indexes.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        // Skips wounds not stored in the aid bag. For example, with _indexes {4, 7} and only 7 in
        // the bag, it moves from 0 to 1 and shows wound 7. Running past the end closes the bag as
        // after the last pick.
        while (!WoundsGenerationSystem.Instance.WoundsList[_indexes[_currentIndex]].IsInAidBag)
        {
            _currentIndex++;
            if (_currentIndex > _indexes.Count - 1)
            {
                _currentIndex = 0;
                foreach (var sprite in AidBagTools)
                {
                    sprite.GetComponent<BoxCollider2D>().enabled = false;
                }
                Invoke("CloseBag", 1);
                IsCollected = true;
                return;
            }
        }

        // Expects AidBagTools and the wound's ToolSprites to hold at least four entries.
        for (int i = 0; i < 4; i++)
        {
            var tool = AidBagTools[i];
            tool.gameObject.SetActive(true);
            tool.atlas = WoundsGenerationSystem.Instance.WoundsList[_indexes[_currentIndex]].Atlas;
            tool.spriteName = WoundsGenerationSystem.Instance.WoundsList[_indexes[_currentIndex]].ToolSprites[i];
            tool.MakePixelPerfect();
        }
        // Re-locks tiers for the new wound unless the full version is owned, so a blocker cleared
        // for the previous wound does not carry over.
        foreach (var go in Blockers)
        {
            if (!IABPanelScript.Instance.FullVersion)
                go.SetActive(true);
        }
        // Stock above zero unlocks that tier and shows the count left; at zero the label is not
        // rewritten.
        if (Tier1Array[_indexes[_currentIndex]] > 0)
        {
            Blockers[0].SetActive(false);
            CounterLabels[0].text = Tier1Array[_indexes[_currentIndex]].ToString();
        }
        if (Tier2Array[_indexes[_currentIndex]] > 0)
        {
            Blockers[1].SetActive(false);
            CounterLabels[1].text = Tier2Array[_indexes[_currentIndex]].ToString();
        }
    }

    public void OnDisable()
    {
        if (_animal) _animal.SetActive(true);
        ToolPanel.SetActive(true);
        WoundsGenerationSystem.Instance.ResetIndexes();
        // A bag left mid-choice (the round abandoned) starts the next round's choice at its first wound.
        _currentIndex = 0;
        IllIconsContoller.Instance.ShowHealignIcons();
        foreach (var go in Blockers)
        {
            go.SetActive(true);
        }
    }

    public void OnAidBagFulfil(int spriteIndex)
    {
        // Analytics get the sprite's analytic name split into all but its last character and that
        // character, for example "abc1" gives "abc" and "1".
        var analyticName = WoundsGenerationSystem.Instance.WoundsList[_indexes[_currentIndex]].AnalyticSpriteNames[spriteIndex];
        string nameStart = analyticName.Substring(0, analyticName.Length - 1);
        string lastChar = analyticName[analyticName.Length - 1].ToString();
        AppmetricaLogEvent.Log3StepsEvent("Medicine_Chest", "Select", nameStart, lastChar);
        // Only sprites 1 and 2 are stocked tiers: sprite 1 uses CounterLabels[0] and Tier1Array,
        // and sprite 2 uses CounterLabels[1] and Tier2Array. The label text is parsed as the
        // count, and each use is saved at once.
        if (spriteIndex == 2 || spriteIndex == 1)
        {
            var label = CounterLabels[spriteIndex - 1].text;
            CounterLabels[spriteIndex - 1].text = (int.Parse(label) - 1).ToString();
            switch (spriteIndex)
            {
                case 1:
                    Tier1Array[_indexes[_currentIndex]]--;
                    PlayerPrefsX.SetIntArray(TIER_1_ITEM_ARRAY, Tier1Array);
                    break;
                case 2:
                    Tier2Array[_indexes[_currentIndex]]--;
                    PlayerPrefsX.SetIntArray(TIER_2_ITEM_ARRAY, Tier2Array);
                    break;
                default:
                    break;
            }
        }
        CustomizationController.Instance.SpriteIndexes[_indexes[_currentIndex]] = spriteIndex;

        // _healingTools is indexed by _currentIndex rather than by wound index, and a missing
        // entry is skipped.
        if (_healingTools[_currentIndex] && !HealingProcess.Instance.IsDiagnostic) _healingTools[_currentIndex].SendMessage("Customize", SendMessageOptions.DontRequireReceiver);
        FallingTool.spriteName = AidBagTools[spriteIndex].spriteName;
        FallingTool.MakePixelPerfect();
        FallingTool.gameObject.SetActive(true);
        FallingToolAnimation.Play();

        // After the last wound the colliders are disabled, so nothing else can be picked during
        // the second before CloseBag, and IsCollected closes any later reopening. Otherwise
        // SetSprites may still skip wounds not in the bag.
        _currentIndex++;
        if (_currentIndex > _indexes.Count - 1)
        {
            _currentIndex = 0;
            foreach (var sprite in AidBagTools)
            {
                sprite.GetComponent<BoxCollider2D>().enabled = false;
            }
            Invoke("CloseBag", 1);
            IsCollected = true;
            return;
        }
        SetSprites();
    }

    void CloseBag()
    {
        // Undoes the collider lock set before the delay, so the tools respond the next time the
        // bag opens.
        foreach (var sprite in AidBagTools)
        {
            sprite.GetComponent<BoxCollider2D>().enabled = true;
        }
        gameObject.SetActive(false);
        SoundManager.Instance.PlaySound("aidbag_compelted", false, false, false, 1);
    }

    public void OnCoinsBlockedClick(GameObject blocker)
    {
        // Tier 1 costs 20 coins and any other blocker costs 30.
        var coins = blocker == Blockers[0] ? 20 : 30;
        if (CoinsController.Instance.ConsumeCoins(coins))
        {
            blocker.SetActive(false);
            if (blocker == Blockers[0])
            {
                Tier1Array[_indexes[_currentIndex]]++;
                PlayerPrefsX.SetIntArray(TIER_1_ITEM_ARRAY, Tier1Array);
                CounterLabels[0].text = Tier1Array[_indexes[_currentIndex]].ToString();
            }
            else
            {
                Tier2Array[_indexes[_currentIndex]]++;
                PlayerPrefsX.SetIntArray(TIER_2_ITEM_ARRAY, Tier2Array);
                CounterLabels[1].text = Tier2Array[_indexes[_currentIndex]].ToString();
            }
            var tier = blocker == Blockers[0] ? 1 : 2;
            // tier equals that tier's sprite index, so ToolSprites[tier] names the bought tool.
            AppmetricaLogEvent.Log3StepsEvent("Costs", "medicine_chest", WoundsGenerationSystem.Instance.WoundsList[_indexes[_currentIndex]].ToolSprites[tier], coins.ToString());
        }
        else
        {
            var panel = NGUITools.AddChild(gameObject, AnimalRotation.Instance.GetCoinsPanel);
            // Without enough coins the panel shows the shortfall; for example, 12 coins against a
            // price of 30 shows 18.
            panel.GetComponent<GetCoinsPanelScript>().SetLabel(Mathf.Abs(CoinsController.Instance.GetCoinsAmount() - coins));
        }

    }

    /// <summary>
    /// Writes both arrays; the click handlers already save after each change.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefsX.SetIntArray(TIER_1_ITEM_ARRAY, Tier1Array);
        PlayerPrefsX.SetIntArray(TIER_2_ITEM_ARRAY, Tier2Array);
    }

    public void OnPremiumButtonClick()
    {
        var go = Resources.Load(HealingProcess.Instance.FullVersionBannerPath, typeof(GameObject)) as GameObject;
        NGUITools.AddChild(IABPanelScript.Instance.gameObject, go);
        AppmetricaLogEvent.Log2StepsEvent("In-app", "medicine_chest", "tap_premium_drug");
    }

    void SoundOnEnable()
    {
        // Animal id 0 gets its own opening sound, played 3 seconds after the bag opens.
        if (HealingProcess.Instance.AnimalId == 0) SoundManager.Instance.PlaySound("aidbag_bear", false, false, false, 1);
        else SoundManager.Instance.PlaySound("aidbag_open", false, false, false, 1);
    }
}
