/*
 * Spawns a bubble every SpawnInterval seconds while enabled, starting at once, at a random
 * position with x in -800..800 and y in 0..-800, then parents it to SpawnParent. Disabling stops
 * spawning and destroys every child of SpawnParent.
 */
using UnityEngine;

public class BubleController : MonoBehaviour {

    public Transform SpawnParent;
    public GameObject Buble;
    public float SpawnInterval;

	public void OnEnable () {
        InvokeRepeating("StartBubles", 0, SpawnInterval);
	}
	
    public void StartBubles() {
        Vector3 position = new Vector3(Random.Range(-800f, 800f), Random.Range(0f, -800f));

        GameObject bubble = Instantiate(Buble, position, Quaternion.identity);
        Transform trans = bubble.transform;
        trans.parent = SpawnParent;
        // Lets the NGUI sprite pick up the panel of its new parent after reparenting.
        trans.GetComponent<UISprite>().ParentHasChanged();
        trans.localScale = Vector3.one;
    }

    public void OnDisable() {
        CancelInvoke("StartBubles");
        for (int i = SpawnParent.childCount - 1; i >= 0; i-- )
        {
           Destroy(SpawnParent.GetChild(i).gameObject); 
        }
    }
}
