/*
 * A drag tool that, while held over a target-tagged collider, tilts its sprite and fills an
 * indicator over HoldTime seconds. When the fill completes it heals the wound and shows stars,
 * then destroys itself once the stars finish. OnPress starts the drag with a short grab tween, and
 * FixedUpdate runs the hit test and timing on each physics step. _onTarget and _hitTime carry the
 * hold state between steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MilkTool : BaseTool 
{
	
	#region Params
	public GameObject SpriteGameObject;
	public Transform MyTransform;
	public UIDragDropItem Tool;
	public Vector3 GrabOffset;
	public float TweenTime;

	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public BoxCollider2D Collider;
	public UISprite Indicator;
	
	public float Speed;
	public float HoldTime;

	public int WoundIndex;
	public float SpillRotation;
	public float RotationTime;
	public float TreshholdRange;
	
	public HoneyPotTool HoneyPodTool;
	
	private bool _onTarget;
	private float _hitTime;
	
	private float _rotation;
	private Transform _woundTransform;

	private Transform _myWoundTransform;
	private Vector3 _origPos;
	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		base.Awake();
		IsTouched = true;
	}
	
	/// <summary>
	/// The return point is read from HoneyPodTool on every press, so GetBack uses the value current
	/// at the last press.
	/// </summary>
	protected override void OnPress( bool isPressed )
	{
		_origPos = HoneyPodTool.GetOrigPos();
		base.OnPress(isPressed);
		PainFacesController.Instance.OpenMouth(true);
		// For these animal ids SpillRotation is negated on each call, on press and on release
		// alike, so its sign alternates from call to call.
		switch (HealingProcess.Instance.AnimalId)
		{
			case 3:
			case 6:
			case 7:
			case 8: 
			case 9:
				SpillRotation = - SpillRotation;
				break;
		}
				
		if ( !isPressed )
		{
			OnDragDropRelease( gameObject );
			return;
		}
		if ( LeanTween.isTweening( gameObject ) ) return;
		LeanTween.moveLocal( gameObject, mTrans.localPosition + GrabOffset , TweenTime );
		OnDragStart();
	}
	public void FixedUpdate()
	{
		if (! mDragging ) return;
		
		RaycastHit2D hit;
		if ( Physics2DExt.NGUICollisionByTag( FakeTransform, FakeCollider, TargetTag, out hit ) && hit )
		{
			if ( !_onTarget )
			{
				LeanTween.cancel( SpriteGameObject );
				
				_hitTime = Time.time;
				// Keeps the x and y angles; only the z tilt changes.
				LeanTween.rotate( SpriteGameObject, new Vector3( transform.eulerAngles.x, transform.eulerAngles.y, SpillRotation ), RotationTime );
				_onTarget = true;
			}
			
			_woundTransform = hit.transform;

			// Lerp clamps its factor, so the fill is elapsed/HoldTime capped at 1. With HoldTime
			// 2, one second on target gives 0.5, and healing fires once more than 1.98 seconds
			// have passed.
			Indicator.fillAmount = Mathf.Lerp( 0, 1, (Time.time - _hitTime)/(HoldTime) );
			SoundManager.Instance.PlaySound("healing_teaandmilk_drink");
			if ( Indicator.fillAmount > 0.99f )
			{
				// Disabling the hit collider removes this wound from later hit tests; healing uses
				// HoneyPodTool's WoundHealIndex rather than this tool's.
				hit.collider.enabled = false;
				PainFacesController.Instance.OpenMouth(false);
				HealingProcess.Instance.HealWound( HoneyPodTool.WoundHealIndex, _woundTransform );
				_hitTime = Time.time;
				_onTarget = false;
				var stars = NGUITools.AddChild( hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );
				StartCoroutine(DestroyStars(stars));
			}
		}
		else
		{
			if ( _onTarget )
			{
				LeanTween.cancel( SpriteGameObject );
				LeanTween.rotate( SpriteGameObject, Vector3.zero, RotationTime );
				_onTarget = false;
			}
			// While off target the clock keeps restarting, so the hold time counts from the first
			// step of contact.
			_hitTime = Time.time;
			Indicator.fillAmount = 0;
		}
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(go);
		PainFacesController.Instance.OpenMouth(false);
		if (GetComponent<TweenPosition>()) return;
		if (_onTarget)
		{
			_onTarget = false;	
		}
		LeanTween.cancel( SpriteGameObject );
		LeanTween.rotate( SpriteGameObject, Vector3.zero, 0 );
		SpriteGameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		Indicator.fillAmount = 0;

		// The return to _origPos happens 0.1 seconds later via Invoke.
		Invoke("GetBack",0.1f );
	}

	public void GetBack()
	{
		transform.position = _origPos;
	}

	protected void OnDeactivate()
	{
		PainFacesController.Instance.ChangeFace( HealingProcess.Instance.GetCurrentPainFace() );
		Indicator.fillAmount = 0;
		var pos = transform.position;
		// A tool still at its spawn point is only hidden. Otherwise it is released, kept at its
		// current position and tweened home in world space, with the home button blocked until
		// OnMovingFinished.
		if ( pos == SpawnPosition )
		{
			gameObject.SetActive(false);
			return;
		}
		HealingProcess.Instance.HomeButtonBlocker = true;
		StopDragging( gameObject );
		OnDragDropRelease(gameObject);
		transform.position = pos;
		LeanTween.cancel( gameObject );
		interactable = false;
		Collider.enabled = false;
		TweenPosition.Begin( gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true ).AddOnFinished( OnMovingFinished );
	}
	private void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// Waits for the star animation, then removes both the stars and this tool.
	/// </summary>
	private IEnumerator DestroyStars( GameObject stars )
	{
		yield return new WaitForSeconds( HealingProcess.Instance.StarsAnimTime );
		Destroy( stars );
		Destroy(gameObject);
	}
	#endregion
}
