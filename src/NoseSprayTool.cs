/*
 * A drag tool that plays a spray puff and fills an indicator while held over a target-tagged
 * collider, and heals the wound once the fill passes 0.99. FixedUpdate runs the hit test on each
 * physics step while dragging. It starts the PshikPshik coroutine if none is running, and on loss
 * of contact it stops the coroutine and hides the puff. OnDeactivate tweens the tool back to
 * SpawnPosition and sets _isReturn so a later release disables the collider; the tool is destroyed
 * when the tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoseSprayTool : BaseTool 
{
	
	#region Params
	
	public UIDragDropItem Tool;
	public Vector3 GrabOffset;
	public float TweenTime;

	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public BoxCollider2D Collider;
	public static MagnifierTool Instance;
	public UISprite Indicator;
	
	public float HoldTime;
	public GameObject Pshik;
	public UISprite PshikSprite;
	public float PshikTime;

	private bool _pshiking;
	private bool _isReturn;
	
	private float _hitTime;
	private Transform _woundTransform;
	private bool _onTarget;
	private Coroutine _pshikCoroutine;
	#endregion

	#region MonoBehaviour

	protected override void OnEnable()
	{
		base.OnEnable();
		// Tweens the puff alpha from 1 to 0.01 in 0.01 seconds, which hides it almost at once.
		LeanTween.value( Pshik, SetAlpha, 1, 0.01f, 0.01f );
	}
	
	protected override void OnPress( bool isPressed )
	{
		base.OnPress(isPressed);
		
		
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
		if ( !mDragging ) return;
		
		// Until contact, _hitTime follows the clock, so the hold counts from the first step on
		// target.
		if ( !_onTarget )
		{
			_hitTime = Time.time;
		}
		
		RaycastHit2D hit;
		if ( Physics2DExt.NGUICollisionByTag( FakeTransform, FakeCollider, TargetTag, out hit ) && hit )
		{
			if (!_pshiking)
			{
				// Started by name so that StopCoroutine("PshikPshik") in the else branch can stop
				// it; _pshiking keeps a second copy from starting.
				StartCoroutine("PshikPshik");
			}

			_onTarget = true;
			_woundTransform = hit.transform;

			Indicator.fillAmount = Mathf.Lerp( 0, 1, (Time.time - _hitTime)/(HoldTime) );
			if ( Indicator.fillAmount > 0.99f )
			{
				hit.collider.enabled = false;
				HealingProcess.Instance.HealWound( WoundHealIndex, _woundTransform );
				var stars = NGUITools.AddChild( hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );
				StartCoroutine(DestroyStars(stars));
			}
		}
		else
		{
			StopCoroutine("PshikPshik");	
			
			_pshiking = false;
			SetAlpha(0);
			_hitTime = Time.time;
			Indicator.fillAmount = 0;
		}
	}

	public void SetAlpha(float alpha)
	{
		PshikSprite.alpha = alpha;
	}
	
	/// <summary>
	/// Plays three puffs. Each fades in over PshikTime/2 and out over the next PshikTime/2, with
	/// 1.5*PshikTime between starts: with PshikTime 0.4, each puff lasts 0.4 seconds and the next
	/// begins 0.6 seconds after it.
	/// </summary>
	public IEnumerator PshikPshik()
	{
		_pshiking = true;
		SoundManager.Instance.PlaySound("healing_spraySfx");
		LeanTween.value( Pshik, SetAlpha , 0.01f, 1, PshikTime/2);
		LeanTween.value( Pshik, SetAlpha , 1, 0.01f, PshikTime/2).setDelay(PshikTime/2);
		yield return new WaitForSeconds(PshikTime * 1.5f);
		LeanTween.value( Pshik, SetAlpha , 0.01f, 1, PshikTime/2);
		LeanTween.value( Pshik, SetAlpha , 1, 0.01f, PshikTime/2).setDelay(PshikTime/2);
		SoundManager.Instance.PlaySound("healing_spraySfx");
		yield return new WaitForSeconds(PshikTime * 1.5f);
		LeanTween.value( Pshik, SetAlpha , 0.01f, 1, PshikTime/2);
		LeanTween.value( Pshik, SetAlpha , 1, 0.01f, PshikTime/2).setDelay(PshikTime/2);
		SoundManager.Instance.PlaySound("healing_spraySfx");
		// Clearing the flag lets FixedUpdate start a new cycle on the next step if the tool is
		// still on target.
		_pshiking = false;
	}
	
	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(go);
		_onTarget = false;
		
		if ( _isReturn )
		{
			Collider.enabled = false;
		}
		// The fill is left as it is while the return tween is attached.
		if ( GetComponent<TweenPosition>() ) return;
		Indicator.fillAmount = 0;
		
	}

	protected void OnDeactivate()
	{
		PainFacesController.Instance.ChangeFace( HealingProcess.Instance.GetCurrentPainFace() );
		Indicator.fillAmount = 0;
		
		
		HealingProcess.Instance.HomeButtonBlocker = true;
		OnDragDropRelease(gameObject);
		Collider.enabled = false;
		TweenPosition.Begin( gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true ).AddOnFinished( OnMovingFinished );
		_isReturn = true;
	}
	
	private void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}

	private IEnumerator DestroyStars( GameObject stars )
	{
		yield return new WaitForSeconds( HealingProcess.Instance.StarsAnimTime );
		Destroy( stars );
	}
	#endregion
}
