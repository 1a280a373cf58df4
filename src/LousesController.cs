/*
 * Runs a tap-to-kill minigame. On enable it loads a background texture chosen by the current
 * animal id, plus a loupe texture, then spawns three or four louse prefabs on distinct spawn spots
 * and starts a looping sound. Each tap goes to Kill, which removes one life; a louse at zero lives
 * plays its death effects and lowers the shared remaining count. When that count reaches zero, the
 * textures are dropped, the loop sound stops, and a frame later the panel is hidden, the wound
 * healed and unused assets unloaded. Restart frees every spawn spot again for the next round.
 */
#region

using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

#endregion

public class LousesController : MonoBehaviour {
	public static int MaxLevel;
	public float[] SpeedMultipliers;
	public Transform Center;

	public float Range;

	public float ReturnMultiplier;
	public Transform LouseSpot;
	public string[] BackgroundNames;
	public string DeathMosquitoSprite;
	public GameObject[] LousePrefabs;
	public UITexture Loupe;
	public string[] BigLoupesNames;
	public string LoupeEdgeTag;
	public GameObject SpawnParent;
	[SerializeField]
	GameObject mPanel;

	private int _lousesLeft;

	private Transform[] _louses;
	private Transform _transform;
	private IEnumerator _sound;

	[Serializable]
	public class Spots	{
		public Vector3 Spot;
		public bool IsAvailable;
	}
	public Spots[] SpawnSpots;
	
	public void Awake()	{
		_transform = transform;
	}

	public void OnEnable(){
		_transform.position = Vector3.zero;

		var background = Resources.Load("Wool/"+BackgroundNames[HealingProcess.Instance.AnimalId], typeof(Texture)) as Texture;
		var loupeTexture = Resources.Load("BigLoupes/"+BigLoupesNames[0], typeof(Texture)) as Texture;
		GetComponent<UITexture>().mainTexture = background;
		Loupe.mainTexture = loupeTexture;

		// The integer overload excludes its upper bound, so this yields 3 or 4.
		_lousesLeft = UnityEngine.Random.Range (3, 5);
		_louses = new Transform[_lousesLeft];

		MaxLevel = PlayerPrefs.GetInt (PlayerPrefsConstants.OVERALL_LOUSES_PLAYED, 0);
		// When the stored play count equals the prefab count, it is pulled back to the last valid
		// prefab index.
		if (MaxLevel == LousePrefabs.Length)
			MaxLevel = LousePrefabs.Length - 1;

		for(int i = 0; i < _lousesLeft; i++){
			// Louse i uses prefab i until MaxLevel is reached; for example, MaxLevel 1 with four
			// louses gives prefabs 0, 1, 1, 1.
			int index = i <= MaxLevel ? i : MaxLevel;
			var louse = NGUITools.AddChild (SpawnParent, LousePrefabs[index]);
			var trans = louse.transform;

			trans.localPosition = GetRandomSpawnPos();
			// The louse variable is declared inside the loop, so each listener captures its own
			// object.
			louse.GetComponent<UITap> ().KekEvent.AddListener(delegate {Kill(louse); });
			_louses[i] = trans;
		}

		StartCoroutine(SoundManager.Instance.PlayLoop("healing_bee_flying"));
	}

	/// <summary>
	/// Takes a random spot, or if it is taken scans forward, wrapping to index 0, to the next free
	/// one. At least one spot must be available, or the scan never ends.
	/// </summary>
	private Vector3 GetRandomSpawnPos()	{
		int spot = UnityEngine.Random.Range(0, SpawnSpots.Length);

		if (SpawnSpots [spot].IsAvailable) {
			SpawnSpots [spot].IsAvailable = false;
			return SpawnSpots [spot].Spot;
		} 
		else {
			while (!SpawnSpots [spot].IsAvailable) {
				spot++;

				if (spot == SpawnSpots.Length)
					spot = 0;
			}
			SpawnSpots [spot].IsAvailable = false;
			return SpawnSpots [spot].Spot;
		}
	}

	public void Kill(GameObject louseObject) {		
		louseObject.GetComponent<LouseScript>().Lifes--;
		
		var louse = louseObject.GetComponent<LouseScript>();
		louse.BarrelRoll.Play ();

		// A louse with lives left only plays the tap sound and stays active.
		if(louseObject.GetComponent<LouseScript>().Lifes > 0) {
			SoundManager.Instance.PlaySound ("healing_beetap");
			return;
		}

		SoundManager.Instance.PlaySound ("healing_beeexplosion");		
		LeanTween.cancel(louseObject);
		var stars = NGUITools.AddChild(louseObject, HealingProcess.Instance.StarsAnimation);
		StartCoroutine(DestroyStars(stars));
		louse.Interactable = false;
		louse.Collider.enabled = false;
		louse.Explosion.SetActive(true);
		louse.LouseSpriteTransform.gameObject.SetActive(false);
		louseObject.transform.GetChild(0).gameObject.SetActive(false);

		_lousesLeft -= 1;
		if(_lousesLeft == 0) {
			EndLouseMinigame();
		}		
	}

	private void EndLouseMinigame()	{
		GetComponent<UITexture>().mainTexture = null;
		Loupe.mainTexture = null;
		Destroy(GetComponent<UITexture>());
		Destroy(Loupe);
		StartCoroutine(UnloadAssets());				
		SoundManager.Instance.StopLoop ();
	}

	private IEnumerator UnloadAssets() {
		// The wait delays hiding the panel and healing until the end of the current frame.
		yield return new WaitForEndOfFrame ();

		NGUITools.SetActive (mPanel, false);
		
		HealingProcess.Instance.HealWound(MagnifierTool.Instance.WoundHealIndex, LouseSpot.transform);		
		Destroy(LouseSpot.gameObject);
		
		Resources.UnloadUnusedAssets ();
	}

	IEnumerator DestroyStars (GameObject stars) {
		yield return new WaitForSeconds (HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
	}

	public void Restart() {
		// The loop stops at index 1, so the first child is kept.
		for (int i = _transform.childCount - 1; i > 0; i--) {
			Destroy(_transform.GetChild (i).gameObject);
		}
		mPanel.SetActive(false);

		foreach (var spot in SpawnSpots)
		{
			spot.IsAvailable = true;
		}
	}
}
