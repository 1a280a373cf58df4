/*
 * A drag tool with a cord: a separate Phonendoscope object is spawned beside it. While dragging, a
 * cord sprite is stretched and rotated from a fixed anchor point to the tool. Held over a
 * target-tagged collider, the tool fills an indicator over HoldTime seconds, then plays a sound,
 * heals the wound, shows stars and resets the fill for the next target. OnDeactivate tweens it
 * back to SpawnPosition, and OnMovingFinished destroys both it and the spawned Phonendoscope.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhonendoscopeTool : BaseTool 
{
	
	#region Params
	
	public UIDragDropItem Tool;
	public Vector3 GrabOffset;
	public float TweenTime;

	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	public BoxCollider2D Collider;
	public UISprite Indicator;
	
	public float Speed;
	public float HoldTime;

	public UISprite CordSprite;
	public Transform CordTransform;
	public GameObject Phonendoscope;
	public GameObject PhonendoscopePrefab;
	public Vector3 PhonendoscopeOffset;
	
	private bool _isReturn;
	private float _hitTime;
	private bool _onTarget;
	private Transform _woundTransform;
	private Vector3 _cordCastPoint;
	private bool _setuped;
	#endregion

	#region MonoBehaviour

	protected override void OnEnable()
	{
		base.OnEnable();
		// Setup runs 0.1 seconds after each enable; _setuped limits it to once per instance.
		Invoke( "SetPhonendoscope", 0.1f );
	}
	
	private void SetPhonendoscope()
	{
		if ( _setuped ) return;
		// Moves the tool down 160 local units and places the Phonendoscope at that new position
		// plus PhonendoscopeOffset.
		mTrans.localPosition -= new Vector3(0,160);
		Phonendoscope = NGUITools.AddChild(ToolsPositions.Instance.ToolParent, PhonendoscopePrefab);
		Phonendoscope.transform.localPosition = mTrans.localPosition + PhonendoscopeOffset;
		Sprite.depth = 4;
		_setuped = true;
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
		// The cord anchor is taken 100 local units below the tool's position at press time, before
		// the grab tween moves it.
		_cordCastPoint = new Vector2( transform.localPosition.x, transform.localPosition.y - 100 );
		LeanTween.moveLocal( gameObject, mTrans.localPosition + GrabOffset , TweenTime );
		OnDragStart();
	}

	public void FixedUpdate()
	{
		if ( !mDragging ) return;
		
		// Cord length equals the anchor-to-tool distance in local units, truncated to an int.
		CordSprite.height = (int)(Vector3.Distance( mTrans.localPosition, _cordCastPoint ));
		var delta = mTrans.localPosition - _cordCastPoint;
		float angle = Mathf.Atan2 (delta.y, delta.x) * Mathf.Rad2Deg;
		// Atan2 measures from the x axis, and subtracting 90 aligns the sprite's height axis with
		// delta. For delta (0,100), the angle is 90 and the rotation is 0.
		CordTransform.localRotation = Quaternion.Euler(0,0,angle - 90);
		
		if ( !_onTarget )
		{
			_hitTime = Time.time;
		}
		
		RaycastHit2D hit;
		if ( Physics2DExt.NGUICollisionByTag( FakeTransform, FakeCollider, TargetTag, out hit ) && hit )
		{
			_onTarget = true;
			_woundTransform = hit.transform;

			Indicator.fillAmount = Mathf.Lerp( 0, 1, (Time.time - _hitTime)/(HoldTime) );
			if ( Indicator.fillAmount > 0.99f )
			{
				// Animal id 0 gets its own completion sound.
				if (HealingProcess.Instance.AnimalId == 0)
				{
					SoundManager.Instance.PlaySound("healing_phonendoscope_completeonbear");
				}
				else
				{
					SoundManager.Instance.PlaySound("healing_phonendoscope_onwound");
				}
				

				// Resetting the fill and the clock here lets the next target start from zero.
				Indicator.fillAmount = 0;
				_hitTime = Time.time;
				hit.collider.enabled = false;
				HealingProcess.Instance.HealWound( WoundHealIndex, _woundTransform );
				var stars = NGUITools.AddChild( hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );
				StartCoroutine(DestroyStars(stars));
			}
		}
		else
		{
			_hitTime = Time.time;
			Indicator.fillAmount = 0;
		}
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(go);
		_onTarget = false;
		if ( _isReturn )
		{
			Collider.enabled = false;
		}
		if (GetComponent<TweenPosition>())
		{
			return;
		}
		Indicator.fillAmount = 0;
		Sprite.depth = 4;
	}

	protected override void DelayedToSpawn()
	{
		// Respawns 0.15 world units below SpawnPosition.
		mTrans.position = new Vector3(SpawnPosition.x, SpawnPosition.y - 0.15f);
	}

	protected void OnDeactivate()
	{
		PainFacesController.Instance.ChangeFace( HealingProcess.Instance.GetCurrentPainFace() );
		Indicator.fillAmount = 0;
		var pos = transform.position;
		if ( pos == SpawnPosition )
		{
			gameObject.SetActive(false);
			return;
		}
		HealingProcess.Instance.HomeButtonBlocker = true;
		StopDragging( gameObject );
		OnDragDropRelease(gameObject);
		transform.position = pos;
		Collider.enabled = false;
		TweenPosition.Begin( gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true ).AddOnFinished( OnMovingFinished );
		_isReturn = true;
	}

	private void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(Phonendoscope);
		Destroy(gameObject);
	}

	private IEnumerator DestroyStars( GameObject stars )
	{
		yield return new WaitForSeconds( HealingProcess.Instance.StarsAnimTime );
		Destroy( stars );
		
	}
	#endregion
}
