/*
 * A drag tool that snaps onto the first target-tagged collider it touches and locks there. It then
 * tilts its sprite and fills an indicator over HoldTime seconds before healing the wound and
 * showing stars. Once locked, dragging stops and the collider is disabled, but FixedUpdate keeps
 * running on _locked alone and reuses the hit cached in _hit. _onTarget, _locked and _hitTime
 * carry the state between physics steps. OnDeactivate tweens the tool back to SpawnPosition and
 * then destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoseDrops : BaseTool 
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
	
	public float HoldTime;

	public int WoundIndex;
	public float SpillRotation;
	public float RotationTime;
	public float TreshholdRange;
	public float Uprise;
	
	private bool _onTarget;
	private bool _locked;
	private float _hitTime;
	private Transform _woundTransform;
	private RaycastHit2D _hit;
	private Quaternion _rot;
	#endregion

	#region MonoBehaviour

	protected override void Awake()
	{
		base.Awake();
		// Stores the starting rotation; the tilt keeps its x and y angles and changes only z.
		_rot = transform.rotation;
	}
	
	protected override void OnPress( bool isPressed )
	{
		// While locked, presses are ignored entirely.
		if (!_locked)
		{
			base.OnPress(isPressed);

			// For animal id 1, SpillRotation is negated on each unlocked press or release, so its
			// sign alternates.
			if ( HealingProcess.Instance.AnimalId == 1)
			{
				SpillRotation = - SpillRotation;
			}
				
			if ( !isPressed )
			{
				OnDragDropRelease( gameObject );
				return;
			}
			if ( LeanTween.isTweening( gameObject ) ) return;
			LeanTween.moveLocal( gameObject, mTrans.localPosition + GrabOffset , TweenTime );
			OnDragStart();
			Sprite.depth = ToolsPositions.Instance.DragToolDepth;
		}
	}
	public void FixedUpdate()
	{
		if ( !mDragging && !_locked) return;
		
		RaycastHit2D hit;
		// This parses as (collision && hit) || _locked, so a locked tool enters this branch even
		// with no current hit.
		if ( Physics2DExt.NGUICollisionByTag( FakeTransform, FakeCollider, TargetTag, out hit ) && hit || _locked )
		{
			if ( hit )
			{ 
				_hit = hit;
			}

			if ( !_onTarget )
			{
				LeanTween.cancel( SpriteGameObject );
				
				_hitTime = Time.time;
				// Snaps to 0.1 world units left of and above the target over 0.1 seconds.
				LeanTween.move(gameObject, new Vector2( _hit.transform.position.x - 0.1f, _hit.transform.position.y + 0.1f ), 0.1f );
				StopDragging(gameObject);
				Collider.enabled = false;
				_locked = true;
				_onTarget = true;
			}
			
			_woundTransform = _hit.transform;

			Indicator.fillAmount = Mathf.Lerp( 0, 1, (Time.time - _hitTime)/(HoldTime) );
			// The tilt grows linearly: with SpillRotation 40 and RotationTime 0.5, z is 20 degrees
			// after 0.25 seconds. Past RotationTime, the last angle set is kept.
			float tiltProgress = (Time.time - _hitTime) / (RotationTime);
			if (tiltProgress < 1)
			{
				SpriteGameObject.transform.rotation = Quaternion.Euler(new Vector3(_rot.eulerAngles.x, _rot.eulerAngles.y, SpillRotation * (Time.time - _hitTime) / (RotationTime)));
			}

			if ( Indicator.fillAmount > 0.99f )
			{
				// hit may be empty here because dragging has stopped, so the stars use the cached
				// _hit.
				if ( hit )
				{
					hit.collider.enabled = false;
				}
					
				var stars = NGUITools.AddChild( _hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );

				HealingProcess.Instance.HealWound( WoundHealIndex, _woundTransform );
				_hitTime = Time.time;
				_onTarget = false;
				// Unlocking lets FixedUpdate return early again, since the tool is no longer
				// dragging.
				_locked = false;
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
			_hitTime = Time.time;
			Indicator.fillAmount = 0;
		}
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		// Skips all resetting while locked or while the return tween is attached.
		if (GetComponent<TweenPosition>() || _locked) return;
		base.OnDragDropRelease(go);
		
		if ( _onTarget )
		{
			_onTarget = false;	
		}
		LeanTween.cancel( SpriteGameObject );
		LeanTween.rotate( SpriteGameObject, Vector3.zero, 0 );
		SpriteGameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		Indicator.fillAmount = 0;
		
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
		LeanTween.cancel( gameObject );
		interactable = false;
		Collider.enabled = false;
		SpriteGameObject.transform.localEulerAngles = Vector3.zero;
		TweenPosition.Begin( gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true ).AddOnFinished( OnMovingFinished );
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
