/*
 * Drives a draggable cloth that swipes targets tagged TargetTag. A press tweens it by GrabOffset,
 * tilts it to Rotation and starts a drag, and a release resets the tilt. While dragging, each
 * physics step tests FakeCollider2D for a hit and swipes it once the tool has moved far enough.
 * ShowShower swaps the cloth for a shower, and OnDeactivate destroys the tool after a short delay.
 */
using UnityEngine;

public class WashClothTool : BaseTool
{
    public float PositionThreshold;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public float Rotation;
    public int CompletedClothCounter;
    public GameObject ShowerPrefab;
	public Transform FakeTransform;
	public BoxCollider2D FakeCollider2D;
    
    private Vector2 _lastPosition;
    private bool _isReturn;
    private GameObject _shower;

	public static WashClothTool Instance;

	protected override void Awake ()
	{
		base.Awake();
		// Each Awake overwrites this static, so it refers to the most recently awakened tool.
		Instance = this;
	}

	public void FixedUpdate()
	{
		if (!mDragging)
		{
			return;
		}

		RaycastHit2D hit;
		if (!Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider2D, TargetTag, out hit))
		{
			return;
		}

		WashClothIssue issue = hit.transform.GetComponent<WashClothIssue>();
		// _lastPosition only updates on steps with a hit, so movement is measured from the last
		// position over a target. With PositionThreshold 0.1, moving 0.15 swipes and moving 0.05
		// does not.
		if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
		{
			issue.Swipe(hit.transform, WoundHealIndex);
		}

		_lastPosition = mTrans.position;
	}

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }

        // A press during the grab tween or after deactivation is ignored, so the offset is never
        // added twice.
        if (LeanTween.isTweening(gameObject))
        {
            return;
        }

        if (_isReturn)
        {
            return;
        }

        LeanTween.moveLocal(gameObject, mTrans.localPosition+GrabOffset, TweenTime);
        gameObject.transform.localRotation = Quaternion.Euler(0f,0f, Rotation);
        
        OnDragDropStart();
    }
    
    /// <summary>
    /// Mouse is released over the game object.
    /// </summary>
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        LeanTween.cancel(gameObject);
        if (_isReturn)
        {
            // After deactivation the collider is kept off on release.
            Collider.enabled = false;
        }

        // If a TweenPosition component is present, the tilt is left in place.
        if (GetComponent<TweenPosition>())
        {
            return;
        }

        gameObject.transform.localRotation=Quaternion.Euler(Vector3.zero);
        
    }

    protected void OnDeactivate()
    {
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        Collider.enabled = false;
        // After 0.3 seconds OnMovingFinished clears the home-button blocker and destroys the tool.
        Invoke("OnMovingFinished", 0.3f);
        _isReturn = true;
        // The shower rinses this tool's slot, so it is deactivated with the cloth.
        if (_shower) _shower.SendMessage("OnDeactivate");
    }

    private void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

    public void ShowShower()
    {
        StopDragging(gameObject);
        Collider.enabled = false;
        Sprite.enabled = false;
        
        GameObject shower = _shower = NGUITools.AddChild(ToolsPositions.Instance.CareToolParent, ShowerPrefab);
        shower.transform.localPosition = ShowerPrefab.transform.localPosition;

        GameObject[] targets = GameObject.FindGameObjectsWithTag(TargetTag);

        foreach (GameObject target in targets)
        {
            // Each target needs a child at index 0 with a UISprite, which is made visible here.
            target.transform.GetChild(0).GetComponent<UISprite>().enabled=true;
        }
    }
}
