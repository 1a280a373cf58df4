using UnityEngine;

/// <summary>
/// First-run walkthrough state, read by HealingProcess.
/// </summary>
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
        // The walkthrough runs only on the first launch; the flag is written right away, so later
        // launches skip it even if it was not finished.
        IsScenario = PlayerPrefs.GetInt("scenario_flag", 0) == 0;
        if(IsScenario)
        {
            PlayerPrefs.SetInt("scenario_flag", 1);
        }
        if(IsScenario)
        {
            Step = ScenarioStep.Start;
        }
        // Players with more than one saved full round never get the walkthrough.
        if(PlayerPrefs.HasKey("FullCycles") && PlayerPrefs.GetInt("FullCycles") > 1)
        {
            IsScenario = false;
        }
    }

    public static ScenarioScript Instance;
    
}
