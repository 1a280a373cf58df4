/*
 * Turns a salve drop into the hand tool. The first physics step with the salve dragged over a
 * TargetTag object reveals that object's sprite from GameAtlas. It then places and activates
 * HandTool at this tool's enable position with the same WoundHealIndex. Finally it deactivates
 * this tool and updates the pain face. OnDeactivate ends the drag, tweens the tool to
 * SpawnPosition and destroys it.
 */
using UnityEngine;

public class SalveTool : BaseTool
{
	public float PositionThreshold;
	
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	
	public GameObject SalvePrefab;
	public Transform HandTool;
	public UIAtlas GameAtlas;
	
	private bool _isReturn;
	private Vector3 _origPos;
	private GameObject _hit;
	private int _times;
	
	private BoxCollider2D _spot;
	
	protected override void OnEnable()
	{
		base.OnEnable();		
		
		_origPos = transform.position;
	}
	
	public void FixedUpdate()
	{
		if (!mDragging) {
			return;
		}
		
		RaycastHit2D hit;
		
		if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) {
			return;
		}
		
		_hit = hit.transform.gameObject;
		
		// The spot's collider is switched off only while _times is below 2 and switched back on at
		// the end of this step. Otherwise _spot keeps the value it had before.
		if (_times < 2) {
			_spot = _hit.GetComponent<BoxCollider2D>();
			_spot.enabled = false;
		}
		
		var sprite = _hit.GetComponent<UISprite>();
		
		sprite.enabled = true;
		sprite.atlas = GameAtlas;
		sprite.MakePixelPerfect();
		
		// SetParent with false keeps the local values, so the world position and the 30-degree
		// tilt are then set explicitly.
		HandTool.SetParent(ToolsPositions.Instance.ToolParent.transform, false);
		HandTool.position = _origPos;
		HandTool.rotation = Quaternion.Euler(new Vector3(HandTool.eulerAngles.x,
		                                                 HandTool.eulerAngles.y, 30f));
		
		HandTool.GetComponent<SalveHandTool>().WoundHealIndex = WoundHealIndex;
		HandTool.gameObject.SetActive(true);
		
		Deactivate();
		
		Sprite.alpha = 0.01f;
		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());				
		
		// Restores the collider switched off above, so the spot can be hit again by later tag
		// checks such as SalveHandTool's.
		_spot.enabled = true;
	}
	
	protected override void OnPress(bool isPressed)
	{		
		base.OnPress(isPressed);
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);			
			return;
		}
		
		if (LeanTween.isTweening(gameObject)) {
			return;
		}
		
		if (_isReturn) {
			return;
		}
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		
		OnDragDropStart();

	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{		
		base.OnDragDropRelease(surface);
		
		LeanTween.cancel(gameObject);
	}
	
	protected void OnDeactivate()
	{
		HealingProcess.Instance.HomeButtonBlocker = true;
		OnDragDropRelease(gameObject);
		
		Collider.enabled = false;
		
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
			.AddOnFinished(OnMovingFinished);
		
		_isReturn = true;
	}
	
	private void OnMovingFinished ()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}
}
