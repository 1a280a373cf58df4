/*
 * A drop tool that opens the pain-face mouth while pressed. On release over a target-tagged
 * collider, it heals the wound, shows stars, updates the face and plays a pill sound. Unlike the
 * mustard and pot tools, it places no object and has no repeat-drop guard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PillsTool : BaseTool 
{
	
	#region Params
	
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;

	
	private RaycastHit2D _hit;
	#endregion

	#region MonoBehaviour
	
	protected override void OnPress( bool isPressed )
	{
		base.OnPress(isPressed);

		if ( !isPressed )
		{
			OnDragDropRelease( gameObject );
			return;
		}
		
		// The mouth opens only on press; OnDragDropRelease closes it on every release.
		PainFacesController.Instance.OpenMouth(true);
		if ( LeanTween.isTweening( gameObject ) ) return;
		LeanTween.moveLocal( gameObject, mTrans.localPosition + GrabOffset , TweenTime );
		OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);
		PainFacesController.Instance.OpenMouth(false);
		RaycastHit2D hit;
		if ( Physics2DExt.NGUICollisionByTag( WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit ) )
		{
			_hit = hit;
			_hit.collider.enabled = false;
			HealingProcess.Instance.HealWound( WoundHealIndex, _hit.transform );
			var stars = NGUITools.AddChild( _hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );
			StartCoroutine(DestroyStars(stars));
			PainFacesController.Instance.ChangeFace( HealingProcess.Instance.GetCurrentPainFace() );
			SoundManager.Instance.PlaySound("healing_pill");
		}
		// Cancels any tween on the tool on every release, including an unfinished grab tween.
		LeanTween.cancel( gameObject );
	}

	
	
	protected void OnDeactivate()
	{
		// The tool is destroyed 0.3 seconds after deactivation.
		Invoke("HideTool", 0.3f);
	}

	private void HideTool()
	{
		Destroy(gameObject);
	}

	private IEnumerator DestroyStars( GameObject stars )
	{
		yield return new WaitForSeconds( HealingProcess.Instance.StarsAnimTime );
		Destroy( stars );
		
	}
	#endregion
}
