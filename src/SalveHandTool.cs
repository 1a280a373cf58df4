/*
 * Drives a hand tool. While it is dragged, each physics step over a TargetTag object, after enough
 * movement, calls SalveSwipingWound.Swipe, and a true result deactivates the tool. A release snaps
 * it to SpawnPosition and then to _origPos, both captured when it is enabled. OnDeactivate tweens
 * it back and destroys it.
 */
using UnityEngine;

public class SalveHandTool : BaseTool
{
	public float PositionThreshold;
	
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public float SwipeAmount;
	
	private Vector2 _lastPosition;
	private Vector3 _origPos;
	private bool _isReturn;
	
	private bool _healed;

	protected override void Awake()
	{
		base.Awake();
		IsTouched = true;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Captured on enable, so the position where SalveTool placed and activated the hand
		// becomes its home.
		_origPos = transform.position;
		SpawnPosition = _origPos;
	}
	
	public void FixedUpdate()
	{		
		if (!mDragging) {
			return;
		}
		
		RaycastHit2D hit;
		
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) {
			return;
		}
		
		var swiper = hit.transform.GetComponent<SalveSwipingWound>();		
		
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold) {			
			_healed = swiper.Swipe(hit.transform, WoundHealIndex, SwipeAmount);
		}

		_lastPosition = mTrans.position;
	
		if (_healed) {
			Deactivate();
		}

		// Cleared every step, so each true Swipe result triggers Deactivate only once.
		_healed = false;		
	}

	protected override void OnPress(bool isPressed)
	{		
		base.OnPress(isPressed);
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);			
			return;
		}
		
		if (LeanTween.isTweening(gameObject)) {
			return;
		}
		
		if (_isReturn) {
			return;
		}
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		OnDragDropStart();
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
		
		LeanTween.cancel(gameObject);
		
		if (_isReturn) {
			Collider.enabled = false;
		}
		
		// A TweenPosition component, as added by OnDeactivate, means the return tween controls the
		// position.
		if (GetComponent<TweenPosition>()) {
			return;
		}
		
		mTrans.position = SpawnPosition;
		Invoke("GetBack", 0.1f);
	}
	
	protected void OnDeactivate()
	{
		HealingProcess.Instance.HomeButtonBlocker = true;
		
		Collider.enabled = false;
		
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
			.AddOnFinished(OnMovingFinished);
		
		_isReturn = true;
	}
	
	private void OnMovingFinished ()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}
	
	public void GetBack()
	{
		transform.position = _origPos;
	}
}
