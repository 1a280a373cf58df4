/*
 * Fills the congratulations panel for the current animal: it puts the animal's localized name into
 * the message, awards 200 coins and adds the animal's prefab, loaded by name from Resources, as a
 * child of the panel. If the animal has no detected illnesses, stars are shown and the prefab's
 * first two children are hidden. Otherwise a temporary step is shown and, when the animal's timing
 * state is set, a timer counts down each second to its unblock time. Disabling destroys the
 * prefab, stops the countdown and unloads unused assets at the end of the frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class CongratzScript : MonoBehaviour
{
    public string[]         HappyAnimalTextureNames;
    public GameObject       AnimalObject;
    public GameObject       GratzStars;
    public GameObject       TempGratzStep;
    public UILabel          TextLabel;
    public UILabel          TimerLabel;
    public string           TextId;

    private TimeSpan        _timeTimer;
    private DateTime        _timeEnd;
    private readonly TimeSpan _oneSecond = new TimeSpan(0, 0, 1);

    public void OnEnable()
    {
        GratzStars.SetActive(false);
        TempGratzStep.SetActive(false);
        // The placeholder is replaced with the localized name; the AnimalNames entry is itself a
        // localization key.
        TextLabel.text = Localization.Get(TextId).Replace("@character's_name", Localization.Get(AnimalRotation.Instance.AnimalNames[HealingProcess.Instance.AnimalId]));
        CoinsController.Instance.AddCoins(200);
        // HappyAnimalTextureNames is indexed by AnimalId, so it needs an entry for each animal id
        // that can reach this panel.
        GameObject animalPrefab = Resources.Load("CongratzAnimalPrefabs/" + HappyAnimalTextureNames[HealingProcess.Instance.AnimalId], typeof(GameObject)) as GameObject;
        GameObject goAnimal = NGUITools.AddChild(gameObject, animalPrefab);
        goAnimal.transform.localPosition = Vector3.zero;
        AnimalObject = goAnimal;
        SoundManager.Instance.PlaySound("congratz_onenable");

        if (HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].DetectedIlls.Count == 0)
        {
            IllIconsContoller.Instance.SetCongratzIcons();
            GratzStars.SetActive(true);
            // Relies on the prefab's child order: children 0 and 1 are hidden for a fully cured
            // animal.
            AnimalObject.transform.GetChild(0).gameObject.SetActive(false);
            AnimalObject.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            // The prefab for animal id 4 needs at least three children here.
            if (HealingProcess.Instance.AnimalId == 4)
            {
                AnimalObject.transform.GetChild(2).gameObject.SetActive(false);
            }
            TempGratzStep.SetActive(true);
            TimerLabel.gameObject.SetActive(true);
            if (AnimalTimings.Instance.GetAnimalTimingState(HealingProcess.Instance.AnimalId))
            {
                _timeEnd = AnimalTimings.Instance.AnimalDelaysData[HealingProcess.Instance.AnimalId].UnblockTime;
                InvokeRepeating("Countdown", 0f, 1f);
            }
        }
        AppmetricaLogEvent.Log2StepsEvent("Character", "Count_cures", HealingProcess.Instance.AnimalNames[HealingProcess.Instance.AnimalId]);
       
    }

    public void OnDisable()
    {
        Destroy(AnimalObject.gameObject);
        AnimalObject = null;
        CancelInvoke("Countdown");
        // Started on HealingProcess, because a GameObject that is being deactivated cannot start
        // coroutines of its own.
        HealingProcess.Instance.StartCoroutine(UnloadAssets());
    }

    private IEnumerator UnloadAssets()
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }

    private void Countdown()
    {
        // Remaining time is recomputed from the clock on each tick. Under one second, the
        // countdown stops and shows 00:00.
        _timeTimer = _timeEnd - DateTime.Now;

        if (_timeTimer < TimeSpan.FromSeconds(1))
        {
            CancelInvoke("Countdown");
            TimerLabel.text = "00:00";
            return;
        }
        // Only the Minutes and Seconds parts are shown, so 1 h 2 min 5 s displays as 02:05.
        TimerLabel.text = String.Format("{0:D2}:{1:D2}", _timeTimer.Minutes, _timeTimer.Seconds);
        _timeTimer.Subtract(_oneSecond);
    }
    public void OnApplicationPause(bool pause)
    {
        // On resume, the countdown is stopped and shows 00:00 rather than being recomputed.
        if (!pause)
        {
            CancelInvoke("Countdown");
            TimerLabel.text = "00:00";

        }

    }

    /// <summary>
    /// Advances the step only in scenario mode, logs the step either way, and ends the scenario
    /// once the step is Step3.
    /// </summary>
    public void OnCongrazButton()
    {
        if (ScenarioScript.Instance.IsScenario)
        {
           
            ScenarioScript.Instance.Step++;
        }
        AppmetricaLogEvent.Log2StepsEvent("Other", "scenario_step_complited", ScenarioScript.Instance.Step.ToString());
        if (ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step3)
        {
            ScenarioScript.Instance.IsScenario = false;
        }
    }
}
