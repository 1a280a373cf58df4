/*
 * Drives a tissue tool that swipes SnotScript targets while dragged. It uses the same lift,
 * release and return-to-home flow as the other tools. Shortly after enabling, it fits each
 * TargetTag object to the animal's spot data for ToolId.
 */
using UnityEngine;

public class HankyTool : BaseTool {

	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	
	private Vector2 _lastPosition;
	private bool _isReturn;

	protected override void OnEnable() {
		base.OnEnable ();
		// Runs 0.2 s after enabling rather than at once; the wounds are looked up when the call
		// fires.
		Invoke ("ResizeWounds", 0.2f);
	}

	public void ResizeWounds () {
		GameObject[] wounds = GameObject.FindGameObjectsWithTag (TargetTag);
		// Pairs the i-th found object with the i-th spot, so SpotsArray must hold at least as many
		// entries as there are tagged objects, and pairing follows the search order.
		for (int i = 0; i < wounds.Length; i++) {
			wounds[i].transform.rotation = HealingProcess.Instance.GetCurrentAnimalData ().WoundsSpots [ToolId].SpotsArray [i].rotation;
			wounds[i].transform.localScale = HealingProcess.Instance.GetCurrentAnimalData ().WoundsSpots [ToolId].SpotsArray [i].localScale;
		}
	}

	public void FixedUpdate() {
		
		if (!mDragging) return;
		
		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) return;
		
		SnotScript snot = hit.transform.GetComponent<SnotScript>();
		
		// Swipes only after a move larger than PositionThreshold since the previous step.
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold) {
			snot.Swipe(hit.transform, WoundHealIndex);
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

		OnDragDropStart ();
	}

	protected override void OnDragDropRelease(GameObject surface) {
		base.OnDragDropRelease(surface);

		LeanTween.cancel(gameObject);
		
		if (_isReturn) {
			Collider.enabled = false;
		}

		// A present TweenPosition means the return is under way, so there is no snap to
		// SpawnPosition.
		if (GetComponent<TweenPosition>()) return;
		mTrans.position = SpawnPosition;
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
}
