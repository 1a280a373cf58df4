/*
 * Keeps a per-animal cooldown timer that survives restarts by saving each timeout and unlock time
 * in PlayerPrefs arrays indexed by animal id. Awake either seeds those arrays from the
 * inspector-set AnimalDelaysData or loads them back into it. BlockAnimal and UnlockAnimal update
 * one entry in memory and rewrite the saved unlock-time array. The blocked flag itself is never
 * saved; Awake derives it again by comparing each unlock time with the current clock.
 * GetNearestBlockedAnimal reports the shortest remaining wait and records which animal it belongs
 * to in Index.
 */
using System;
using System.Linq;
using UnityEngine;

public class AnimalTimings : MonoBehaviour
{
    public const string UNLOCK_TIME_ARRAY = "unlock_time_array";
    public const string DELAY_ARRAY = "delay_array";

    public AnimalDelays[] AnimalDelaysData;

    public int Index;

    public static AnimalTimings Instance;

    public void Awake()
    {
        Instance = this;
        
        var unlockTimes = PlayerPrefsX.GetStringArray(UNLOCK_TIME_ARRAY);
        var delays = PlayerPrefsX.GetIntArray(DELAY_ARRAY);
        // Saved data is treated as missing when the delay array is empty or either array is
        // shorter than ANIMAL_AMOUNT; the inspector values are then written out and left unchanged
        // in memory.
        if (delays.Length == 0 || unlockTimes.Length < PlayerPrefsConstants.ANIMAL_AMOUNT ||
            delays.Length < PlayerPrefsConstants.ANIMAL_AMOUNT)
        {
            var delayArray = new int[PlayerPrefsConstants.ANIMAL_AMOUNT];
            var unlockTimeArray = new string[PlayerPrefsConstants.ANIMAL_AMOUNT];

            // Slots past AnimalDelaysData.Length keep 0 and null in the saved arrays.
            for (var i = 0; i < AnimalDelaysData.Length; i++)
            {
                var delay = AnimalDelaysData[i];
                delayArray[i] = delay.TimeoutInSeconds;
                unlockTimeArray[i] = Convert.ToString(delay.UnblockTime);
            }

            PlayerPrefsX.SetIntArray(DELAY_ARRAY, delayArray);
            PlayerPrefsX.SetStringArray(UNLOCK_TIME_ARRAY, unlockTimeArray);
        }
        else
        {
            for (var i = 0; i < AnimalDelaysData.Length; i++)
            {
                var delay = AnimalDelaysData[i];
                // Only entries with a saved delay are overwritten; the rest keep their inspector
                // values.
                if (i < delays.Length)
                {
                    delay.TimeoutInSeconds = delays[i];
                    delay.UnblockTime = Convert.ToDateTime(unlockTimes[i]);
                }

                // An unlock time still in the future puts the animal back on its cooldown after a
                // restart.
                if (delay.UnblockTime.CompareTo(DateTime.Now) > 0)
                    delay.BlockedByTimer = true;
            }
        }
    }

    public int GetAnimalDelay(int animalId)
    {
        return AnimalDelaysData[animalId].TimeoutInSeconds;
    }

    public bool GetAnimalTimingState(int animalId)
    {
        return AnimalDelaysData[animalId].BlockedByTimer;
    }

    public void BlockAnimal(int animalId)
    {
        var delay = AnimalDelaysData[animalId];

        delay.BlockedByTimer = true;
        // With a 60-second timeout, the unlock time is now plus 60 seconds.
        var unblockTime = DateTime.Now + TimeSpan.FromSeconds(delay.TimeoutInSeconds);
        delay.UnblockTime = unblockTime;

        // The whole saved array is read, one slot changed and written back, so other animals'
        // times are kept.
        var unlockTimes = PlayerPrefsX.GetStringArray(UNLOCK_TIME_ARRAY);
        unlockTimes[animalId] = Convert.ToString(unblockTime);
        PlayerPrefsX.SetStringArray(UNLOCK_TIME_ARRAY, unlockTimes);
    }

    public void UnlockAnimal(int animalId)
    {
        var delay = AnimalDelaysData[animalId];

        delay.BlockedByTimer = false;
        // Setting the unlock time to now means a later Awake will not find it in the future and
        // will leave the animal unblocked.
        var unblockTime = DateTime.Now;
        delay.UnblockTime = unblockTime;

        var unlockTimes = PlayerPrefsX.GetStringArray(UNLOCK_TIME_ARRAY);
        unlockTimes[animalId] = Convert.ToString(unblockTime);
        PlayerPrefsX.SetStringArray(UNLOCK_TIME_ARRAY, unlockTimes);
    }


    /// <summary>
    /// Returns 0 when nothing is blocked; otherwise, for blocked animals due in 30 and 90 seconds
    /// it returns 30 and sets Index to the first one.
    /// </summary>
    public double GetNearestBlockedAnimal()
    {
        if (AnimalDelaysData.Count(x => x.BlockedByTimer) > 0)
        {
            // Starts above any wait, so the first blocked animal always sets Index and only a
            // strictly sooner one replaces it.
            var time = TimeSpan.MaxValue;
            for (var i = 0; i < AnimalDelaysData.Length; i++)
            {
                var delay = AnimalDelaysData[i];
                if (delay.BlockedByTimer)
                {
                    var untilUnlock = delay.UnblockTime - DateTime.Now;
                    if (untilUnlock < time)
                    {
                        time = untilUnlock;
                        Index = i;
                    }
                }
            }

            // Negative when the chosen unlock time has already passed while the flag is still set.
            return time.TotalSeconds;
        }

        return 0;
    }

    [Serializable]
    public class AnimalDelays
    {
        public string AnimalName;
        public int TimeoutInSeconds;
        public DateTime UnblockTime;
        public bool BlockedByTimer;
    }
}
