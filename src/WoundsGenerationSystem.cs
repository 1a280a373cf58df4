/*
 * Spawns tools and wound sprites for a healing visit. Each ill being treated gets the tool of its
 * current step's Problem from WoundsList, in a slot matching its position in the ill list. It also
 * gets one wound per spot of that problem's spot set, registered in HealingProcess.Wounds under
 * the same index. Ills awaiting a diagnosis take precedence. Care visits draw up to four distinct
 * IssuesList entries instead. Spawned tools and problem indices stay held until ResetToolData or
 * ResetIndexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WoundsGenerationSystem : MonoBehaviour {
    /// <summary>
    /// A wound or care issue: the prefab placed on the animal and the tool prefab that treats it.
    /// Its position in its list also picks the animal's spot set.
    /// </summary>
    [Serializable]
    public class Problem {
        public string WoundName;
        public GameObject Prefab;
        public GameObject Tool;
        public bool IsInAidBag;
        public UIAtlas Atlas;
        public string[] ToolSprites;
        public string[] AnalyticSpriteNames;
    }

    public Problem[] WoundsList;
    public Problem[] IssuesList;
    public static WoundsGenerationSystem Instance;
    
    /// <summary>
    /// Four slots, indexed by ill position or care slot, so more than four ills would run past it.
    /// </summary>
    private GameObject[] _currentTools = new GameObject[4];
    /// <summary>
    /// Problem indices in spawn order; care tools add none.
    /// </summary>
    private List<int> _currentToolsIndexes = new List<int>();

    public void Awake() {
        Instance = this;
    }

    public void ResetToolData() {
        for (var index = 0; index < _currentTools.Length; index++) {
            if (_currentTools[index]) {
                _currentTools[index].SetActive(false);
                _currentTools[index] = null;
            }
        }
        _currentToolsIndexes.Clear();
    }

    public void GenerateProblemsForIlls(List<HealingData.Ill> ills, GameObject problemParent, AnimalData.NewSpots[] animalSpots)
    {
        var diagnosticCount = ills.Count(ill => ill.HasDiagnostic && ill.CurrentStep == 0);
        var needDiagnostic = diagnosticCount != 0;
        
        var diagnosticIndexes = new int[diagnosticCount];
        // Example: ills A (diagnostic, step 0), B (no diagnostic, step 1) and C (diagnostic, step
        // 0) give indexes [0, 2], so only A and C get tools, in slots 0 and 2.
        if (needDiagnostic) {
            diagnosticIndexes = GetDiagnosticIndexes(ills);
        }
        
        // With nothing awaiting diagnosis, an animal still at step 0 moves to step 1, so treatment
        // starts.
        if (!needDiagnostic && HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep == 0) 
        {
            HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep++;
        }
        
        var undiagnosedAmount = ills.Count(ill => ill.CurrentStep == HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep);

        var illsToSpawn = needDiagnostic ? diagnosticCount : undiagnosedAmount;
        for (var i = 0; i < illsToSpawn; i++)
        {
            // Without a diagnosis, the i-th ill at the animal's step: after a visit left half done, an
            // ill earlier in the list may already be a step ahead.
            var index = needDiagnostic ? i : ills.IndexOf(ills.Where(ill => ill.CurrentStep == HealingData.Instance.AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep).ElementAt(i));
            if (needDiagnostic)
            {
                index = diagnosticIndexes[i];
            }

            var issuesArray = WoundsList;
            // The index found back in WoundsList picks the spot set and is what
            // _currentToolsIndexes records.
            var problem = issuesArray[ills[index].Steps[ills[index].CurrentStep].WoundAndToolIndex];
            var indexInProblemList = Array.IndexOf(issuesArray, problem);
            
            var tool = NGUITools.AddChild(ToolsPositions.Instance.ToolParent, problem.Tool);
            // ToolPosition needs an entry per ill position, and WoundHealIndex points the tool at
            // the HealingProcess.Wounds entry filled below.
            _currentTools[index] = tool;
            _currentToolsIndexes.Add(indexInProblemList);
            var baseTool = _currentTools[index].GetComponent<BaseTool>();
            baseTool.WoundHealIndex = index;
            tool.transform.localPosition = ToolsPositions.Instance.ToolPosition[index];
            tool.transform.localRotation = problem.Tool.transform.localRotation;
            baseTool.SetSpawnPos();
            
            for(var j = 0; j < animalSpots[indexInProblemList].SpotsArray.Length; j++) {
                var wound =  NGUITools.AddChild(problemParent, problem.Prefab);
                var woundTransform = wound.transform;
                woundTransform.localPosition = animalSpots[indexInProblemList].SpotsArray[j].localPosition;
                // That entry must already hold as many slots as the spot set has spots.
                HealingProcess.Instance.Wounds[index].Wounds[j] = woundTransform;
            }
        }
    }

    private int[] GetDiagnosticIndexes(List<HealingData.Ill> ills) {
        // Same filter as the caller's count, so the array is filled exactly, in list order.
        var indexes = new  int[ills.Count(ill => ill.CurrentStep == 0 && ill.HasDiagnostic)];
        var index = 0;
        foreach (var ill in ills)
        {
            if (ill.HasDiagnostic && ill.CurrentStep == 0)
            {
                indexes[index] = ills.IndexOf(ill);
                index++;
            }
        }

        return indexes;
    }

    
    public void GenerateProblemsForNonDiagnosticIlls(List<HealingData.Ill> ills, GameObject problemParent, AnimalData.NewSpots[] animalSpots)
    {
        // These ills get wounds only: no tool and nothing in HealingProcess.Wounds, though their
        // problem indices replace the contents of _currentToolsIndexes.
        var nonDiagnosticIndexes = new int[ills.Count(ill => !ill.HasDiagnostic && ill.CurrentStep == 1)];

        var index = 0;
        foreach (var ill in ills.Where(ill => !ill.HasDiagnostic && ill.CurrentStep == 1))
        {
            nonDiagnosticIndexes[index] = ills.IndexOf(ill);
            index++;
        }

        _currentToolsIndexes.Clear();
        for (var i = 0; i < nonDiagnosticIndexes.Length; i++)
        {
            var illIndex = nonDiagnosticIndexes[i];
            var issuesArray = WoundsList;
            var problem = issuesArray[ills[illIndex].Steps[ills[illIndex].CurrentStep].WoundAndToolIndex];
            var indexInProblemList = Array.IndexOf(issuesArray, problem);
            _currentToolsIndexes.Add(indexInProblemList);
           
            for(var j = 0; j < animalSpots[indexInProblemList].SpotsArray.Length; j++) {
                var wound =  NGUITools.AddChild(problemParent, problem.Prefab);
                var woundTransform = wound.transform;
                woundTransform.localPosition = animalSpots[indexInProblemList].SpotsArray[j].localPosition;
            }
        }
    }

    /// <summary>
    /// Returns the live array, as GetCurrentIndexes returns the live list, so callers see later
    /// resets.
    /// </summary>
    public GameObject[] GetCurrentTools() {
        return _currentTools;
    }

    public List<int> GetCurrentIndexes() {
        return _currentToolsIndexes;
    }

    public void GenerateRandomCareIssues(GameObject problemParent, AnimalData.NewSpots[] animalSpots)
    {
        var animalData = HealingProcess.Instance.GetCurrentAnimalData();
        var numbers = GenerateRndNumbers();
        // A banned draw skips slot i without redrawing, so fewer than four care tools can appear.
        for (var i = 0; i < 4; i++)
        {
            var randomIndex = numbers[i];
            if (Array.IndexOf(animalData.BannedCareTools, randomIndex) >= 0)
            {
                continue;
            }

            var issuesArray = IssuesList;
            var problem = IssuesList[randomIndex];
            // The spot set is taken by IssuesList position, so care spot sets follow IssuesList's
            // order.
            var indexInProblemList = Array.IndexOf(issuesArray, problem);

            var tool = NGUITools.AddChild(ToolsPositions.Instance.CareToolParent, problem.Tool);
            _currentTools[i] = tool;
            var baseTool = _currentTools[i].GetComponent<BaseTool>();
            baseTool.WoundHealIndex = i;
            tool.transform.localPosition = ToolsPositions.Instance.ToolPosition[i];
            tool.transform.localRotation = problem.Tool.transform.localRotation;
            baseTool.SetSpawnPos();

            for (var j = 0; j < animalSpots[indexInProblemList].SpotsArray.Length; j++)
            {
                var wound = NGUITools.AddChild(problemParent, problem.Prefab);
                var woundTransform = wound.transform;
                woundTransform.localPosition = animalSpots[indexInProblemList].SpotsArray[j].localPosition;
                HealingProcess.Instance.Wounds[i].Wounds[j] = woundTransform;
            }
        }
    }

    private int[] GenerateRndNumbers()
    {
        // IssuesList needs at least four entries, since drawing repeats until an unused value
        // comes up.
        var numbers = new int[4];
        for (int i = 0; i < 4; i++)
        {
            var rndInt = UnityEngine.Random.Range(0, IssuesList.Length);
            // Only the first i entries are searched, since the unfilled zeros would make 0 look
            // taken. Draws 2, 2, 0 give [2, 0, …] after one redraw.
            if (Array.IndexOf(numbers, rndInt, 0, i) >= 0)
            {
                while (Array.IndexOf(numbers, rndInt, 0, i) >= 0)
                {
                    rndInt = UnityEngine.Random.Range(0, IssuesList.Length);
                }
            }

            numbers[i] = rndInt;
        }

        return numbers;
    }

    public void ResetIndexes()
    {
        _currentToolsIndexes.Clear();
    }
}
