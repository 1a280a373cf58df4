/*
 * Lifts the tool by a tweened offset on press and starts a drag, and releases it when the fake
 * collider touches a target that it reveals.
 */
using UnityEngine;

public class MagnifierTool : BaseTool {
	
	public Vector3 GrabOffset;
	public float TweenTime;
    public static MagnifierTool Instance;
	public BoxCollider2D FakeCollider;

	protected override void Awake(){
		base.Awake();
		Instance = this;
	}

	protected override void OnPress(bool isPressed){
		base.OnPress(isPressed);

		if( ! isPressed ){
			OnDragDropRelease(gameObject);
			return;
		}

		// Ignores presses during a running tween so the grab offset isn't added twice.
		if( LeanTween.isTweening(gameObject) ){
			return;
		}
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		
		OnDragStart();
	}

	protected override void Update(){
		RaycastHit2D hit2d;
		if( Physics2DExt.NGUICollisionByTag(mTrans, FakeCollider, TargetTag, out hit2d ) ){
			if(hit2d){
				// The hit target needs at least two children.
				hit2d.transform.GetChild(1).gameObject.SetActive(true);
				OnDragDropRelease(gameObject);
			}
		}
	}

	public void OnDeactivate(){
		LousesController.MaxLevel++;
		PlayerPrefs.SetInt(PlayerPrefsConstants.OVERALL_LOUSES_PLAYED, LousesController.MaxLevel);
		Destroy(gameObject);
	}
}
