/*
 * Turns the tutorial on only on the first launch, storing the flag at once so later launches skip
 * it.
 */
using UnityEngine;

public class ScenarioScript : MonoBehaviour
{
    public enum ScenarioStep
    {
        Start,
        Step1,
        Step2,
        Step3
    }
    public ScenarioStep Step;
    public bool IsScenario;

    public void Awake()
    {
        Instance = this;
        IsScenario = PlayerPrefs.GetInt(PlayerPrefsConstants.SCENARIO_FLAG, 0) == 0;
        if(IsScenario)
        {
            PlayerPrefs.SetInt(PlayerPrefsConstants.SCENARIO_FLAG, 1);
        }
        if(IsScenario)
        {
            Step = ScenarioStep.Start;
        }
        // More than one saved full cycle disables the scenario even on a fresh flag.
        if(PlayerPrefs.HasKey(PlayerPrefsConstants.FULL_CYCLES_TOTAL) && PlayerPrefs.GetInt(PlayerPrefsConstants.FULL_CYCLES_TOTAL) > 1)
        {
            IsScenario = false;
        }
    }

    public static ScenarioScript Instance;
    
}
