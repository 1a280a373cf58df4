/*
 * Detects the first launch: Awake sets IsAppFirstRun when the FirstRun PlayerPrefs key is missing
 * or 0, then stores 1 so later launches skip it.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{

    public const string FIRST_RUN = "FirstRun";
    public bool IsAppFirstRun;
    public static GameData Instance;

    public void Awake()
    {
        Instance = this;
        int firstRun = PlayerPrefs.GetInt(FIRST_RUN, 0);
        if (firstRun == 0)
        {
            firstRun = 1;
            PlayerPrefs.SetInt(FIRST_RUN, firstRun);
            IsAppFirstRun = true;
        }

    }
    
}
