/*
 * A drop tool: on release over a target-tagged collider it places a copy of MustardPrefab at the
 * wound, heals it, shows stars and updates the pain face. OnPress starts the drag and routes the
 * release to OnDragDropRelease.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MustardTool : BaseTool 
{
	#region Params
	
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;

	public GameObject MustardPrefab;
	
	private bool _blocker;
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
		if ( LeanTween.isTweening( gameObject ) ) return;
		LeanTween.moveLocal( gameObject, mTrans.localPosition + GrabOffset , TweenTime );
		OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject go)
	{
		base.OnDragDropRelease(gameObject);

		RaycastHit2D hit;
		if ( Physics2DExt.NGUICollisionByTag( WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit ) && !_blocker )
		{
			// Drops within 0.7 seconds of a successful one are ignored until ResetBlocker clears
			// _blocker.
			_blocker = true;
			Invoke("ResetBlocker", 0.7f);
			hit.collider.enabled = false;

			AnimalData currentAnimalData = HealingProcess.Instance.GetCurrentAnimalData();

			var mustard = NGUITools.AddChild( currentAnimalData.WoundParent.gameObject, MustardPrefab );
			mustard.transform.localPosition = hit.transform.localPosition;
			// The placed mustard shows the same sprite as the tool.
			mustard.GetComponent<UISprite>().spriteName = gameObject.GetComponent<UISprite>().spriteName;
			HealingProcess.Instance.HealWound( WoundHealIndex, hit.transform );
			
			var stars = NGUITools.AddChild( hit.transform.gameObject, HealingProcess.Instance.StarsAnimation );
			StartCoroutine(DestroyStars(stars));
			PainFacesController.Instance.ChangeFace( HealingProcess.Instance.GetCurrentPainFace() );

		}
	}

	private void ResetBlocker()
	{
		_blocker = false;
	}

	protected void OnDeactivate()
	{
		// The tool is destroyed 0.3 seconds later rather than returned to its spawn point.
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
