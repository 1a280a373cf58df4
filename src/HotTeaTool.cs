/*
 * Drives the tea cup: pressing lifts it and opens the mouth, and while dragged a probe collider
 * tests TargetTag objects. Entering contact tilts the cup sprite to SpillRotation and starts a
 * timed fill; leaving tilts it back and clears the fill. A full fill heals the wound, disables its
 * collider and shows stars. Releasing resets tilt and indicator, hides the cup and restores it 0.1
 * s later. OnDeactivate hides the cup if it is already at spawn, or tweens it home and destroys
 * it.
 */
using UnityEngine;
using System.Collections;

public class HotTeaTool : BaseTool {

	public GameObject SpriteGameObject;
	public Transform MyTransform;
	public UIDragDropItem Tool;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public BoxCollider2D Collider;
	public UISprite Indicator;
	public float HoldTime;
	public int WoundIndex;
	public float SpillRotation;
	public float RotationTime;
	public float TreshholdRange;
	private bool _onTarget;
	private float _hitTime;
	private Transform _woundTransform;
	public float Uprise;

	private bool _firstTime = true;

	protected override void Awake() {
		base.Awake ();
		// SpawnPosition is taken here and again on the first press, so the later value wins.
		SpawnPosition = MyTransform.position;
	}

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);

		// Runs on every OnPress call, press and release alike, so for id 1 the sign flips each
		// time.
		if (HealingProcess.Instance.AnimalId == 1) {
			SpillRotation = -SpillRotation;
		}
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);
			return;
		}

		if (_firstTime) {
			_firstTime = false;
			SpawnPosition = MyTransform.position;
			// For these ids the spill direction is flipped once, on the first press.
			switch (HealingProcess.Instance.AnimalId) {
                case 3:
                case 6:
                case 7:
                case 8:
                case 9:
					SpillRotation = -SpillRotation;
				break;
			}
		}

		PainFacesController.Instance.OpenMouth (true);
		
		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

		OnDragStart();
		SoundManager.Instance.PlaySound("healing_drinktea", true);
	}
	
	public void FixedUpdate() {
		
		if (!mDragging) return;

		RaycastHit2D hit;
		if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) && hit) {

			if (!_onTarget) {
				// Cancelling first stops a return rotation still running before the tilt starts.
				LeanTween.cancel (SpriteGameObject);
				_hitTime = Time.time;
				LeanTween.rotate (SpriteGameObject, new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, SpillRotation), RotationTime);
				_onTarget = true;
			}

			_woundTransform = hit.transform;

			// With HoldTime 3 the fill is one third after 1 s; the wound heals once it passes
			// 0.99, near 2.97 s.
			Indicator.fillAmount = Mathf.Lerp(0.0f, 1.0f, (Time.time - _hitTime)/HoldTime);
			SoundManager.Instance.PlaySound ("healing_teaandmilk_drink", false);
			if (Indicator.fillAmount > 0.99f) {
				hit.collider.enabled = false;
				HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);
				_hitTime = Time.time;
				_onTarget = false;

				GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
				StartCoroutine (DestroyStars (stars));
			}

		} else {
			if (_onTarget) {
				LeanTween.cancel (SpriteGameObject);
				LeanTween.rotate (SpriteGameObject, Vector3.zero, RotationTime);
				_onTarget = false;
			}

			_hitTime = Time.time;
			Indicator.fillAmount = 0.0f;
		}
	}

	protected override void OnDragDropRelease(GameObject go) {
		
		base.OnDragDropRelease(go);

		// With a return tween present the rest of the reset is skipped.
		if (GetComponent<TweenPosition>()) return;

		if (_onTarget) {
			_onTarget = false;
		}

		PainFacesController.Instance.OpenMouth (false);

		LeanTween.cancel (SpriteGameObject);
		// A zero-time rotate plus the direct assignment below leaves the sprite upright at once.
		LeanTween.rotate (SpriteGameObject, Vector3.zero, 0);

		SpriteGameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

		Indicator.fillAmount = 0.0f;
		// Near-zero alpha hides the cup until GetBack restores position and alpha 0.1 s later.
		Sprite.alpha = 0.01f;
		Invoke ("GetBack", 0.1f);
	}

	protected void OnDeactivate() {

		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());

		Indicator.fillAmount = 0.0f;

		Vector3 wherePut = transform.position;

		if (wherePut == SpawnPosition) {
			gameObject.SetActive (false);
			return;
		}
		HealingProcess.Instance.HomeButtonBlocker = true;

		StopDragging (gameObject);
		OnDragDropRelease (gameObject);

		// Restores the drop point so the return tween starts there rather than at SpawnPosition.
		transform.position = wherePut;

		LeanTween.cancel (gameObject);

		interactable = false;
		Collider.enabled = false;

		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
	}
	
	private void OnMovingFinished() {
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}

	private IEnumerator DestroyStars (GameObject stars) {
		yield return new WaitForSeconds (HealingProcess.Instance.StarsAnimTime);
		Destroy (stars);
	}

	public void GetBack() {
		MyTransform.position = SpawnPosition;
		Sprite.alpha = 1.0f;
	}
}
