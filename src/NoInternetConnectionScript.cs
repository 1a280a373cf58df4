/*
 * Destroys the whole GameObject holding this component when its close handler is called.
 */
using UnityEngine;

public class NoInternetConnectionScript : MonoBehaviour 
{
	public void OnCloseButtonClick()
	{
		Destroy(gameObject);
    }
}
