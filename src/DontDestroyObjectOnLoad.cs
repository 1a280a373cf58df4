/*
 * Keeps the GameObject holding this component alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestroyObjectOnLoad : MonoBehaviour 
{
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);	
	}
}
