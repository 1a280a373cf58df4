/*
 * Drag tool that heals a crack when its probe collider is held over it. While dragged, FixedUpdate
 * fills Indicator, moves Plug and fades the crack over HoldTime, then calls CrackScript.Heal at
 * full fill; leaving the target resets all three. Release hides the tool, and GetBack returns it
 * to the rest position saved on the first press; OnDeactivate tweens it there and destroys it.
 */
using UnityEngine;

public class CrackTool : TeethTool
{
	public int WoundHealIndex;
	public float PositionThreshold;
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public float PlugUp;
	public float PlugDown;
	public UISprite Indicator;
	public float HoldTime;
	public Transform Plug;

	public float Rotat;
	bool _isReturn;

	//Tween ret
	Vector3 _origPos;

	/// <summary>
	/// _hitTime marks the start of the current hold; clearing _onTarget makes the next dragged
	/// frame restart it.
	/// </summary>
	float _hitTime;
	bool _onTarget;
	CrackScript _crack;

	Transform _myTransform;

	// The crack finished in this drag; _firstTime holds until the first press.
	Transform _healedCrack;
	bool _firstTime = true;

	protected override void Awake()
	{
		base.Awake();
		_myTransform = transform;
	}

	public void FixedUpdate()
	{
		if (!mDragging) return;

		if (!_onTarget)
		{
			_hitTime = Time.time;
			_onTarget = true;
		}

		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit))
		{
			_onTarget = false;

			if (_crack)
			{
				_crack.Reset();
				Indicator.fillAmount = 0;
				Plug.localPosition = new Vector3(Plug.localPosition.x, PlugUp);

				_healedCrack = null;
			}

			
			return;
		}

		_crack = hit.transform.GetComponent<CrackScript>();

		if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit))
		{
			// A crack already healed in this drag is skipped until the tool leaves it or is
			// released.
			if (hit && hit.transform != _healedCrack)
			{
				_onTarget = true;
				// Elapsed hold time over HoldTime, clamped to 0..1 by Lerp: with HoldTime 2 and 1
				// s held, progress is 0.5, the plug rises by half of |PlugUp - PlugDown| and the
				// crack alpha becomes 0.5.
				var progress = Mathf.Lerp(0, 1, (Time.time - _hitTime) / HoldTime);
				Indicator.fillAmount = progress;
				Plug.localPosition = new Vector3(Plug.localPosition.x, PlugUp + Mathf.Abs((PlugUp - PlugDown) * progress));
				_crack.Swipe(1-progress);

				if (Indicator.fillAmount >= 0.99f)
				{
					// Remembering the crack and clearing _onTarget stops progress on it and
					// restarts the timer for the next one.
					_healedCrack = hit.transform;
					_onTarget = false;

					_crack.Heal(_crack.transform, WoundHealIndex, TeethHealingProcess.Instance.gameObject);
					Indicator.fillAmount = 0;
				}
			}
		}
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
				SpawnPosition = _origPos;
			}

			// No new grab while the grab tween runs or the tool is returning home.
			if (LeanTween.isTweening(gameObject)) return;
			if (_isReturn) return;
			
			LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
			_myTransform.rotation = Quaternion.Euler(new Vector3(_myTransform.eulerAngles.x,_myTransform.eulerAngles.y, 130));


			OnDragDropStart();
		}

	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		_onTarget = false;
		Indicator.fillAmount = 0;

		_myTransform.rotation = Quaternion.Euler(new Vector3(_myTransform.eulerAngles.x,_myTransform.eulerAngles.y, Rotat));
		Plug.localPosition = new Vector3(Plug.localPosition.x, PlugUp);

		_healedCrack = null;

		base.OnDragDropRelease(surface);

		// The tool turns invisible, and 0.1 s later GetBack moves it to the rest position and
		// shows it again.
		Sprite.color = new Color(1, 1, 1, 0);

		Invoke("GetBack", 0.1f);
		
		LeanTween.cancel(gameObject);

		if (_isReturn)
		{
			Collider.enabled = false;
		}
		if (GetComponent<TweenPosition>()) return;

		mTrans.position = SpawnPosition;
	}

	protected void OnDeactivate()
	{
		// A tool never pressed is still at its rest position.
		var pos = transform.position;
		// pos is kept so the release's position reset does not move the tool before the return
		// tween starts from where it is.
		if (_firstTime) _origPos = pos;
		OnDragDropRelease(gameObject);
		transform.position = pos;

		HealingProcess.Instance.HomeButtonBlocker = true;

		Collider.enabled = false;
		
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, _origPos, true).AddOnFinished(OnMovingFinished);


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
		Sprite.color = new Color(1, 1, 1, 1);

	}

	public void Deactivate()
	{
		LeanTween.move(gameObject, SpawnPosition, 0.9f);
		HealingProcess.Instance.KillMe(gameObject, 0.3f);
		Destroy(GetComponent<BoxCollider2D>());
	}
}
