/*
 * Drives a swiping tool for StomachScript targets. While dragged, each physics step shows OnSprite
 * on contact or OffSprite otherwise, and calls Swipe when the tool has moved far enough. Press
 * lifts and rotates it, and release resets rotation and position. OnDeactivate tweens it home and
 * destroys it.
 */
using UnityEngine;

public class HandTool : BaseTool {
	
	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public float Rotation;
	public float SwipeAmount;
	public string OnSprite;
	public string OffSprite;

	
	private Vector2 _lastPosition;
	private bool _isReturn;
	
	public void FixedUpdate() {
		
		if (!mDragging) return;
		
		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) {
			Sprite.spriteName = OffSprite;
			return;
		}
		
		StomachScript stomach = hit.transform.GetComponent<StomachScript>();
		
		Sprite.spriteName = OnSprite;

		// Distance is measured against the previous step's position, so moves no larger than
		// PositionThreshold per step do not swipe.
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold) {
			stomach.Swipe(hit.transform, WoundHealIndex, SwipeAmount);
		}
		
		_lastPosition = mTrans.position;
	}
	
	protected override void OnPress(bool isPressed) {
		base.OnPress(isPressed);
		
		if (!isPressed) {
			
			OnDragDropRelease(gameObject);
			return;
		}
		
		//animation не закончилась
		if (LeanTween.isTweening(gameObject)) return;
		
		//не был возвращен в начальное положение
		if (_isReturn) return;
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		gameObject.transform.localRotation = Quaternion.Euler(0, 0, Rotation);

		OnDragDropStart();
	}
	
	protected override void OnDragDropRelease(GameObject surface) {
		base.OnDragDropRelease(surface);
		
		LeanTween.cancel(gameObject);
		
		if (_isReturn) {
			Collider.enabled = false;
		}
		
		// While a return tween component exists, rotation and position are left to it.
		if (GetComponent<TweenPosition>()) return;
		
		gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		mTrans.position = SpawnPosition;
	}
	
	protected void OnDeactivate() {
		
		HealingProcess.Instance.HomeButtonBlocker = true;

		// OnDragDropRelease snaps the tool to SpawnPosition before the tween component exists, so
		// the drop point is saved and restored to start the tween from there.
		var pos = transform.position;
		OnDragDropRelease (gameObject);
		transform.position = pos;

		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
	}
	
	private void OnMovingFinished() {
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}
}
