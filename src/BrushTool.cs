/*
 * Drives a brush that, while dragged over objects tagged TargetTag, scrubs them through
 * BadTeethScript.Swipe and scatters foam sprites under the TeethHealingProcess object. A press
 * grabs the brush with a short tween and tilt. A release hides the brush and puts it back at the
 * position it had on its first press. OnDeactivate sends it home and destroys it. _isReturn is set
 * only by OnDeactivate; once set, it blocks new grabs and makes later releases disable the
 * collider.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BrushTool : TeethTool
{
	public int WoundHealIndex;
	
	public float PositionThreshold;
	public float SwipeAmount;
	
	public Vector3 GrabOffset;
	public float TweenTime;
	public BoxCollider2D Collider;
	public float GrabRotation;
	
	public GameObject FoamPrefab;
	public float FoamShift;
	public float FoamScale;
	public float FoamRate;
	
	public BoxCollider2D FakeCollider;
	public Transform FakeTransform;
	
	private Vector2 _lastPosition;
	private bool _isReturn;
	private Vector3 _origPos;
	
	private Transform _myTransform;
	
	private bool _firstTime = true;

	protected override void Awake()
	{
		base.Awake();		
		_myTransform = transform;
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
		
		var teeth = hit.transform.GetComponent<BadTeethScript>();		
		
		// Swipes only when the brush has moved more than PositionThreshold since the last physics
		// step that hit a tooth; steps without a hit return early and leave _lastPosition
		// unchanged.
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold) {
			teeth.Swipe(hit.transform, WoundHealIndex, SwipeAmount, TeethHealingProcess.Instance.gameObject);
			
			// A FoamRate of 2.0 rounds to 2, and the inclusive loop makes 3 foams; 0.6 rounds to 1
			// and makes one; 0.4 rounds to 0 and makes one with a 40% chance per swipe.
			if (Mathf.Round(FoamRate) > 0) {
				for (int i = 0; i <= FoamRate; i++) {
					CreateFoam(hit.transform.position);
				}
			} else if (Random.value < FoamRate) {
				CreateFoam(hit.transform.position);				
			}
		}
		
		_lastPosition = mTrans.position;
	}

	public void CreateFoam(Vector3 pos)
	{
		var foam = NGUITools.AddChild(TeethHealingProcess.Instance.gameObject, FoamPrefab);
		
		var t = foam.transform;
		// The two-argument Vector3 leaves z at 0 for both scale and position, and each of x and y
		// is jittered by up to FoamShift.
		t.localScale = new Vector3(FoamScale, FoamScale);
		t.position = new Vector3(pos.x + Random.Range(-FoamShift, FoamShift),
		                         pos.y + Random.Range(-FoamShift, FoamShift));
	}
	
	protected override void OnPress(bool isPressed)
	{		
		base.OnPress(isPressed);
		
		if (!isPressed) {
			OnDragDropRelease(gameObject);			
			return;
		}
	
		// The first press fixes both the spawn position and the return position to where the brush
		// sits at that moment.
		if (_firstTime) {
			_firstTime = false;
			SpawnPosition = _origPos = transform.position;	
		}
		
		if (LeanTween.isTweening(gameObject)) {
			return;
		}
		
		if (_isReturn) {
			return;
		}
		
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		_myTransform.rotation = Quaternion.Euler(new Vector3(_myTransform.eulerAngles.x,
		                                                     _myTransform.eulerAngles.y, GrabRotation));
		
		OnDragDropStart();
	}
	
	protected override void OnDragDropRelease(GameObject surface)
	{		
		base.OnDragDropRelease(surface);
		
		// The base release also schedules TeethTool's DelayedToSpawn at 0.05 s. Here the brush is
		// tilted to 33 degrees and made invisible until GetBack restores its position and opacity
		// at 0.1 s.
		_myTransform.rotation = Quaternion.Euler(new Vector3(_myTransform.eulerAngles.x,
		                                                     _myTransform.eulerAngles.y, 33f));
		Sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		Invoke("GetBack", 0.1f);
		LeanTween.cancel(gameObject);	
		
		if (_isReturn) {
			Collider.enabled = false;
		}
		
		if (GetComponent<TweenPosition>()) {
			return;
		}
		
		mTrans.position = SpawnPosition;
	}
	
	protected void OnDeactivate()
	{
		// Ends any drag first (where it is), then tweens back to _origPos and destroys itself on
		// arrival; a brush never pressed is still there.
		var pos = transform.position;
		if (_firstTime) _origPos = pos;
		OnDragDropRelease(gameObject);
		// Puts the brush back where it was before the release snapped it to SpawnPosition, so the
		// return tween starts from there.
		transform.position = pos;
		HealingProcess.Instance.HomeButtonBlocker = true;
		Collider.enabled = false;
		
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration,
		                    _origPos, true).AddOnFinished(OnMovingFinished);
		
		_isReturn = true;
	}
	
	private void OnMovingFinished ()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);
	}
	
	public void GetBack()
	{
		transform.position = _origPos;
		Sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
