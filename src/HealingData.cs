/*
 * Keeps each animal's list of ills and saves it in PlayerPrefs under three keys suffixed with the
 * animal index: indexes into IllData, each ill's current step, and the animal's overall step. It
 * also keeps a per-animal count of ill sets already created. The first three sets come from
 * PredefinedData, and later sets are four random distinct ills. Awake loads the counts and then
 * rebuilds every animal's list by cloning IllData entries, generating and saving a new set first
 * for any animal with no saved data. CheckCompletedIlls removes finished ills, moves the animal's
 * step forward and saves all animals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HealingData : MonoBehaviour
{
    public const string ILLS_INDEX = "ills_index";
    public const string CURRENT_STEPS = "current_steps";
    public const string ANIMAL_STEP = "animal_step";

    public Ill[] IllData;
    public AnimalsHealingData[] AnimalsData;
    public CSVParser PredefinedData;
    private int[] _eachAnimalNumberOfHealing;

    public static HealingData Instance;

    public void Awake()
    {
        Instance = this;
        // Runs once on an install that had run before the flag existed, wiping the saved healing
        // state; the flag, set on the first run too, stops it from running again.
        if (!GameData.Instance.IsAppFirstRun &&
            PlayerPrefs.GetInt(PlayerPrefsConstants.HEALINGDATA_CLEARFLAG, 0) == 0)
        {
            for (var i = 0; i < AnimalsData.Length; i++)
            {
                PlayerPrefs.DeleteKey(ILLS_INDEX + i);
                PlayerPrefs.DeleteKey(CURRENT_STEPS + i);
                PlayerPrefs.DeleteKey(ANIMAL_STEP + i);
            }
        }

        // The flag is set on every run, so the wipe above can happen at most once.
        PlayerPrefs.SetInt(PlayerPrefsConstants.HEALINGDATA_CLEARFLAG, 1);

        // Fill value for counts with no saved entry: 0 on a first run starts an animal on the
        // predefined sets, and 3 sends CreateAnimalData straight to random sets.
        var defaultStep = (GameData.Instance.IsAppFirstRun) ? 0 : 3;

        if (PlayerPrefs.HasKey(PlayerPrefsConstants.ANIMAL_ILL_STEP))
        {
            var steps = PlayerPrefsX.GetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP);
            // A saved array of the wrong length is resized to ANIMAL_AMOUNT, keeping existing
            // counts with any new slots at 0.
            if (steps.Length != PlayerPrefsConstants.ANIMAL_AMOUNT)
            {
                _eachAnimalNumberOfHealing = new int[PlayerPrefsConstants.ANIMAL_AMOUNT];
                for (var i = 0; i < steps.Length; i++)
                    _eachAnimalNumberOfHealing[i] = steps[i];
                PlayerPrefsX.SetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP, _eachAnimalNumberOfHealing);
            }
        }

        _eachAnimalNumberOfHealing =
            PlayerPrefsX.GetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP, defaultStep,
                PlayerPrefsConstants.ANIMAL_AMOUNT);
        GetCurrentHealingData();
    }

    private void GetCurrentHealingData()
    {
        // Animals with no saved ills get a new set that is saved and then cleared, so both paths
        // below rebuild the list in the same way; without the Clear the generated ills would be
        // added twice.
        for (var k = 0; k < AnimalsData.Length; k++)
        {
            if (!PlayerPrefs.HasKey(ILLS_INDEX + k))
            {
                CreateAnimalData(k);

                var tempIndexArray = new int[AnimalsData[k].DetectedIlls.Count];
                var tempStepsArray = new int[AnimalsData[k].DetectedIlls.Count];

                for (var j = 0; j < AnimalsData[k].DetectedIlls.Count; j++)
                {
                    var ill = AnimalsData[k].DetectedIlls[j];
                    tempIndexArray[j] = FindIllIndexByName(ill);
                    tempStepsArray[j] = ill.CurrentStep;
                }

                PlayerPrefsX.SetIntArray(ILLS_INDEX + k, tempIndexArray);
                PlayerPrefsX.SetIntArray(CURRENT_STEPS + k, tempStepsArray);
                PlayerPrefs.SetInt(ANIMAL_STEP + k, 0);
                AnimalsData[k].DetectedIlls.Clear();
            }

            var tempIllIndexes = PlayerPrefsX.GetIntArray(ILLS_INDEX + k);
            var tempCurrentSteps = PlayerPrefsX.GetIntArray(CURRENT_STEPS + k);

            for (var j = 0; j < tempIllIndexes.Length; j++)
            {
                // Each clone gives the animal its own CurrentStep, but it shares the Steps array
                // with the IllData entry.
                AnimalsData[k].DetectedIlls.Add(IllData[tempIllIndexes[j]].Clone() as Ill);
                AnimalsData[k].DetectedIlls[j].CurrentStep = tempCurrentSteps[j];
            }

            AnimalsData[k].CurrentAnimalStep =
                PlayerPrefs.GetInt(ANIMAL_STEP + k);

            // An animal with no ills left always goes back to step 0.
            if (AnimalsData[k].CurrentAnimalStep > 0 && AnimalsData[k].DetectedIlls.Count == 0)
                AnimalsData[k].CurrentAnimalStep = 0;
        }
    }

    /// <summary>
    /// Matches by name and returns the first match, or -1 when no IllData entry has that name.
    /// </summary>
    private int FindIllIndexByName(Ill ill)
    {
        for (var i = 0; i < IllData.Length; i++)
        {
            if (ill.Name == IllData[i].Name)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Generates a new set when the list is empty; GetAnimalIlls returns the list as it stands.
    /// </summary>
    public List<Ill> GetCurrentAnimalIlls(int animalId)
    {
        if (AnimalsData[animalId].DetectedIlls.Count == 0)
            CreateAnimalData(animalId);
        return AnimalsData[animalId].DetectedIlls;
    }

    public List<Ill> GetAnimalIlls(int animalId)
    {
        return AnimalsData[animalId].DetectedIlls;
    }

    private void CreateAnimalData(int animalId)
    {
        // A count of 0 takes predefined step 0 for that animal, and a count of 3 or more draws
        // random ills; the count is then increased and saved.
        var illIndexes = (_eachAnimalNumberOfHealing[animalId] >= 3) ? GenerateDiffNumbers() :
            PredefinedData.GetData()[animalId].Steps[_eachAnimalNumberOfHealing[animalId]].ills;

        for (var i = 0; i < illIndexes.Length; i++)
        {
            AnimalsData[animalId].DetectedIlls.Add(IllData[illIndexes[i]].Clone() as Ill);
        }

        AnimalsData[animalId].CurrentAnimalStep = 0;

        _eachAnimalNumberOfHealing[animalId]++;

        PlayerPrefsX.SetIntArray(PlayerPrefsConstants.ANIMAL_ILL_STEP, _eachAnimalNumberOfHealing);
        IllIconsContoller.Instance.SetSpritesArray(animalId);
    }

    private int[] GenerateDiffNumbers()
    {
        var diffNumbers = new int[4];

        for (var i = 0; i < 4; i++)
        {
            // Range with int bounds excludes 15, so indexes fall between 0 and 14.
            var randIllIndex = UnityEngine.Random.Range(0, 15);
            // Only the i slots already filled are searched, so the zeros the array starts with do
            // not block index 0.
            if (Array.IndexOf(diffNumbers, randIllIndex, 0, i) >= 0)
                while (Array.IndexOf(diffNumbers, randIllIndex, 0, i) >= 0)
                    randIllIndex = UnityEngine.Random.Range(0, 15);
            diffNumbers[i] = randIllIndex;
        }

        return diffNumbers;
    }

    /// <summary>
    /// An ill is finished when its CurrentStep equals its number of steps; finished ills are
    /// gathered first because the list cannot be changed while it is being enumerated.
    /// </summary>
    public void CheckCompletedIlls()
    {
        var removeList = new System.Collections.Generic.List<Ill>();

        foreach (var ill in AnimalsData[HealingProcess.Instance.AnimalId].DetectedIlls)
            if (ill.CurrentStep == ill.Steps.Length)
                removeList.Add(ill);

        foreach (var ill in removeList)
            AnimalsData[HealingProcess.Instance.AnimalId].DetectedIlls.Remove(ill);

        var ills = AnimalsData[HealingProcess.Instance.AnimalId].DetectedIlls;
        // If no remaining ill is at the animal's current step, the step goes up once; at step 1
        // with ills at steps 2 and 3 it becomes 2.
        if (ills.Count(ill => ill.CurrentStep == AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep) ==
            0 && ills.Count > 0)
            AnimalsData[HealingProcess.Instance.AnimalId].CurrentAnimalStep++;

        SaveAnimalsData();
    }

    /// <summary>
    /// Rewrites the saved ill indexes, ill steps and animal step for every animal, not only the
    /// current one.
    /// </summary>
    public void SaveAnimalsData()
    {
        for (var k = 0; k < AnimalsData.Length; k++)
        {
            var tempIndexArray = new int[AnimalsData[k].DetectedIlls.Count];
            var tempStepsArray = new int[AnimalsData[k].DetectedIlls.Count];

            for (var j = 0; j < AnimalsData[k].DetectedIlls.Count; j++)
            {
                var ill = AnimalsData[k].DetectedIlls[j];
                tempIndexArray[j] = FindIllIndexByName(ill);
                tempStepsArray[j] = ill.CurrentStep;
            }

            PlayerPrefsX.SetIntArray(ILLS_INDEX + k, tempIndexArray);
            PlayerPrefsX.SetIntArray(CURRENT_STEPS + k, tempStepsArray);
            PlayerPrefs.SetInt(ANIMAL_STEP + k, AnimalsData[k].CurrentAnimalStep);
        }
    }

    [Serializable]
    public class Ill : ICloneable
    {
        public string Name;
        public IllStep[] Steps;
        public int CurrentStep;
        public bool HasDiagnostic;
        public string IllSprite;

        public Ill(string name, IllStep[] steps, int currentStep, bool hasDiagnostic, string illSprite)
        {
            Name = name;
            Steps = steps;
            CurrentStep = currentStep;
            HasDiagnostic = hasDiagnostic;
            IllSprite = illSprite;
        }

        public object Clone()
        {
            return new Ill(Name, Steps, CurrentStep, HasDiagnostic, IllSprite);
        }

        [Serializable]
        public class IllStep
        {
            public string StepName;
            public int WoundAndToolIndex;
        }
    }

    [Serializable]
    public class AnimalsHealingData
    {
        public string AnimalName;
        public List<Ill> DetectedIlls;
        public bool IsHealed;
        public int CurrentAnimalStep;
    }
}
