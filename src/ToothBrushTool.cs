/*
 * A draggable brush that cleans a tagged wound by moving over it. While it is dragged and touching
 * the target, each physics step that moved more than PositionThreshold counts as a swipe. A swipe
 * calls the wound's Swipe, adds SwipeAmount to the indicator and, at most once per FoamDelay,
 * spawns foam around the wound. OnDeactivate returns the tool to SpawnPosition and destroys it.
 */
using UnityEngine;

public class ToothBrushTool : BaseTool
{
	public GameObject FoamPrefab;
    public float FoamScale;
    public float FoamDelay;
    public float FoamHorisontalShift;
    public float FoamVerticalShift;
    public float PositionThreshold;
    public int FoamRate;
	public Vector3 GrabOffset;
	public float TweenTime;
    public BoxCollider2D Collider;
    public float Rotation;
    public UISprite Indicator;
    public GameObject IndicatorGameObject;
    public float SwipeAmount;
    
    private Vector2 _lastPosition;
	bool _isReturn;
    bool _blocker= false;

    public void FixedUpdate()
    {
        if (!mDragging) return;
        RaycastHit2D hit;
        if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit)) return;
        ToothBrushWound wound = hit.transform.GetComponent<ToothBrushWound>();
        // _lastPosition is updated on every step in contact, so each step's own movement must
        // exceed the threshold. A brush held still, or moved very slowly, makes no swipes.
        if (Vector2.Distance(mTrans.position,_lastPosition) > PositionThreshold)
        {
            if (!_blocker)
            {

                // The loop runs FoamRate + 1 times, so FoamRate 3 spawns four foam pieces, each
                // offset randomly within the shift ranges.
                for (int i = 0; i <= FoamRate; i++)
                {

                    GameObject foam = NGUITools.AddChild(ToolsPositions.Instance.CareToolParent, FoamPrefab);
                    Transform foamTransform = foam.transform;
                    foamTransform.localScale = new Vector3(FoamScale, FoamScale);
                    foamTransform.position = new Vector3(wound.transform.position.x + Random.Range(-FoamHorisontalShift, FoamHorisontalShift), wound.transform.position.y + Random.Range(-FoamVerticalShift, FoamVerticalShift));
                }

                // _blocker holds off new foam until ResetBlocker runs FoamDelay seconds later;
                // swipes and sound go on in the meantime.
                _blocker = true;
                Invoke("ResetBlocker", FoamDelay);
            }
            SoundManager.Instance.PlaySound("care_teethcleaning");
            wound.Swipe(hit.transform, WoundHealIndex, SwipeAmount);
            Indicator.fillAmount+=SwipeAmount;
            // Hides the indicator once it is full, while further swipes still call Swipe on the
            // wound.
            if (Indicator.fillAmount >= .99f) IndicatorGameObject.SetActive(false);
           
        }
        _lastPosition = mTrans.position;
    }
    public void ResetBlocker()
    {
        _blocker = false;
    }
    protected override void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		if (!isPressed) 
		{
			OnDragDropRelease(gameObject);
			return;
		}

	    // The tilt is applied on every press, even during a tween; release sets it back to zero
	    // unless the tool is returning.
	    gameObject.transform.localRotation = Quaternion.Euler(0,0,Rotation);
		if (LeanTween.isTweening(gameObject)) return;
		IndicatorGameObject.SetActive(true);

        PainFacesController.Instance.OpenMouth(true);
		// A returning tool still shows the indicator and opens the mouth but is neither lifted nor
		// dragged.
		if (_isReturn) return;
		LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
		OnDragDropStart();
	}
	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);
        IndicatorGameObject.SetActive(false);
        PainFacesController.Instance.OpenMouth(false);
        // Stops the lift tween in case the release comes before it ends.
        LeanTween.cancel(gameObject);
        if (_isReturn)	Collider.enabled = false;
		if (GetComponent<TweenPosition>()) return;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    protected void OnDeactivate()
	{
		// Unlike the spray, there is no spawn-position check here: the tool always animates back
		// and is destroyed.
		HealingProcess.Instance.HomeButtonBlocker = true;
		OnDragDropRelease(gameObject);
		Collider.enabled = false;
		TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
		_isReturn = true;
	}
	void OnMovingFinished()
	{
		HealingProcess.Instance.HomeButtonBlocker = false;
		Destroy(gameObject);

	}
}
