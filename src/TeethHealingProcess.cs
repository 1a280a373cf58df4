/*
 * Runs the teeth-cleaning mini game. Awake spawns the tool panel, reads the saved level and
 * scatters cracks, food and stones on random spot children, adding one wound type and its tool per
 * level. HealWound removes cleaned wounds and deactivates a tool whose list is empty; once every
 * list is empty the shine tool appears and HealShiny clears its spots. The last shine spot heals
 * through HealerTool, then advances the level and destroys this object.
 */
using System;
using UnityEngine;

public class TeethHealingProcess : MonoBehaviour {
    /// <summary>
    /// A healed wound's slot is set to null rather than removed, so a list is done when every slot
    /// is null.
    /// </summary>
    [Serializable]
    public class WoundList {
        public string Name;
        public Transform[] Wounds;
    }

    public static TeethHealingProcess Instance;

    public TeethTool[] TeethTools = new TeethTool[4];
    public TeethTool ShinyTool;
    public GameObject[] Tissues;
    public GameObject TeethToolPanelPrefab;
    public TeethHealerTool HealerTool;
    public Transform[] ShinyWounds;

    public Transform CrackSpots;
    public Transform FoodSpots;
    public Transform StoneSpots;
    private Transform[] _crackSpots;
    private Transform[] _foodSpots;
    private Transform[] _stoneSpots;

    /// <summary>
    /// Paired by level with _toolIndexes: level i enables tool _toolIndexes[i] and invokes
    /// generator i by name. Level 0 has cracks with tool 0, level 1 adds food with tool 2, and
    /// level 2 adds stones with tool 3.
    /// </summary>
    private string[] _mechMethodNames = new[] {
        "GenerateCracks",
        "GenerateFood",
        "GenerateStones"
    };
    private int[] _toolIndexes = new[] { 0, 2, 3 };
    /// <summary>
    /// The saved value stays in 0 to 2 (see HideTool), keeping GenerateWounds inside these
    /// three-entry arrays.
    /// </summary>
    private int _currentLevel;

    public GameObject CrackPrefab;
    public GameObject FoodPrefab;
    public GameObject StonePrefab;

    public WoundList[] Wounds;
    
    public void OnEnable() {
        var resWidth = Screen.currentResolution.width;
        var resHeight = Screen.currentResolution.height;
        var resRatio = (float)resWidth / resHeight;
        // Tissues hide on very narrow or very wide screens: 1080x1920 gives 0.5625 < 0.6, while
        // 1536x2048 gives 0.75 and 1.33, so they stay.
        if (resRatio < 0.6f || 1f / resRatio < 0.6f) {
            foreach (var tissue in Tissues) {
                tissue.SetActive(false);
            }
        }
    }

    public void OnDisable() {
        Destroy(gameObject);
        // The coroutine runs on HealingProcess because one started on this object would stop once
        // it is destroyed.
        HealingProcess.Instance.StartCoroutine(Unload());
    }

    private void Awake() {
        Instance = this;

        var toolPanel = NGUITools.AddChild(gameObject, TeethToolPanelPrefab).GetComponent<TeethToolPanel>();
        for (var i = 0; i < TeethTools.Length; i++) {
            TeethTools[i] = toolPanel.Tools[i];
        }
        ShinyTool = toolPanel.Tools[4];
        _currentLevel = PlayerPrefs.GetInt(PlayerPrefsConstants.TEETH_LEVEL, 0);

        // Must precede GenerateWounds, whose generators read the cached spot arrays.
        InitializeWounds();
        GenerateWounds();
    }

    public void HealWound(int type, Transform wound) {
        for (var i = 0; i < Wounds[type].Wounds.Length; i++) {
            if (Wounds[type].Wounds[i] != null) {
                if (Wounds[type].Wounds[i].Equals(wound)) {
                    var highlight = wound.Find("hl");
                    if (highlight != null) {
                        highlight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
                    }
                    Wounds[type].Wounds[i] = null;
                    break;
                }
            }
        }

        var anyWoundLeft = false;
        // Scans lists 0 to 3, so Wounds needs at least four entries; only the list of the healed
        // type can complete here. Healing the last crack while food remains logs and deactivates
        // tool 0, but anyWoundLeft stays true and the shine tool stays hidden.
        for (var i = 0; i < TeethTools.Length; i++) {
            var hasWounds = false;
            foreach (var woundLeft in Wounds[i].Wounds) {
                if (woundLeft != null) {
                    hasWounds = true;
                    anyWoundLeft = true;
                }
            }

            if (hasWounds || type != i) continue;
            AppmetricaLogEvent.Log3StepsEvent(
                "Mechanics", 
                TeethTools[i].name, 
                "completed",
                HealingProcess.Instance.AnimalNames[HealingProcess.Instance.AnimalId]);
            DeactivateTool(type);
        }

        if (!anyWoundLeft) {
            ShinyTool.gameObject.SetActive(true);
        }
    }

    public void HealShiny(Transform wound) {
        for (var i = 0; i < ShinyWounds.Length; i++) {
            if (ShinyWounds[i] != null) {
                if (ShinyWounds[i].Equals(wound)) {
                    var highlight = wound.Find("hl");
                    if (highlight != null) {
                        highlight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
                    }
                    ShinyWounds[i] = null;
                    break;
                }
            }
        }

        var anyShinyLeft = false;
        foreach (var shinyWound in ShinyWounds) {
            if (shinyWound == null) continue;
            anyShinyLeft = true;
            break;
        }

        // The heal runs at once; HideTool follows half a second later through OnDeactivate.
        if (!anyShinyLeft) {
            AppmetricaLogEvent.Log3StepsEvent(
                "Mechanics",
                "TeethShineTool",
                "completed",
                HealingProcess.Instance.AnimalNames[HealingProcess.Instance.AnimalId]);
            Destroy(ShinyTool);
            OnDeactivate();
            HealerTool.Heal();
        }
    }

    public void DeactivateTool(int toolInd) {
        // A missing or destroyed tool is skipped. The food tool gets its own Deactivate call, and
        // any other tool gets an OnDeactivate message that may have no receiver.
        if (TeethTools[toolInd]) {
            TeethTools[toolInd].transform.GetChild(0).gameObject.SetActive(true);
            TeethTools[toolInd].GetComponent<BoxCollider2D>().enabled = false;
            TeethTools[toolInd].GetComponent<TeethTool>().Release();
            if (TeethTools[toolInd].GetComponent<TeethFoodTool>()) {
                TeethTools[toolInd].GetComponent<TeethFoodTool>().Deactivate();
            } else {
                TeethTools[toolInd].SendMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public void OnDeactivate() {
        Invoke("HideTool", 0.5f);
    }

    public void HideTool() {
        _currentLevel++;
        // Saved only below 3, so after the third level the stored value stays 2 and that level
        // repeats.
        if (_currentLevel < 3) {
            PlayerPrefs.SetInt(PlayerPrefsConstants.TEETH_LEVEL, _currentLevel);
        }
        
        Destroy(gameObject);
        HealingProcess.Instance.StartCoroutine(Unload());
    }
    
    private System.Collections.IEnumerator Unload() {
        // Waiting for the end of the frame lets the deferred Destroy take effect before unused
        // assets are unloaded.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }

    public void Highlight(string tag, bool on) {
        var tagged = GameObject.FindGameObjectsWithTag(tag);
        foreach (var obj in tagged) {
            if (obj.transform.childCount > 0) {
                obj.transform.GetChild(0).gameObject.SetActive(on);
            }
        }
    }

    private void GenerateWounds() {
        for (var i = 0; i <= _currentLevel; i++) {
            TeethTools[_toolIndexes[i]].gameObject.SetActive(true);
            Invoke(_mechMethodNames[i], 0.0f);
        }
    }

    /// <summary>
    /// Returns a mask with exactly woundsAmount true entries, redrawing any spot already taken;
    /// equal amounts choose every spot. More wounds than spots logs an error and returns null.
    /// </summary>
    private bool[] ChooseSpots(int spotsAmount, int woundsAmount) {
        if (woundsAmount > spotsAmount) {
            Debug.LogError("Wounds amount cant be larger, than spots amount!");
            return null;
        }

        var chosenSpots = new bool[spotsAmount];
        for (var i = 0; i < woundsAmount; i++) {
            var rndSpot = UnityEngine.Random.Range(0, spotsAmount);
            while (chosenSpots[rndSpot]) {
                rndSpot = UnityEngine.Random.Range(0, spotsAmount);
            }
            chosenSpots[rndSpot] = true;
        }
        return chosenSpots;
    }

    private void GenerateCracks() {
        // The integer Random.Range excludes its maximum, giving 2 to 6 cracks, so CrackSpots needs
        // six children for every roll to fit.
        var woundsAmount = UnityEngine.Random.Range(2, 7);
        Wounds[0].Wounds = new Transform[woundsAmount];

        var chosenSpots = ChooseSpots(_crackSpots.Length, woundsAmount);

        for (var i = 0; i < chosenSpots.Length; i++) {
            if (chosenSpots[i]) {
                var crack = NGUITools.AddChild(_crackSpots[i].gameObject, CrackPrefab);
                // The count runs down while the mask is walked, so slots fill from the end: cracks
                // at spots 1, 4 and 7 land in slots 2, 1 and 0.
                Wounds[0].Wounds[--woundsAmount] = crack.transform;
            }
        }
    }

    private void GenerateFood() {
        // 3 to 9 food bits, kept in list 2 to match tool 2.
        var woundsAmount = UnityEngine.Random.Range(3, 10);
        Wounds[2].Wounds = new Transform[woundsAmount];

        var chosenSpots = ChooseSpots(_foodSpots.Length, woundsAmount);

        for (var i = 0; i < chosenSpots.Length; i++) {
            if (chosenSpots[i]) {
                var food = NGUITools.AddChild(_foodSpots[i].gameObject, FoodPrefab);
                Wounds[2].Wounds[--woundsAmount] = food.transform;
            }
        }
    }

    private void GenerateStones() {
        // 1 to 3 stones, kept in list 3 to match tool 3.
        var woundsAmount = UnityEngine.Random.Range(1, 4);
        Wounds[3].Wounds = new Transform[woundsAmount];

        var chosenSpots = ChooseSpots(_stoneSpots.Length, woundsAmount);

        for (var i = 0; i < chosenSpots.Length; i++) {
            if (chosenSpots[i]) {
                var stone = NGUITools.AddChild(_stoneSpots[i].gameObject, StonePrefab);
                Wounds[3].Wounds[--woundsAmount] = stone.transform;
            }
        }
    }

    private void InitializeWounds() {
        // Children are cached in sibling order, and the mask from ChooseSpots indexes these
        // arrays.
        var spotsCount = CrackSpots.childCount;
        _crackSpots = new Transform[spotsCount];
        for (var i = 0; i < spotsCount; i++) {
            if (CrackSpots.GetChild(i))
            {
                _crackSpots[i] = CrackSpots.GetChild(i);
            }
        }

        spotsCount = FoodSpots.childCount;
        _foodSpots = new Transform[spotsCount];
        for (var i = 0; i < spotsCount; i++) {
            if (FoodSpots.GetChild(i)) {
                _foodSpots[i] = FoodSpots.GetChild(i);
            }
        }

        spotsCount = StoneSpots.childCount;
        _stoneSpots = new Transform[spotsCount];
        for (var i = 0; i < spotsCount; i++) {
            if (StoneSpots.GetChild(i)) {
                _stoneSpots[i] = StoneSpots.GetChild(i);
            }
        }
    }
}
