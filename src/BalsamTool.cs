/*
 * Drives a draggable balsam applicator. While it is dragged, each physics step tests its collider
 * against objects tagged TargetTag. Once the tool has moved far enough, it calls Swipe on the
 * touched BalsamIssutObject. Pressing tweens the tool by GrabOffset, tilts it, shows its sprite
 * and lights the first child of each active tagged target. Releasing undoes this unless a return
 * tween has been added. OnDeactivate sends the tool back to SpawnPosition and blocks the home
 * button until the tween ends, then destroys it, which also removes the Bottle created shortly
 * after enable.
 */
using UnityEngine;

public class BalsamTool : BaseTool {

    public float PositionThreshold;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;                               
    public float Rotation;

    public GameObject Bottle;
    public GameObject BottlePrefab;

    public GameObject ToolParent;

    private Vector2 _lastPosition;
    private bool _isReturn;                                     

    private GameObject[] _highlights;

    protected override void Awake()
    {
        base.Awake();
        ToolParent = ToolsPositions.Instance.CareToolParent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The bottle is created 0.1 s later, not during OnEnable. SetBottle adds one only when
        // Bottle is unset or already destroyed, so only one bottle exists at a time.
        Invoke("SetBottle", 0.1f);
    }

    public void FixedUpdate()
    {
        if (!mDragging)
            return;

        RaycastHit2D hit;
        if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit))
        {
            return;
        }

        BalsamIssutObject script = hit.transform.GetComponent<BalsamIssutObject>();
        // _lastPosition only advances on steps that touch a target, and z is dropped in the
        // comparison. With PositionThreshold 0.05, a move of 0.08 since the last contact swipes
        // and a move of 0.03 does not.
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            script.Swipe(hit.transform, WoundHealIndex);
        }
        _lastPosition = mTrans.position;
    }

    private void SetBottle()
    {
        if (!Bottle)
        {
            Bottle = NGUITools.AddChild(ToolParent, BottlePrefab);
            Bottle.transform.localPosition = mTrans.localPosition;
        }
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }

        if (LeanTween.isTweening(gameObject)) return;
        if (_isReturn) return;

        Sprite.gameObject.SetActive(true);
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        gameObject.transform.localRotation = Quaternion.Euler(0, 0, Rotation);
        OnDragDropStart();
        CustomHighlight(true);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        LeanTween.cancel(gameObject);
        // Once the return has started, each release keeps the collider switched off.
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        // TweenPosition.Begin in OnDeactivate adds this component, so once a return has begun the
        // rotation, highlights and sprite are left as they are.
        if (gameObject.GetComponent<TweenPosition>())
        {
            return;
        }
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        CustomHighlight(false);
        Sprite.gameObject.SetActive(false);
    }


    protected void OnDeactivate()
    {
        SoundManager.Instance.PlaySound("care_balsam_completed", true, false, false, 1f);
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        Collider.enabled = false;
        // The collider is disabled before the tween starts and _isReturn is set right after, so
        // presses during the return are ignored by OnPress.
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
      .AddOnFinished(OnMovingFinished);
        _isReturn = true; 
 }

    private void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

    private void CustomHighlight(bool state)
    {
        // Re-queries the tagged objects on every call, so targets created after an earlier press
        // are included. Each one must have at least one child, and that child's active state is
        // set.
        _highlights = GameObject.FindGameObjectsWithTag(TargetTag);
        foreach (GameObject hl in _highlights)
        {
            hl.transform.GetChild(0).gameObject.SetActive(state);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Also runs when OnMovingFinished destroys the tool, so the bottle is removed together
        // with it.
        Destroy(Bottle);
    }

}
