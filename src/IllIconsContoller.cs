/*
 * Fills the ill icons on the main menu, the healing panel and the congratulations panel from
 * HealingData's ill list. Menu and panel icons get the ill sprite plus a fill sprite showing
 * treatment progress, with a checkbox once nearly done. The congratulations panel reads per-animal
 * icon codes saved to PlayerPrefs, so SetSpritesArray must have run for that animal first.
 */
using UnityEngine;

public class IllIconsContoller : MonoBehaviour {

    public static IllIconsContoller Instance;
    public GameObject MainMenuIllsObject;
    public UISprite[] MainMenuSprites;
    public UISprite[] MainMenuFillingSprites;
    public UISprite[] HealingPanelSprites;
    public UISprite[] HealingFillingSprites;
    public GameObject[] HealingCheckBoxSprites;

    public UISprite[] CongratzPanelSprites;

    public GameObject HealingIconsParent;

    /// <summary>
    /// One entry per animal id, each holding that animal's comma-joined icon codes.
    /// </summary>
    public string[] _illIconsArray = new string[PlayerPrefsConstants.ANIMAL_AMOUNT];

    public void Awake() {
        Instance = this;
        // A missing key or a stored array of another length is overwritten with this fresh one,
        // dropping every saved entry, so indexing by animal id stays in range.
        if (!PlayerPrefs.HasKey(PlayerPrefsConstants.ILL_ICONS_ARRAY) || PlayerPrefsX.GetStringArray(PlayerPrefsConstants.ILL_ICONS_ARRAY).Length != _illIconsArray.Length) {
            PlayerPrefsX.SetStringArray(PlayerPrefsConstants.ILL_ICONS_ARRAY, _illIconsArray);
        }

        _illIconsArray = PlayerPrefsX.GetStringArray(PlayerPrefsConstants.ILL_ICONS_ARRAY);
    }

    public void UpdateIcons() {
        if (AnimalRotation.Instance.CurrentAnimalId > PlayerPrefsConstants.ANIMAL_AMOUNT - 1) return;
        foreach (var sprite in MainMenuSprites)
        {
            sprite.gameObject.SetActive(false);
        }

        if (!MainMenuIllsObject.activeSelf)
        {
            MainMenuIllsObject.SetActive(true);
        }
        
        // Below step 1 the icons stay hidden, though their container is now shown.
        if (HealingData.Instance.AnimalsData[AnimalRotation.Instance.CurrentAnimalId].CurrentAnimalStep <= 0) return;
        
            var ills = HealingData.Instance.GetAnimalIlls(AnimalRotation.Instance.CurrentAnimalId);

            for (var i = 0; i < ills.Count; i++) {
                MainMenuSprites[i].gameObject.SetActive(true);
                MainMenuSprites[i].spriteName = ills[i].IllSprite;
                // The fill sprite name is the ill sprite's first six characters, so every
                // IllSprite needs at least six.
                MainMenuFillingSprites[i].spriteName = ills[i].IllSprite.Substring(0, 6);
                var fillingStep = ills[i].CurrentStep - 1;
                // The menu divides by the full step count: CurrentStep 3 of 5 steps gives 2/5 =
                // 0.4.
                float filingValue = (float) fillingStep / ills[i].Steps.Length;
                MainMenuFillingSprites[i].fillAmount = filingValue;
            }
    }
    
    public void UpdateHealingSprites() {
        var ills = HealingData.Instance.GetAnimalIlls(HealingProcess.Instance.AnimalId);

        DisableIcons();
        for (var i = 0; i < ills.Count; i++) {
            // Ills still at step 0 stay hidden after DisableIcons.
            if (ills[i].CurrentStep == 0) continue;

            HealingPanelSprites[i].gameObject.SetActive(true);
            HealingPanelSprites[i].spriteName = ills[i].IllSprite;

            HealingFillingSprites[i].spriteName = ills[i].IllSprite.Substring(0, 6);

            var fillingStep = ills[i].CurrentStep - 1;
            // The panel divides by steps minus one, so the last step fills completely: step 4 of 4
            // gives 3/3 = 1 and shows the checkbox, while step 3 of 4 gives about 0.67.
            var quantStep = ills[i].Steps.Length - 1;
            float filingValue = (float) fillingStep / quantStep;
            HealingFillingSprites[i].fillAmount = filingValue;

            if (filingValue > 0.9) {
                HealingCheckBoxSprites[i].SetActive(true);
            }
        }
    }

    public void ShowUndiagnostedIcons() {
        DisableIcons();
        var ills = HealingData.Instance.GetAnimalIlls(HealingProcess.Instance.AnimalId);
        for (var i = 0; i < ills.Count; i++) {
            // Name, fill and checkbox are set for every ill, but only ills without a diagnostic
            // get their panel sprite shown.
            if (!ills[i].HasDiagnostic) {
                HealingPanelSprites[i].gameObject.SetActive(true);
            }

            HealingPanelSprites[i].spriteName = ills[i].IllSprite;

            HealingFillingSprites[i].spriteName = ills[i].IllSprite.Substring(0, 6);

            var fillingStep = ills[i].CurrentStep - 1;
            var quantStep = ills[i].Steps.Length - 1;
            float filingValue = (float) fillingStep / quantStep;
            HealingFillingSprites[i].fillAmount = filingValue;

            if (filingValue > 0.9) {
                HealingCheckBoxSprites[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Fill sprites and congratulations sprites are left as they are.
    /// </summary>
    public void DisableIcons() {
        foreach (var healingSprite in HealingPanelSprites) {
            healingSprite.gameObject.SetActive(false);
        }

        foreach (var mainMenuSprite in MainMenuSprites) {
            mainMenuSprite.gameObject.SetActive(false);
        }

        foreach (var healingBoxes in HealingCheckBoxSprites) {
            healingBoxes.SetActive(false);
        }
    }

    public void HideHealingIcons() {
        HealingIconsParent.SetActive(false);
    }

    public void ShowHealignIcons() {
        HealingIconsParent.SetActive(true);
    }

    public void SetSpritesArray(int animalId) {
        var ills = HealingData.Instance.GetAnimalIlls(animalId);
        var joinedIcons = string.Empty;
        for (var i = 0; i < ills.Count; i++) {
            var spriteName = ills[i].IllSprite.Substring(0, 6);
            // Keeps characters 4 and 5; SetCongratzIcons later prefixes the code with "ill_" to
            // rebuild a sprite name.
            var iconName = spriteName.Substring(4, 2);
            joinedIcons += iconName;
            // Commas go only between codes, so three ills give "c1,c2,c3".
            if (i != ills.Count - 1) {
                joinedIcons += ",";
            }
        }

        _illIconsArray[animalId] = joinedIcons;
        PlayerPrefsX.SetStringArray(PlayerPrefsConstants.ILL_ICONS_ARRAY, _illIconsArray);
    }

    public void SetCongratzIcons() {
        foreach (var sprite in CongratzPanelSprites) {
            sprite.gameObject.SetActive(false);
        }

        // Reloads the saved array, then shows one sprite per code, so the panel needs as many
        // sprites as the animal has ills.
        _illIconsArray = PlayerPrefsX.GetStringArray(PlayerPrefsConstants.ILL_ICONS_ARRAY);
        var currentAnimalString = _illIconsArray[HealingProcess.Instance.AnimalId];
        var split = currentAnimalString.Split(',');
        for (var index = 0; index < split.Length; index++) {
            CongratzPanelSprites[index].gameObject.SetActive(true);
            CongratzPanelSprites[index].spriteName = "ill_" + split[index];
        }
    }
}
