/*
 * Makes a cut piece of hair draggable: pressing opens the caring tray and starts a drag, and
 * releasing closes the tray. If the working zone then overlaps an object tagged TargetTag, the
 * piece reports its stored wound once to HealingProcess.TakeCare. It then disables the zone
 * collider, re-shows the trimming tool's sprite and destroys itself 0.1 s later. SetData supplies
 * the reported transform, index, sprite and tool.
 */
using UnityEngine;

public class CutedHair : UIDragDropItem {

    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;                                                                  
    public string TargetTag;

    public GameObject TrimmingTool;

    private TrayScript _tray;
    private int _woundInd;

    private Transform _hit;

    private bool _healed;

	// Use this for initialization
	protected override void Awake () {
        base.Awake();
        _tray = ToolsPositions.Instance.CaringTray;
	}
	
    /// <summary>
    /// woundInd is the care step index that is passed to TakeCare, and hit is the transform that
    /// gets reported with it.
    /// </summary>
    public void SetData(Transform hit, int woundInd, string spriteName, GameObject trimmingTool)
    {
        _hit = hit;
        _woundInd = woundInd;
        UISprite sprite = GetComponent<UISprite>();
        sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
        sprite.depth = 32;
        transform.localScale = Vector3.one * 2;
        TrimmingTool = trimmingTool;
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }

        // The tray opens on every press, even when a running tween keeps the drag from starting.
        _tray.Open();
        if (LeanTween.isTweening(gameObject)) return;
        OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(gameObject);
        _tray.Close();

        RaycastHit2D hit;
        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit))
        {
            // _healed keeps the report to a single call even if the piece is released over the
            // zone again before it is destroyed. This early return also skips cancelling its
            // tween.
            if (_healed) return;
            HealingProcess.Instance.TakeCare(_woundInd, _hit);
            _healed = true;
            WorkingZoneCollider.enabled = false;
            // Unity's null check is false for a tool that has been destroyed, so that case is
            // skipped too.
            if (TrimmingTool)
            {
                TrimmingTool.GetComponent<UISprite>().enabled = true;
            }
            Invoke("HideTool", 0.1f);
        }
        LeanTween.cancel(gameObject);
    }

    private void HideTool()
    {
         Destroy(gameObject);
    }
}
