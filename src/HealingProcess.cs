/*
 * Runs one animal's visit from arrival through healing, an optional diagnosis pass, caring, and
 * back to the home screen. ChooseAnimal loads the animal body and fills HealingTools from
 * WoundsGenerationSystem. Each HealWound or TakeCare call nulls one slot in Wounds. When a tool's
 * slot list has no entries left, the tool is deactivated and coins are awarded. When no slot
 * anywhere is left, the visit moves to the next screen. Timed steps are chained with Invoke by
 * method name, and HomeButtonBlocker keeps HomeButtonReset idle until ResetBlocker runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Analytics;
public class HealingProcess : MonoBehaviour
{
    [System.Serializable]
    public class WoundList
    {
        public Transform[] Wounds;
    }

    /// <summary>
    /// Counts full cycles finished since launch and is never written to PlayerPrefs, unlike
    /// _fullCyclesCounter.
    /// </summary>
    public static int SessionCyclesCounter = 0;
    public string[] AnimalBodysNames;
    private AnimalData _currentAnimalData;
    /// <summary>
    /// Set by ToHealingScreen and cleared by ClearCurrentAnimal; read through GetEyesState.
    /// </summary>
    private bool _eyesState = false;
    public GameObject OrigParent;
    public GameObject OrigCareParent;
    public GameObject[] CaringTools;
    public GameObject[] HealingTools;
    public string[] AnimalNames;
    public bool IsDiagnostic = false;
    public GameObject[] Panels;
    public GameObject StarsAnimation;
    public float StarsAnimTime;
    /// <summary>
    /// While true, HealingReset calls from the home button return at once; it is set when a phase
    /// completes and cleared two seconds later by ResetBlocker.
    /// </summary>
    public bool HomeButtonBlocker = false;

    public AnimationClip[] IllDetectionClips;
    public Animation IllDetectedAnimation;
    public UISprite IllDetectedSprite;

    public GameObject AidBag;

    public GameObject DisableAdsPanel;
    public GameObject DisableAdsPanelPrefab;
    public string FullVersionBannerPath;

    public string[] CaringToolsNames;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static HealingProcess Instance = null;

    /// <summary>
    /// Holds the transforms still to treat, per tool index. A null entry means treated. The healing
    /// and caring phases reuse the same array, indexing it with HealingTools and CaringTools
    /// positions, so it needs at least as many entries as either tool array.
    /// </summary>
    public WoundList[] Wounds;

    public UIPanel HealingScreen, CaringScreen, PresentsScreen, HomeScreen, ChestPanel;

    /// <summary>
    /// Loaded from PlayerPrefs in Awake and saved back in ToHomeScreen, so it grows across
    /// sessions.
    /// </summary>
    private int _fullCyclesCounter;

    /// <summary>
    /// Index shared by AnimalNames, AnimalBodysNames and HealingData AnimalsData, so the arrays
    /// must stay in the same order.
    /// </summary>
    public int AnimalId;

    public string[] HairSpriteNames;
    public void Awake()
    {
        Instance = this;
        _fullCyclesCounter = PlayerPrefs.GetInt(PlayerPrefsConstants.FULL_CYCLES_TOTAL, 0);
    }

    /// <summary>
    /// Skips null or destroyed tools. Otherwise it activates the tool's first child, disables its
    /// BoxCollider2D and sends OnDeactivate to any receiver on the tool.
    /// </summary>
    public void DeactivateTool(int toolInd, GameObject[] tools)
    {
        if (tools[toolInd])
        {
            tools[toolInd].transform.GetChild(0).gameObject.SetActive(true);
            tools[toolInd].GetComponent<BoxCollider2D>().enabled = false;
            tools[toolInd].SendMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// First nulls the matching slot in Wounds[type] and fades its "hl" child to zero alpha. Then
    /// it rescans every healing tool. A wound not found in the list changes nothing, but the rescan
    /// still runs.
    /// </summary>
    public void HealWound(int type, Transform wound)
    {
        for (int i = 0; i < Wounds[type].Wounds.Length; i++)
        {
            if (Wounds[type].Wounds[i] != null && Wounds[type].Wounds[i].Equals(wound))
            {
                var highlight = wound.Find("hl");
                if (highlight != null)
                {
                    highlight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
                }
                Wounds[type].Wounds[i] = null;
                break;
            }
        }
        // Set true if any slot of any healing tool remains. Only the tool at index type gets the
        // completion handling below. For example, with Wounds[0] = {A} and Wounds[1] = {B, C},
        // HealWound(0, A) completes tool 0, but B keeps this flag true, so the screen stays.
        bool anyWoundLeft = false;
        for (int i = 0; i < HealingTools.Length; i++)
        {
            bool toolHasWounds = false;
            foreach (Transform current in Wounds[i].Wounds)
            {
                if (current != null)
                {
                    toolHasWounds = true;
                    anyWoundLeft = true;
                    
                }
            }
            if (!toolHasWounds && type == i)
            {
                // Reads the step name before CurrentStep is incremented further down, so the event
                // names the step just finished. DetectedIlls is indexed by the same tool index.
                AppmetricaLogEvent.Log3StepsEvent("Mechanics", HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].Steps[HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].CurrentStep].StepName, "completed", AnimalNames[AnimalId]);

                DeactivateTool(type, HealingTools);
                // Random.Range with ints excludes the upper bound, so rand is 0 to 3 and picks one
                // of four clips, which play about 70% of the time.
                int rand = Random.Range(0, 4);
                if (Random.value < 0.7f)
                {
                    SoundManager.Instance.PlaySound("healing_mechanic_complited_" + rand);
                }
                CoinsController.Instance.GiftingCoinsAnimation();
                CoinsController.Instance.HealingCaringCoins += 3;
                // In diagnostic mode the detection clip for this tool index plays and the icons
                // refresh only after the clip's length, via UpdateIcons. Ills with more than two
                // steps also get an extra sound.
                if (IsDiagnostic)
                {
                    IllDetectedAnimation.clip = IllDetectionClips[type];
                    IllDetectedAnimation.Play();
                    IllDetectedSprite.spriteName = HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].IllSprite;
                    Invoke("UpdateIcons", IllDetectedAnimation.clip.length);
                    if(HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].Steps.Length > 2)
                    {
                        SoundManager.Instance.PlaySound("healing_multistepIlldiagnosted");
                    }
                }
                HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].CurrentStep += 1;
                if (!IsDiagnostic)
                {
                    IllIconsContoller.Instance.UpdateHealingSprites();
                }
            }
        }
        // In diagnostic mode the wounds are rebuilt by StartHealingOverDiagnostic after one
        // second. IsDiagnostic is cleared so that the next emptying takes the else branch.
        // Otherwise CheckIsCaring picks the next screen.
        if (!anyWoundLeft)
        {
            HealingData.Instance.CheckCompletedIlls();
            if (IsDiagnostic)
            {
                SoundManager.Instance.PlaySound("healing_diagnostic_completed");
                StartCoroutine(StartHealingOverDiagnostic());
                IsDiagnostic = false;
                IllIconsContoller.Instance.UpdateHealingSprites();
            }
            else
            {
                CheckIsCaring();
                SoundManager.Instance.PlaySound("healing_completed");
                AidBagScript.Instance.IsCollected = false;
            }
            
        }
    }

    private void UpdateIcons()
    {
        IllIconsContoller.Instance.UpdateHealingSprites();
    }

    /// <summary>
    /// Blocks the home button; both branches schedule screens that invoke ResetBlocker. The animal
    /// goes to the chest panel when detected ills remain or the tutorial is at Start or Step1, and
    /// only the tutorial case marks it healed there. Otherwise it is marked healed and caring
    /// starts after 1.2 seconds.
    /// </summary>
    private void CheckIsCaring()
    {
        HealingData.Instance.CheckCompletedIlls();
        HomeButtonBlocker = true;
        if (HealingData.Instance.AnimalsData[AnimalId].DetectedIlls.Count > 0 || (ScenarioScript.Instance.IsScenario && (ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Start || ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step1)))
        {
            if(ScenarioScript.Instance.IsScenario)
            {
                if(ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Start || ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step1)
                {
                    HealingData.Instance.AnimalsData[AnimalId].IsHealed = true;
                }
            }
            Invoke("ToChestScreen", 1f);
        }
        else
        {
            Invoke("StartTakingCare", 1.2f);
            HealingData.Instance.AnimalsData[AnimalId].IsHealed = true;
        }
    }  

    /// <summary>
    /// The animal is destroyed 0.8 seconds after the transition starts, and the home button unlocks
    /// at two seconds.
    /// </summary>
    private void ToChestScreen()
    {
        
        Invoke("ResetBlocker", 2f);
        ScreenTransitionAnimation.Instance.Play(1, HealingScreen, ChestPanel);
        Invoke("ClearCurrentAnimal", 0.8f);
        AnimalRotation.Instance.ShouldMoveToNext = true;
    }

    /// <summary>
    /// Waits StarsAnimTime seconds, then destroys the given object.
    /// </summary>
    private IEnumerator DestroyStar(GameObject star)
    {
        yield return new WaitForSeconds(StarsAnimTime);
        Destroy(star);
    }

    /// <summary>
    /// An empty or all-null slot list counts as no wounds, so that tool is deactivated.
    /// </summary>
    public void CheckWounds()
    {
        for (int i = 0; i < HealingTools.Length; i++)
        {
            bool toolHasWounds = false;
            foreach (Transform current in Wounds[i].Wounds)
            {
                if (current != null)
                {
                    toolHasWounds = true;
                }
            }
            if (!toolHasWounds)
            {
                DeactivateTool(i, HealingTools);
            }
        }
    }
    /// <summary>
    /// Invoked 0.8 seconds into StartTakingCare, after GenerateIssues has refilled CaringTools at
    /// 0.7 seconds. Tools with no issues therefore start disabled.
    /// </summary>
    public void CheckIssues()
    {
        for (int i = 0; i < CaringTools.Length; i++)
        {
            bool toolHasWounds = false;
            foreach (Transform current in Wounds[i].Wounds)
            {
                if (current != null)
                {
                    toolHasWounds = true;
                }
            }
            if (!toolHasWounds)
            {
                DeactivateTool(i, CaringTools);
            }
        }
    }

    /// <summary>
    /// Mirrors HealWound for the caring tools and logs completion under the tool's ToolId name.
    /// </summary>
    public void TakeCare(int type, Transform issue)
    {

        for (int i = 0; i < Wounds[type].Wounds.Length; i++)
        {
            if (Wounds[type].Wounds[i] != null && Wounds[type].Wounds[i].Equals(issue))
            {
                var highlight = issue.Find("hl");
                if (highlight != null)
                {
                    highlight.GetComponent<UISprite>().color = new Color(1, 1, 1, 0);
                }
                Wounds[type].Wounds[i] = null;
                break;
            }
        }
        bool anyIssueLeft = false;
        for (int i = 0; i < CaringTools.Length; i++)
        {
            bool toolHasWounds = false;
            foreach (Transform current in Wounds[i].Wounds)
            {
                if (current != null)
                {
                    toolHasWounds = true;
                    anyIssueLeft = true;
                }
            }
            if (!toolHasWounds && type == i)
            {
                AppmetricaLogEvent.Log3StepsEvent("Mechanics", CaringToolsNames[CaringTools[type].GetComponent<BaseTool>().ToolId], "completed", AnimalNames[AnimalId]);

                DeactivateTool(type, CaringTools);
                CoinsController.Instance.GiftingCoinsAnimation();
                CoinsController.Instance.HealingCaringCoins += 3;
            }
        }
        if (!anyIssueLeft)
        {
            SoundManager.Instance.PlaySound("care_completed");

            // The IsInvoking check keeps a second emptying within the same second from scheduling
            // the transition twice.
            if (!IsInvoking("ToPresentsScreen"))
            {
                Invoke("ToPresentsScreen", 1f);
            }
            HomeButtonBlocker = true;
        }
    }


    /// <summary>
    /// Needs _currentAnimalData from ChooseAnimal. It re-enables every surviving healing tool and
    /// its collider.
    /// </summary>
    public void ToHealingScreen()
    {
        ScreenTransitionAnimation.Instance.Play(0, HomeScreen, HealingScreen);
        EyesMover.Instance.SetCurrentAnimal(_currentAnimalData.Eyes);
        _eyesState = true;
        foreach (GameObject tool in HealingTools)
        {
            if (tool)
            {
                tool.GetComponent<BoxCollider2D>().enabled = true;
                tool.gameObject.SetActive(true);
            }
        }
        AidBag.SetActive(true);
    }

    /// <summary>
    /// The order of the delays matters. PrepareAnimal moves the body at 0.6 seconds, GenerateIssues
    /// fills CaringTools at 0.7 seconds, and CheckIssues reads CaringTools at 0.8 seconds. The home
    /// button unlocks at two seconds.
    /// </summary>
    public void StartTakingCare()
    {
        Invoke("PrepareAnimal", 0.6f);
        ScreenTransitionAnimation.Instance.Play(1, HealingScreen, CaringScreen);


        Invoke("GenerateIssues", 0.7f);
        Invoke("CheckIssues", 0.8f);

        Invoke("ResetBlocker", 2f);
    }

    /// <summary>
    /// Same sequence as ToChestScreen, but leaves from the caring screen; both end on ChestPanel.
    /// </summary>
    public void ToPresentsScreen()
    {
        Invoke("ResetBlocker", 2f);
        ScreenTransitionAnimation.Instance.Play(1, CaringScreen, ChestPanel);
        Invoke("ClearCurrentAnimal", 0.8f);
        AnimalRotation.Instance.ShouldMoveToNext = true;
    }

    /// <summary>
    /// Awards 50 coins and counts the cycle in both counters. Ads are considered only when the
    /// saved total is above 3 and even. For example, at total 6 with AdsCounter 3, online and not
    /// blocked, the no-ads panel is added and the wait is 1000 seconds. With AdsCounter 4 an ad is
    /// shown instead and the wait is zero.
    /// </summary>
    public IEnumerator ToHomeScreen()
    {
        
        _fullCyclesCounter += 1;
        SessionCyclesCounter += 1;
        PlayerPrefs.SetInt(PlayerPrefsConstants.FULL_CYCLES_TOTAL, _fullCyclesCounter);
        CoinsController.Instance.AddCoins(50);
        MonoSingleton<Flurry>.Instance.LogEvent("FullGameCycle", new Dictionary<string, string> { { "Animal", AnimalNames[AnimalId] } });
        float waitTimer = 0;
        if (_fullCyclesCounter > 3 && _fullCyclesCounter % 2 == 0)
        {
            if(AdvertismentScript.Instance.AdsCounter <= 15 && AdvertismentScript.Instance.AdsCounter % 3 == 0 && Application.internetReachability != NetworkReachability.NotReachable && !AdvertismentScript.Instance.AdBlocker)
            {
                GameObject noAdsPanel = NGUITools.AddChild(ToolsPositions.Instance.PanelParent, DisableAdsPanelPrefab);
                DisableAdsPanel = noAdsPanel;
                waitTimer = 1000;

            }
            else
            {
                AdvertismentScript.Instance.ShowAds();
            }
        }

        AnimalRotation.Instance.SoundDelayOnEnable = 5;
        // The 1000-second wait holds the home transition until CancelToHomeScreenRoutine stops
        // this routine.
        yield return new WaitForSeconds(waitTimer);
        ScreenTransitionAnimation.Instance.Play(0, PresentsScreen, HomeScreen);
    }


    /// <summary>
    /// StopCoroutine by name stops only coroutines started by name, which ResetGameCicle does.
    /// withAds true needs DisableAdsPanel set by ToHomeScreen.
    /// </summary>
    public void CancelToHomeScreenRoutine(bool withAds)
    {
        StopCoroutine("ToHomeScreen");
        if(withAds)
        {
            Destroy(DisableAdsPanel.gameObject);
            AdvertismentScript.Instance.ShowAds();
        }
        ScreenTransitionAnimation.Instance.Play(0, PresentsScreen, HomeScreen);
    }

    /// <summary>
    /// Clears the wound slots and starts the home routine by name, so it can be stopped. The child
    /// at index 2 of NailParent is destroyed when there are more than two children.
    /// </summary>
    public void ResetGameCicle()
    {
        ResetHealingProsess();      
        StartCoroutine("ToHomeScreen");
        if(ToolsPositions.Instance.NailParent.transform.childCount > 2)
        {
            Destroy(ToolsPositions.Instance.NailParent.transform.GetChild(2).gameObject);
        }
    }

    /// <summary>
    /// Does nothing while blocked. It ends the tutorial and logs touched but unfinished tools of
    /// the screen being left as not_completed. Then it tears down the wounds, tools and animal and
    /// plays the transition home.
    /// </summary>
    public void HomeButtonReset(UIPanel from)
    {
        if (HomeButtonBlocker)
        {
            return;
        }
        if(ScenarioScript.Instance.IsScenario)
        {
            ScenarioScript.Instance.IsScenario = false;
        }
        if (from == HealingScreen)
        {
            for (int i = 0; i < HealingTools.Length; i++)
            {
                if (HealingTools[i] && HealingTools[i].GetComponent<BaseTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].Steps[HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].CurrentStep].StepName, "not_completed", AnimalNames[AnimalId]);
                }
            }
        }
        // The healing screen check above has already run with the teeth panel as from, so leaving
        // from the teeth panel logs teeth tools only.
        if (from.GetComponent<TeethToolPanel>())
        {
            TeethTool[] teethTools = TeethHealingProcess.Instance.TeethTools;
            for (int i = 0; i < teethTools.Length; i++)
            {
                if (teethTools[i] && teethTools[i].GetComponent<TeethTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", teethTools[i].name, "not_completed", AnimalNames[AnimalId]);
                }
            }
            if(TeethHealingProcess.Instance.ShinyTool)
            {
                TeethTool shinyTool = TeethHealingProcess.Instance.ShinyTool;
                if (shinyTool.GetComponent<TeethTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", shinyTool.name, "not_completed", AnimalNames[AnimalId]);
                }
            }
            // The teeth panel goes with the tools below; the healing screen under it is the one left.
            from = HealingScreen;
        }

        if (from == CaringScreen)
        {
            for (int i = 0; i < CaringTools.Length; i++)
            {
                if (CaringTools[i])
                {
                    BaseTool tool = CaringTools[i].GetComponent<BaseTool>();
                    if (tool.IsTouched)
                    {
                        AppmetricaLogEvent.Log3StepsEvent("Mechanics", CaringToolsNames[tool.ToolId], "not_completed", AnimalNames[AnimalId]);
                    }
                }
            }
        }

        HealingData.Instance.CheckCompletedIlls();
        ResetHealingProsess();
        ReactivateAllTools();
        AidBag.SetActive(false);
        ScreenTransitionAnimation.Instance.Play(0, from, HomeScreen);
        if (ToolsPositions.Instance.NailParent.transform.childCount > 2)
        {
            Destroy(ToolsPositions.Instance.NailParent.transform.GetChild(2).gameObject);
        }
        ClearCurrentAnimal();
    }

    /// <summary>
    /// Nulls every slot but keeps each array's length.
    /// </summary>
    public void ResetHealingProsess()
    {
        // A diagnosis left unfinished is not carried over to the next animal chosen.
        IsDiagnostic = false;
        for (int i = 0; i < Wounds.Length; i++)
        {
            for(int j = 0; j < Wounds[i].Wounds.Length; j++)
            {
                Wounds[i].Wounds[j] = null;
            }
        }
    }

    /// <summary>
    /// Logs unfinished work only when pausing in the "Main" scene with the healing or caring screen
    /// showing.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (SceneManager.GetActiveScene().name == "Main")
            {
                if(HealingScreen.gameObject.activeSelf || CaringScreen.gameObject.activeSelf)
                {
                    LogUnfinishedMechanics();
                }
            }
        }
    }
    /// <summary>
    /// Destroys every healing and caring tool and all children of both tool parents, then resets
    /// the generator's tool data.
    /// </summary>
    public void ReactivateAllTools()
    {
        foreach (GameObject current in HealingTools)
        {
            if (current)
            {
                Destroy(current);
            }
        }
        foreach (GameObject current in CaringTools)
        {
            if (current)
            {
                Destroy(current);
            }
        }
        Transform toolParent = ToolsPositions.Instance.ToolParent.transform;
        for (int i = toolParent.childCount - 1; i >= 0; i--)
        {
            Destroy(toolParent.GetChild(i).gameObject);
        }

        Transform careToolParent = ToolsPositions.Instance.CareToolParent.transform;
        for (int j = careToolParent.childCount - 1; j >= 0; j--)
        {
            Destroy(careToolParent.GetChild(j).gameObject);
        }

        WoundsGenerationSystem.Instance.ResetToolData();
    }
        
    /// <summary>
    /// Loads the body from Resources under AnimalBodys by name and parents it to the healing
    /// screen. An animal already healed skips straight to caring.
    /// </summary>
    public void ChooseAnimal(int animalId)
    {
        AnimalId = animalId;
        GameObject prefab = Resources.Load("AnimalBodys/" + AnimalBodysNames[animalId], typeof(GameObject)) as GameObject;
        GameObject currentAnimal = NGUITools.AddChild(HealingScreen.gameObject, prefab);
        Transform currentAnimalTransform = currentAnimal.transform;
        _currentAnimalData = currentAnimalTransform.GetComponent<AnimalData>();
        currentAnimalTransform.localPosition = _currentAnimalData.HealingPosition;
        currentAnimalTransform.localRotation = prefab.transform.localRotation;
        _currentAnimalData.HealingPostament.SetActive(true);
        if (HealingData.Instance.AnimalsData[animalId].IsHealed)
        {
            StartTakingCare();
            HomeScreen.gameObject.SetActive(false);
        }
        else
        {
            
            
            var ills = HealingData.Instance.GetCurrentAnimalIlls(animalId);
            foreach (var current in ills)
            {
                // Any ill that has a diagnostic and has not advanced past step 0 turns on
                // diagnostic mode. Nothing here turns it off.
                if (current.HasDiagnostic && current.CurrentStep == 0)
                {
                    IsDiagnostic = true;
                }
            }
            WoundsGenerationSystem.Instance.GenerateProblemsForIlls(ills, _currentAnimalData.WoundParent.gameObject, _currentAnimalData.WoundsSpots);

            // HealingTools is replaced by the generator's current tools, so their indexes match
            // Wounds and DetectedIlls.
            HealingTools = WoundsGenerationSystem.Instance.GetCurrentTools();
            IllIconsContoller.Instance.UpdateHealingSprites();
            if (IsDiagnostic)
            {
                Invoke("PlayDiagnosticSound", 3f);
                IllIconsContoller.Instance.ShowUndiagnostedIcons();
                WoundsGenerationSystem.Instance.GenerateProblemsForNonDiagnosticIlls(ills, _currentAnimalData.WoundParent.gameObject, _currentAnimalData.WoundsSpots);
            }
            ToHealingScreen();
            MonoSingleton<Flurry>.Instance.LogEvent("AnimalSelect", new Dictionary<string, string> { { "Animal", AnimalNames[AnimalId] } });
        }
        
        
    }
    private void PlayDiagnosticSound()
    {
        // Animal index 3 gets its own diagnostic clip.
        if (AnimalId == 3)
        {
            SoundManager.Instance.PlaySound("healing_pigidagnostic", true);
        }
        else
        {
            SoundManager.Instance.PlaySound("healing_diagnostic", true);
        }
    }
    /// <summary>
    /// Runs one second after the diagnosis completes. It destroys all wound objects and the
    /// diagnosis tools, then regenerates problems from the ills, whose steps HealWound has
    /// advanced, and takes the new HealingTools.
    /// </summary>
    private IEnumerator StartHealingOverDiagnostic()
    {
        yield return new WaitForSeconds(1f);
        int i = GetCurrentWoundParent().childCount - 1;
        while (i >= 0)
        {
            Destroy(GetCurrentWoundParent().GetChild(i).gameObject);
            i--;
        }
        foreach (GameObject tool in HealingTools)
        {
            if (tool)
            {
                Destroy(tool);
            }
        }
        WoundsGenerationSystem.Instance.ResetToolData();
        var ills = HealingData.Instance.GetCurrentAnimalIlls(AnimalId);
        WoundsGenerationSystem.Instance.GenerateProblemsForIlls(ills, _currentAnimalData.WoundParent.gameObject, _currentAnimalData.WoundsSpots);
        HealingTools = WoundsGenerationSystem.Instance.GetCurrentTools();
        WoundsGenerationSystem.Instance.ResetIndexes();
    }

    public void GenerateIssues()
    {
        // Animal indexes 0, 1 and 4 share one clip.
        if(AnimalId == 0 || AnimalId == 1 || AnimalId == 4)
        {
            SoundManager.Instance.PlaySound("care_enabled_beargoatwolf", true);
        }
        else
        {
            SoundManager.Instance.PlaySound("care_enabled", true);
        }
        WoundsGenerationSystem.Instance.ResetToolData();
        WoundsGenerationSystem.Instance.GenerateRandomCareIssues(_currentAnimalData.IssueParent.gameObject, _currentAnimalData.IssuesSpots);
        CaringTools = WoundsGenerationSystem.Instance.GetCurrentTools();
    }

    /// <summary>
    /// FindGameObjectsWithTag returns only active objects. Each one's first child is toggled, and
    /// objects without children are skipped.
    /// </summary>
    public void Highlight(string tag, bool on)
    {
        GameObject[] spots = GameObject.FindGameObjectsWithTag(tag);
        foreach (GameObject spot in spots)
        {
            if (spot.transform.childCount > 0)
            {
                GameObject spotHighlight = spot.transform.GetChild(0).gameObject;
                spotHighlight.SetActive(on);
            }
        }
    }

    public GameObject GetCurrentPainFace()
    {
        return _currentAnimalData.PainFace;
    }
    public GameObject GetCurrentOpenMouthFace()
    {
        return _currentAnimalData.OpenMouthFace;
    }
    /// <summary>
    /// Needs a current animal and leaves _currentAnimalData null, so the getters below fail until
    /// an animal is loaded again.
    /// </summary>
    public void ClearCurrentAnimal()
    {
        _eyesState = false;
        EyesMover.Instance.ClearEyes();
        Destroy(_currentAnimalData.GetComponent<UITexture>());
        Destroy(_currentAnimalData.Bones);
        Destroy(_currentAnimalData.gameObject);
        _currentAnimalData.Bones = null;
        _currentAnimalData.Atlas = null;
        _currentAnimalData = null;
        StartCoroutine(UnloadAssets());
    }
    /// <summary>
    /// Waiting for the end of the frame lets the destroys above take effect before unused assets
    /// are unloaded.
    /// </summary>
    private IEnumerator UnloadAssets()
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }

    public bool GetEyesState()
    {
        return _eyesState;
    }

    /// <summary>
    /// Moves the body under OrigCareParent at its caring position and destroys its wound parent.
    /// After this, GetCurrentWoundParent returns a destroyed object.
    /// </summary>
    public void PrepareAnimal()
    {
        GameObject currentAnimal = _currentAnimalData.gameObject;
        Transform currentTransform = currentAnimal.transform;
        currentTransform.SetParent(OrigCareParent.transform);
        currentTransform.localPosition = _currentAnimalData.CaringPosition;

        Destroy(_currentAnimalData.WoundParent.gameObject);
        _currentAnimalData.HealingPostament.SetActive(false);
        _currentAnimalData.CaringPostament.SetActive(true);

    }

    public UIAtlas GetCurrentAtlas()
    {
        return _currentAnimalData.Atlas;
    }

    public Transform GetCurrentWoundParent()
    {
        return _currentAnimalData.WoundParent;
    }

    public AnimalData GetCurrentAnimalData()
    {
        return _currentAnimalData;
    }

    private void ResetBlocker()
    {
        HomeButtonBlocker = false;
    }

    /// <summary>
    /// Loads the animal shown by AnimalRotation as ChooseAnimal does, but goes straight to caring
    /// whether or not it is healed.
    /// </summary>
    public void StartCheatCare()
    {
        AdvertismentScript.Instance.HideBanner();
        int currentAnimalId = AnimalRotation.Instance.CurrentAnimalId;
        AnimalId = currentAnimalId;
        GameObject prefab = Resources.Load("AnimalBodys/" + AnimalBodysNames[currentAnimalId], typeof(GameObject)) as GameObject;
        GameObject currentAnimal = NGUITools.AddChild(HealingScreen.gameObject, prefab);
        Transform currentAnimalTransform = currentAnimal.transform;
        _currentAnimalData = currentAnimalTransform.GetComponent<AnimalData>();
        currentAnimalTransform.localPosition = _currentAnimalData.HealingPosition;
        currentAnimalTransform.localRotation = prefab.transform.localRotation;
        _currentAnimalData.HealingPostament.SetActive(true);

        StartTakingCare();
       
        HomeScreen.gameObject.SetActive(false);
    }

    public void KillMe(GameObject me, float delay)
    {
        // Destroy(me, delay) resolves to the coroutine below, because a method declared in this
        // class wins overload resolution over UnityEngine.Object.Destroy.
        StartCoroutine(Destroy(me, delay));
    }
    IEnumerator Destroy(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        Object.Destroy(go);
    }

    /// <summary>
    /// Logs each touched unfinished tool of the active screen, and teeth tools whenever a
    /// TeethHealingProcess exists.
    /// </summary>
    void LogUnfinishedMechanics()
    {
        if (HealingScreen.gameObject.activeSelf)
        {
            for (int i = 0; i < HealingTools.Length; i++)
            {
                if (HealingTools[i] && HealingTools[i].GetComponent<BaseTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].Steps[HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[i].CurrentStep].StepName, "not_completed", AnimalNames[AnimalId]);
                }
            }
        }

        if (CaringScreen.gameObject.activeSelf)
        {
            for (int i = 0; i < CaringTools.Length; i++)
            {
                if (CaringTools[i])
                {
                    BaseTool tool = CaringTools[i].GetComponent<BaseTool>();
                    if (tool.IsTouched)
                    {
                        AppmetricaLogEvent.Log3StepsEvent("Mechanics", CaringToolsNames[tool.ToolId], "not_completed", AnimalNames[AnimalId]);
                    }
                }
            }
        }

        if (TeethHealingProcess.Instance)
        {
            TeethTool[] teethTools = TeethHealingProcess.Instance.TeethTools;
            for (int i = 0; i < teethTools.Length; i++)
            {
                if (teethTools[i] && teethTools[i].GetComponent<TeethTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", teethTools[i].name, "not_completed", AnimalNames[AnimalId]);
                }
            }
            if (TeethHealingProcess.Instance.ShinyTool)
            {
                TeethTool shinyTool = TeethHealingProcess.Instance.ShinyTool;
                if (shinyTool.GetComponent<TeethTool>().IsTouched)
                {
                    AppmetricaLogEvent.Log3StepsEvent("Mechanics", shinyTool.name, "not_completed", AnimalNames[AnimalId]);
                }
            }
        }
    }

    /// <summary>
    /// The healing screen takes precedence. When neither screen is active or the slot's tool is
    /// gone, it logs and returns "error".
    /// </summary>
    public string GetToolName(int healIndex)
    {
        if (HealingScreen.gameObject.activeSelf)
        {
            if (HealingTools[healIndex])
                return HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[healIndex].Steps[HealingData.Instance.AnimalsData[AnimalId].DetectedIlls[healIndex].CurrentStep].StepName;
        }

        if (CaringScreen.gameObject.activeSelf)
        {
            if (CaringTools[healIndex])
            {
                return CaringToolsNames[CaringTools[healIndex].GetComponent<BaseTool>().ToolId];
            }
        }
        Debug.Log("Error event log here, trace the tool");
        return "error";
    }
}
