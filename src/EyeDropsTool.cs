/*
 * Drives a drag-and-hold healing tool. Pressing lifts it by GrabOffset and tilts its sprite. While
 * it is dragged, each physics step tests a probe collider against TargetTag objects and fills an
 * indicator over HoldTime. A full indicator disables the hit collider, heals that wound through
 * HealingProcess and spawns a stars effect that a coroutine removes later. OnDeactivate either
 * hides the tool at its spawn point or tweens it home and destroys it when the tween ends.
 */
using UnityEngine;
using System.Collections;

public class EyeDropsTool : BaseTool {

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
	public float NormalRotation;
	private bool _onTarget;
	private float _hitTime;
	private float _rotation;
	private Transform _woundTransform;
	private Transform _transform;
	private Transform _myWoundTransform;

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);

		if (!isPressed) {

			OnDragDropRelease(gameObject);
			return;
		}

		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;

		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		// Tilts the sprite 45 degrees while held; release sets it to NormalRotation.
		SpriteGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));

		OnDragStart();
	}
	
	public void FixedUpdate() {

		if (!mDragging) return;

		RaycastHit2D hit;
		// Contact is tested with FakeTransform and FakeCollider, not with the tool's own collider.
		if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) && hit) {

			// _hitTime is set only on entering contact so the fill keeps growing across steps;
			// losing contact resets it in the else branch.
			if (!_onTarget) {
				_hitTime = Time.time;
				_onTarget = true;
			}

			_woundTransform = hit.transform;

			// Lerp clamps its factor, so with HoldTime 2 the fill is 0.5 after 1 s and passes the
			// 0.99 threshold after about 1.98 s.
			Indicator.fillAmount = Mathf.Lerp(0.0f, 1.0f, (Time.time - _hitTime)/HoldTime);

			if (Indicator.fillAmount > 0.99f) {
				// Disabling the wound collider keeps the next step from healing it again;
				// resetting _hitTime and _onTarget starts a fresh fill for another wound.
				hit.collider.enabled = false;
				HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);
				_hitTime = Time.time;
				_onTarget = false;

				GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
				StartCoroutine (DestroyStars (stars));
			}

		} else {
			_hitTime = Time.time;
			Indicator.fillAmount = 0.0f;
		}
	}

	protected override void OnDragDropRelease(GameObject go) {
		
		if (_onTarget) {
			_onTarget = false;
		}
		
		base.OnDragDropRelease(go);

		SpriteGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, NormalRotation));

		if (GetComponent<TweenPosition>()) return;

		Indicator.fillAmount = 0.0f;
	}

	protected void OnDeactivate() {

		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		
		Indicator.fillAmount = 0.0f;

		Vector3 wherePut = transform.position;

		// A tool dropped exactly at its spawn point is only hidden, with no return tween and no
		// home-button block.
		if (wherePut == SpawnPosition) {
			gameObject.SetActive(false);
			return;
		}

		HealingProcess.Instance.HomeButtonBlocker = true;

		StopDragging (gameObject);
		OnDragDropRelease(gameObject);

		// Restores the saved drop point so the return tween starts where the tool was let go.
		transform.position = wherePut;

		Collider.enabled = false;

		interactable = false;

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
}
