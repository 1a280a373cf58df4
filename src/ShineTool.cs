/*
 * Drag tool that polishes teeth by moving over them. While dragged, each fixed step that finds a
 * tooth under the collider and has moved more than PositionThreshold since the last step turns
 * that tooth's shine on, reports it, and disables its collider so the tooth counts once. Release
 * hides the tool, and GetBack puts it back at the position from the first press; OnDeactivate
 * tweens it to SpawnPosition and destroys it.
 */
using UnityEngine;

public class ShineTool : TeethTool
{
	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;

	Vector2 _lastPosition;
	bool _isReturn;

	//Tween ret
	Vector3 _origPos;

	bool _firstTime = true;

	public void FixedUpdate()
	{
		if(!mDragging) return;
		
		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit))
		{
			// Off the teeth too, so the first step onto a tooth measures only that step.
			_lastPosition = mTrans.position;
			return;
		}
		
		var shinyScript = hit.transform.GetComponent<ShineScript>();
		// With PositionThreshold 0.01, a step of 0.02 shines the tooth, while holding still does
		// not.
		if (Vector2.Distance(mTrans.position,_lastPosition) > PositionThreshold)
		{
			shinyScript.TurnOn();
			TeethHealingProcess.Instance.HealShiny(hit.transform);
			hit.collider.enabled = false;
		}
		
		_lastPosition = mTrans.position;
	}

	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);

		if (!isPressed)
		{
			OnDragDropRelease(gameObject);
		}
		else
		{
			if (_firstTime)
			{
				_firstTime = false;
				_origPos = transform.position;
			}

			if (LeanTween.isTweening(gameObject)) return;
			if (_isReturn) return;

			LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

			OnDragDropStart();
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);

		Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0);
		Invoke("GetBack", 0.1f);
		LeanTween.cancel(gameObject);

		if (_isReturn)
		{
			Collider.enabled = false;
		}

		// A running return TweenPosition keeps control of the position.
		if (GetComponent<TweenPosition>()) return;

		mTrans.position = SpawnPosition;
	}

	protected void OnDeactivate()
	{
		// The home button stays blocked until OnMovingFinished.
		HealingProcess.Instance.HomeButtonBlocker = true;

		Collider.enabled = false;

		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);


		_isReturn = true;
	}

	void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}

	public void GetBack()
	{
		transform.position = _origPos;
		Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 1);
	}
}
