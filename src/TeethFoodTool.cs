/*
 * Drag tool that removes food from teeth. While dragged, each fixed step where the probe collider
 * touches a TargetTag object and the tool moved more than PositionThreshold since the last
 * recorded step starts that food's heal animation with this tool's shift, scale, duration and
 * wound index. The food's collider is then disabled so it is cleaned once. Deactivate destroys the
 * tool after 0.4 s, while OnDeactivate tweens it home first.
 */
using UnityEngine;

public class TeethFoodTool : TeethTool
{
	public int WoundHealIndex;
	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public float AnimationShift;
	public float AnimationScale;
	public float AnimationDuration;

	Vector2 _lastPosition;
	bool _isReturn;

	//Tween ret
	Vector3 _origPos;

	bool _firstTime = true;

	public void FixedUpdate()
	{
		if(!mDragging) return;

		RaycastHit2D hit;
		if(!Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit))
			return;
		
		FoodScript food = hit.transform.GetComponent<FoodScript>();
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
		{
			food.SetData(AnimationShift,AnimationScale,WoundHealIndex);
			food.HealAnimation(AnimationDuration);
			// Disabling the hit collider keeps later frames from retriggering the same food.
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
		// Once Finished is set, release leaves the tool where it is and visible.
		if(!Finished)
		{
		Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, 0);
		Invoke("GetBack", 0.1f);
		LeanTween.cancel(gameObject);

		if (_isReturn)
		{
			Collider.enabled = false;
		}

		if (GetComponent<TweenPosition>()) return;

		mTrans.position = SpawnPosition;
		}
	}

	protected void OnDeactivate()
	{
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

	public void Deactivate()
	{
		Invoke("HideTool", 0.4f);
	}

	public void HideTool()
	{
		Destroy(gameObject);
	}
}
