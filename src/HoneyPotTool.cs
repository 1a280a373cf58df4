/*
 * Drives the honey pot: it stays at near-zero alpha until pressed, then shows and opens the pain
 * face's mouth. Release tests a working zone against TargetTag. A hit plays sounds and stars,
 * reveals the milk tool at this tool's original position, hides the jar sprite and disables this
 * collider. A separate jar object under ToolParent is created 0.1 s after enabling and destroyed
 * when this tool is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HoneyPotTool : BaseTool {
	
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;
	public GameObject Jar;
	public GameObject JarPrefab;
	public GameObject ToolParent;
	public GameObject MilkTool;
	private Transform _milkTool;
	private RaycastHit2D _hit;
	private Vector3 _origPos;
	private Transform _toolsParent;

	protected override void Awake () {
		base.Awake ();
		Sprite.alpha = 0.01f;
		_milkTool = MilkTool.transform;
	}

	protected override void OnEnable() {
		base.OnEnable ();
		// Replaces any inspector value with the shared tool parent on each enable.
		ToolParent = ToolsPositions.Instance.ToolParent;
		if (!Jar) {
			Invoke ("SetJar", 0.1f);
		}
	}

	public void SetJar(){
		// _origPos is captured here, 0.1 s after enabling, and is the point GetBack and the milk
		// tool use.
		_origPos = transform.position;
		Jar = NGUITools.AddChild(ToolParent, JarPrefab);
		Jar.transform.localPosition = mTrans.localPosition;
	}
	public Vector3 GetOrigPos(){
		return _origPos;
	}

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);
		Sprite.alpha = 1.0f;

		if (!isPressed) {
			
			OnDragDropRelease(gameObject);
			return;
		}

		PainFacesController.Instance.OpenMouth (true);

		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

		OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject go) {
		base.OnDragDropRelease (gameObject);

		PainFacesController.Instance.OpenMouth (false);

		Sprite.alpha = 0.01f;
		RaycastHit2D hit;
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit)) {

			_hit = hit;
			SoundManager.Instance.PlaySound("healing_honey_granted", true);
			SoundManager.Instance.PlaySound("healing_sirop&honey_consume", false);
			GameObject stars = NGUITools.AddChild(_hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
			StartCoroutine (DestroyStars (stars));

			_milkTool.SetParent(ToolParent.transform, false);
			_milkTool.position = _origPos;
			// Refreshes the milk tool's spawn point after placing it.
			_milkTool.GetComponent<BaseTool>().SetSpawnPos();
			MilkTool.SetActive(true);
			Jar.GetComponent<UISprite>().enabled = false;
			GetComponent<UnityEngine.BoxCollider2D>().enabled = false;
			
		}
		LeanTween.cancel(gameObject);
		// The return to _origPos runs 0.2 s later whether or not the zone was hit.
		Invoke ("GetBack", 0.2f);
	}

	public void GetBack() {
		transform.position = _origPos;
	}

	protected void OnDeactivate() {
		// Destroys the tool 0.3 s after deactivation; OnDisable then removes the jar.
		Invoke ("HideTool", 0.3f);
	}

	private void HideTool(){
		Destroy (gameObject);
	}

	private IEnumerator DestroyStars (GameObject stars) {
		yield return new WaitForSeconds (HealingProcess.Instance.StarsAnimTime);
		Destroy (stars);
	}

	protected override void OnDisable() {
		base.OnDisable ();
		Destroy (Jar);
	}
}
