/*
 * Drives the hand stage of the eye salve. It is marked touched from Awake, and while dragged it
 * swipes EyeSalveSwipingWound targets. After its second successful heal it calls Deactivate, then
 * tweens home and destroys itself.
 */
using UnityEngine;

public class EyeSalveHandTool : BaseTool {

	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public float SwipeAmount;

	private Vector2 _lastPosition;
	private Vector3 _origPos;
	private bool _isReturn;
	private bool _healed;
	private int _healedTimes;

	protected override void Awake() {
		base.Awake ();
		IsTouched = true;
	}

	protected override void OnEnable() {
		base.OnEnable ();
		// The enable position becomes both the spawn point and the point GetBack restores.
		_origPos = transform.position;
		SpawnPosition = _origPos;
	}
	
	public void FixedUpdate() {
	
		if (!mDragging) return;

		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) return;
		
		EyeSalveSwipingWound salveWound = hit.transform.GetComponent<EyeSalveSwipingWound> ();

		// Swipes only when the tool moved more than PositionThreshold since the last step: with
		// threshold 0.05, a 0.03 move skips the swipe, while _lastPosition still updates.
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold) {
			_healed = salveWound.Swipe(hit.transform, WoundHealIndex, SwipeAmount);
		}
		_lastPosition = mTrans.position;

		if (_healed) {
			// _healed is cleared every step, so each true result from Swipe counts once; the
			// second one deactivates.
			if (++_healedTimes == 2) {
				Deactivate ();
			}
		}
		_healed = false;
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

		OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject surface) {
		base.OnDragDropRelease(surface);

		LeanTween.cancel(gameObject);

		if (_isReturn) {
			Collider.enabled = false;
		}

		if (GetComponent<TweenPosition>()) return;
		
		// Snaps to SpawnPosition now and to _origPos 0.1 s later through GetBack, unless a return
		// tween component exists.
		mTrans.position = SpawnPosition;
		Invoke ("GetBack", 0.1f);
	}

	protected void OnDeactivate() {

		HealingProcess.Instance.HomeButtonBlocker = true;
		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
	}
	
	private void OnMovingFinished() {
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}

	public void GetBack () {
		transform.position = _origPos;
	}
}
