/*
 * Sets up Firebase Remote Config at start: it turns on developer mode, registers defaults for four
 * minigame keys and starts a fetch with a 60-second cache expiry. When the fetch task ends,
 * FetchComplete logs the task state if DebugEnabled is set and then reads the last fetch status.
 * Only on success are the fetched values activated and ArtVoteManager told to reload them. Failure
 * and pending states are only logged.
 */
using Firebase.RemoteConfig;

using UnityEngine;
using System.Threading.Tasks;

using System.Collections.Generic;

public class FirebaseManager : MonoBehaviour {


    // ===============================
    // === PUBLIC DATA MEMBERS =======
    // ===============================


    public bool DebugEnabled;


    // ===============================
    // === PRIVATE DATA MEMBERS ======
    // ===============================

    private Dictionary<string, object> _defaultValues = new Dictionary<string, object>();


    // ===============================
    // === PUBLIC METHODS ============
    // ===============================


    public void Awake()
    {
       FirebaseRemoteConfig.Settings = new ConfigSettings()
        {
            IsDeveloperMode = true,
        };

        _defaultValues.Add("minigames_picture_string", "https://lh3.googleusercontent.com/VlP4h51rXXeyhG_0USuIMdyYiuSZhoYDKbDbadiGqEfCtZnuqcm7lKrZY8Am6tvCXhp8=w300");
        _defaultValues.Add("minigames_link_string", "https://play.google.com/store/apps/details?id=com.examplestudio.petclinic&hl=ru");
        _defaultValues.Add("minigames_header_string", "defaultValue");
        _defaultValues.Add("minigames_isenabled_bool", "false");
        FirebaseRemoteConfig.SetDefaults(_defaultValues);
        GetRemoteConfig();
    }

    private void GetRemoteConfig()
    {
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(System.TimeSpan.FromSeconds(60)); // cache expiration time
        // ContinueWith is given no scheduler, so FetchComplete may run on a thread other than
        // Unity's main thread.
        fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            if (DebugEnabled)
            {
                Debug.Log("Fetch canceled.");
            }
        }
        else if (fetchTask.IsFaulted)
        {
            if (DebugEnabled)
            {
                Debug.Log("Fetch encountered an error.");
            }
        }
        else if (fetchTask.IsCompleted)
        {
            if (DebugEnabled)
            {
                Debug.Log("Fetch completed successfully!");
            }
        }

        // The status is read whatever the task's outcome, because the branches above only log.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // ActivateFetched returns whether the values were applied; this log is not gated
                // by DebugEnabled.
                Debug.Log(FirebaseRemoteConfig.ActivateFetched());
                ArtVoteManager.Instance.OnRemoteConfigUpdate();
                if (DebugEnabled)
                {
                    Debug.Log("Remote data loaded and ready.");
                }
                break;
            case LastFetchStatus.Failure:
                // Failure reasons other than these two are left unlogged.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        if (DebugEnabled)
                        {
                            Debug.Log("Fetch failed for unknown reason");
                        }
                        break;
                    case FetchFailureReason.Throttled:
                        if (DebugEnabled)
                        {
                            Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
                        }
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                if (DebugEnabled)
                {
                    Debug.Log("Latest Fetch call still pending.");
                }
                break;
        }
    }
}
