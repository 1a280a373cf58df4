/*
 * Runs a minigame in which coloured bacteria drift around and merge when two of the same type
 * touch. Start spawns three of each of the five prefabs in Bacteries at random positions and keeps
 * them all in _bacteries, the list every count here relies on. BacteriaScript removes itself from
 * that list and calls SpawnBigBact on a same-type hit; the merged bacterium explodes once few of
 * its type remain. When every type is down to one, CheckFinish heals the wound set through
 * SetHealWound and destroys this controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class BacteriaController : MonoBehaviour
{

	public static BacteriaController Instance;
	public List<BacteriaScript> _bacteries = new List<BacteriaScript>();
	public GameObject BigBacteriaPrefab;
	public GameObject[] Bacteries;
	public int MaxAmount;
	public GameObject Parent;
	public GameObject Explosion;
	private bool _spawnBlocker;
	private BacteriaScript.BacteriaType _spawnBlockerType;
	private int _healIndex;
	private Transform _healTr;
	private bool _finished;
	
	// Use this for initialization
	public void Start () {
		// Set first, because every BacteriaScript reaches the controller through this static.
		Instance = this;
		for (int i = 0; i < 5; i++)
		{
			for (int j=0; j < 3; j++)
			{
				var go = NGUITools.AddChild(this.Parent, this.Bacteries[i]);
				go.transform.localPosition = new Vector2(UnityEngine.Random.Range(-450f, 450f), UnityEngine.Random.Range(-450f, 450f));
				this._bacteries.Add(go.GetComponent<BacteriaScript>());
			}
			
		}
	}

	public void SpawnBigBact(string spriteName, Vector3 position, BacteriaScript.BacteriaType type, string smallSpriteName)
	{
		CheckFinish();
		// Both bacteria of a colliding pair report the hit, so a second call of the same type
		// inside the 0.01 s blocker window is dropped and only one merged bacterium appears.
		if (_spawnBlocker && this._spawnBlockerType == type)
			return;

		_spawnBlocker = true;
		_spawnBlockerType = type;
		Invoke("ReleaseBlocker", 0.01f);

		var go = NGUITools.AddChild(this.Parent, this.BigBacteriaPrefab);
		var rb = go.GetComponent<Rigidbody2D>();
		var col = go.GetComponent<BoxCollider2D>();
		var bacteria = go.GetComponent<BacteriaScript>();
		var sprite = go.GetComponent<UISprite>();
		// The collider stays off until BacteriaScript.Awake turns it on a second later, so the new
		// bacterium can't merge again at once.
		col.enabled = false;

		go.transform.localPosition = position;
		// Aims it at the parent's centre: from (300, -120) the direction is (-50, 20).
		bacteria.SetDirection((Vector3.zero-go.transform.localPosition)/6);
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		bacteria.Type = type;
		bacteria.BigSpriteName = spriteName;
		
		rb.mass += 5f;
		this._bacteries.Add(bacteria);

		go.transform.localScale = new Vector2(0.7f, 0.7f);

		// The count includes the bacterium just added; at two or fewer of its type it is shown
		// full size and explodes instead of staying.
		if (this._bacteries.Count(x => x.Type == type) <= 2)
		{
			go.transform.localScale = new Vector2(1, 1);
			StartCoroutine(BacteriaExplosion(position, smallSpriteName, go));
		}
	}

	private IEnumerator BacteriaExplosion(Vector3 position, string spriteName, GameObject bigBact)
	{
		yield return new WaitForSeconds(0.5f);
		Destroy(bigBact);

		// Removed from the list before the explosion so the CheckFinish run after it counts this
		// type as cleared.
		RemoveBactFromList(bigBact.GetComponent<BacteriaScript>());
		var explosion = NGUITools.AddChild(this.Parent, this.Explosion);
		explosion.transform.localPosition = position;
		explosion.GetComponent<BacteriaExplosionScript>().SetSprites(spriteName);

		yield return new WaitForSeconds(0.5f);
		Destroy(explosion);

		CheckFinish();
	}

	private void ReleaseBlocker()
	{
		_spawnBlocker = false;
	}

	public void SetHealWound(int healWoundIndex, Transform tr)
	{
		this._healIndex = healWoundIndex;
		this._healTr = tr;
	}

	/// <summary>
	/// A type counts as cleared with one or no bacteria left, and all five must be cleared;
	/// _finished makes the healing run only once.
	/// </summary>
	private void CheckFinish()
	{
		if (this._finished)
			return;

		var clearedTypes = 0;
		for (var i = 0; i < 5; i++)
		{
			// The type is read from the prefab, not from a live instance.
			var type = Bacteries[i].GetComponent<BacteriaScript>().Type;
			var left = this._bacteries.Count(x => x.Type == type);
			if (left <= 1)
				clearedTypes++;
		}

		if (clearedTypes == 5)
		{
			_finished = true;
			
			HealingProcess.Instance.HealWound(this._healIndex, this._healTr);
			Destroy(this.gameObject);
			// Started on HealingProcess because this object's own coroutines stop once it is
			// destroyed.
			HealingProcess.Instance.StartCoroutine(Unload());
		}
	}

	IEnumerator Unload()
	{
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
	}
	
	public void RemoveBactFromList(BacteriaScript bact)
	{
		this._bacteries.Remove(bact);
	}
}
