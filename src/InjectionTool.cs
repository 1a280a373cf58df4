/*
 * Drives the syringe: pressing lifts and mirrors it and raises the fill and rod sprites above its
 * own. While it is dragged, a probe collider on TargetTag fills an indicator, drains the fill
 * sprite and slides the rod across HoldTime. A full indicator heals the wound and shows stars.
 * Release undoes the mirror and visual state unless a return tween exists. OnDeactivate shows an
 * empty syringe and tweens it home, destroying it at the end.
 */
using UnityEngine;
using System.Collections;

public class InjectionTool : BaseTool {

	public UIDragDropItem Tool;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public BoxCollider2D Collider;
	public static MagnifierTool Instance;
	public UISprite Indicator;
	public float Speed;
	public float HoldTime;
	public UISprite FillSprite;
	public Transform Rod;
	public UISprite RodBlackPart;
	public float RodStartPos;
	public float RodEndPos;
	private bool _onTarget;
	private float _hitTime;
	private bool _isReturn;
	private Transform _woundTransform;

	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);
		
		if (!isPressed) {
			
			OnDragDropRelease(gameObject);
			return;
		}
		
		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		// Negative x scale mirrors the syringe while held; release sets it back to 1.
		mTrans.localScale = new Vector2(-1, 1);
		FillSprite.depth = Sprite.depth + 1;
		RodBlackPart.depth = Sprite.depth + 1;
		OnDragStart();

		SoundManager.Instance.PlaySound ("healing_injectiontaken", false);
	}
	
	public void FixedUpdate() {

		// _hitTime follows the clock whenever not on target, even when not dragging, so the fill
		// starts at zero on the first contact step.
		if (!_onTarget) {
			_hitTime = Time.time;
		}

		if (!mDragging) return;
		
		RaycastHit2D hit;
		if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) && hit) {
			_onTarget = true;

			_woundTransform = hit.transform;

			Indicator.fillAmount = Mathf.Lerp(0.0f, 1.0f, (Time.time - _hitTime)/HoldTime);

			// The extra 1 s delays draining: with HoldTime 2 the fill stays full for 1 s and is at
			// 0.5 at 2 s.
			FillSprite.fillAmount = Mathf.Lerp (1.0f, 0.0f, (Time.time - _hitTime - 1.0f)/HoldTime);

			// The rod moves from RodStartPos to RodEndPos; Lerp clamps, so it stops at RodEndPos
			// after HoldTime.
			Rod.localPosition = new Vector3 (Mathf.Lerp (RodStartPos, RodEndPos, (Time.time - _hitTime) / HoldTime), Rod.localPosition.y);

			if (Indicator.fillAmount > 0.99f) {
				// Disabling the wound's collider keeps later steps from healing it again.
				hit.collider.enabled = false;
				HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);

				GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
				StartCoroutine (DestroyStars (stars));
			}
			
		} else {
			_hitTime = Time.time;
			Indicator.fillAmount = 0.0f;
			FillSprite.fillAmount = 1.0f;
			Rod.localPosition = new Vector3 (RodStartPos, Rod.localPosition.y);
		}
	}

	protected override void OnDragDropRelease(GameObject go) {
		
		base.OnDragDropRelease(go);

		_onTarget = false;

		if (_isReturn) {
			Collider.enabled = false;
		}
		
		if (GetComponent<TweenPosition>()) return;

		mTrans.localScale = new Vector2(1, 1);
		Indicator.fillAmount = 0.0f;
		FillSprite.fillAmount = 1.0f;
		Rod.localPosition = new Vector3 (RodStartPos, Rod.localPosition.y);
		FillSprite.depth = Sprite.depth + 1;
		RodBlackPart.depth = Sprite.depth + 1;
	}

	protected void OnDeactivate() {

		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());

		Indicator.fillAmount = 0.0f;
		
		HealingProcess.Instance.HomeButtonBlocker = true;

		StopDragging (gameObject);

		// Shows the empty state, with the fill gone and the rod at its end position.
		FillSprite.fillAmount = 0.0f;
		Rod.localPosition = new Vector3 (RodEndPos, Rod.localPosition.y);

		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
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
