/*
 * Starts a Flurry analytics session with full logging, passing both platform keys.
 */
using UnityEngine;
using Analytics;

public class FlurryInit : MonoBehaviour
{

    public string FlurryAndroidId;
    public string FlurryIosId;


    // Use this for initialization
	public void Start ()
	{
		 Flurry.Instance.SetLogLevel (LogLevel.All);
		 
		 Flurry.Instance.StartSession (FlurryIosId, FlurryAndroidId);
	}
}
