/*
 * A drop tool: on release over a target-tagged collider, it places a pot under the current
 * animal's WoundParent at the wound's local position. It then heals the wound, shows stars and
 * updates the pain face. _blocker and ResetBlocker ignore further drops for 0.7 seconds after a
 * successful one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PotTool : BaseTool 
{
	
	#region Params
	
	public Transform WorkingZoneTransform;
	public BoxCollider2D WorkingZoneCollider;
	public Vector3 GrabOffset;
	public float TweenTime;

	public GameObject PotPrefab;
	public string[] PotsSpriteNames;
	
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
		if ( Physics2DExt.NGUICollisionByTag( WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit ) && !_blocker)
		{
			_blocker = true;
			Invoke("ResetBlocker", 0.7f);
			hit.collider.enabled = false;
			AnimalData currentAnimalData = HealingProcess.Instance.GetCurrentAnimalData();
			var pot = NGUITools.AddChild( currentAnimalData.WoundParent.gameObject, PotPrefab );
			// The pot sprite is the entry of PotsSpriteNames at the index CustomizationController
			// stores for this ToolId; that index must lie within the array.
			pot.GetComponent<UISprite>().spriteName = PotsSpriteNames[CustomizationController.Instance.SpriteIndexes[ToolId]];
			pot.transform.localPosition = hit.transform.localPosition;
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
		// The tool is destroyed 0.3 seconds later instead of returning to its spawn point.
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
