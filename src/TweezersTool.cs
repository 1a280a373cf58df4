/*
 * Tweezers that carry a splinter from a wound to a tray. FixedUpdate tests the working zone each
 * physics step. Touching the target grabs the splinter, parenting it to the tool, saving its local
 * pose and raising its depth, and opens the tray. Touching the tray tag while holding one drops
 * it, heals the wound and closes the tray. A release anywhere else puts a held splinter back in
 * its saved pose.
 */
using System.Collections;
using UnityEngine;

public class TweezersTool : BaseTool
{
	public string TrayTag;
	public TrayScript Tray;
	public Vector2 SplinterOffset;
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Transform SplinterParent;
	public Vector3 GrabOffset;
	public float TweenTime;
    public BoxCollider2D Collider;
	Transform _splinter;
	Vector3 _splinterPos;
	Quaternion _splinterRotation;
	Vector3 _defaultPosition;
	bool _isReturn;

	protected override void Awake()
	{
		base.Awake();
		// Replaces any Tray set on the component with the shared one, so ToolsPositions must have
		// woken first.
		Tray = ToolsPositions.Instance.Tray;
	}
	protected override void OnEnable()
	{
		base.OnEnable();
		// Read on each enable, because a splinter that is put back goes under this parent.
		SplinterParent = HealingProcess.Instance.GetCurrentWoundParent();
	}
	public void FixedUpdate()
	{
		if (!mDragging) return;
		RaycastHit2D hit;
		//если перетаскиваем инструмент к занозе
		if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit))
		{
			// Only one splinter is held at a time; touching another target while holding does
			// nothing.
			if (_splinter) return;
			Tray.Open();
			GrabSplinter(hit.transform);
			SoundManager.Instance.PlaySound("healing_tweezers");
            // Disabled on grab; a put-back turns the splinter's Collider2D on again.
            hit.collider.enabled = false;
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}
		//если перетаскиваем занозу к лотку
		else if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TrayTag, out hit))
		{
			if (!_splinter) return;
			Tray.DropSplinter(_splinter);
			var splinter = _splinter;
			// Cleared before healing: the last heal stops the drag (OnDeactivate), and the release code
			// would put a splinter still held back on the wound.
			_splinter = null;
			HealingProcess.Instance.HealWound(WoundHealIndex, splinter);
			Tray.Close();
		}
	}
	void GrabSplinter(Transform splinter)
	{
	    // The first child is hidden here and is not shown again when the splinter is put back.
	    splinter.GetChild(0).gameObject.SetActive(false);
		_splinterPos = splinter.localPosition;
		_splinterRotation = splinter.localRotation;
		var sprite = splinter.GetComponent<UISprite>();
		// Depth goes up by 10 so the held splinter draws above the rest; the put-back subtracts
		// the same 10.
		sprite.depth+=10;
		_splinter = splinter;
		_splinter.parent = mTrans;
		_splinter.localPosition = SplinterOffset;
		_splinter.localRotation = Quaternion.identity;
		GameObject stars= NGUITools.AddChild(splinter.gameObject, HealingProcess.Instance.StarsAnimation);
		StartCoroutine(DestroyStars(stars));
	}
	IEnumerator DestroyStars(GameObject stars)
	{
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);

	}
	protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (!isPressed) 
		{
			OnDragDropRelease(gameObject);
			return;
		}
		// A tool that is returning cannot be picked up again.
		if(_isReturn) return;
		if (LeanTween.isTweening(gameObject)) return;

		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		OnDragDropStart();

	}
	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);
		if(_isReturn) Collider.enabled = false;
		// During the return tween a held splinter stays with the tool and the tray is not closed.
		if (GetComponent<TweenPosition>()) return;
		if (_splinter)
		{
			_splinter.parent = SplinterParent;
			_splinter.localPosition = _splinterPos;
			_splinter.localRotation = _splinterRotation;
			var sprite = _splinter.GetComponent<UISprite>();
			// Lets NGUI re-find the panel after the reparenting, before the depth is lowered.
			sprite.ParentHasChanged();
			sprite.depth-=10;
			_splinter.GetComponent<Collider2D>().enabled = true;
			_splinter = null;

		}
		Tray.Close();
	}
	protected void OnDeactivate()
	{
	    // Stops new presses. The position is saved and restored around StopDragging, so the return
	    // starts where the drag ended.
	    interactable = false;
		HealingProcess.Instance.HomeButtonBlocker = true;
		Vector3 position = transform.position;
		StopDragging(gameObject);
		transform.position = position;
		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
	}
	void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);

	}
}
