/*
 * Plays the sound with key Id through SoundManager every time the component is enabled.
 */
using UnityEngine;

public class OnEnableSound : MonoBehaviour
{
    public string Id;
    
	public void OnEnable()
	{
	    SoundManager.Instance.PlaySound(Id);
	}
}
