using UnityEngine;

/// <summary>
/// Empty behaviour: Start does nothing, so attaching it adds no logic.
/// </summary>
public class BacteriaBgScript : MonoBehaviour
{

	// Use this for initialization
	public void Start () {
	
	}
	
}
