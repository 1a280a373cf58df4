/*
 * Drives the hair dryer. A delayed CreateIssues registers each child of the current animal's
 * DryHair object as a wound for WoundHealIndex and shows it. While the dryer is dragged, a probe
 * collider tests for TargetTag objects; once the dryer has moved more than PositionThreshold, it
 * calls DryHairController.Swipe on the touched patch. Pressing shows Wind and starts a looped
 * sound, and releasing hides and stops them unless a return tween exists. OnDeactivate hides the
 * dryer at its spawn point or tweens it back and destroys it.
 */
using UnityEngine;

public class HairDryerTool : BaseTool
{

    public float PositionThreshold;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
    public GameObject Wind;

    private Vector2 _lastPosition;
    private bool _isReturn;

    private AudioSource _hairDrySource;

    protected override void Awake()
    {
        base.Awake();
        Invoke("CreateIssues", 0.2f);
    }

    private void CreateIssues()
    {
        Transform hair = HealingProcess.Instance.GetCurrentAnimalData().DryHair.transform;
        for (int i = 0; i < hair.childCount; i++)
        {
            // The wound list for WoundHealIndex needs at least as many slots as DryHair has
            // children.
            HealingProcess.Instance.Wounds[WoundHealIndex].Wounds[i] = hair.GetChild(i);
        }
        hair.gameObject.SetActive(true);
    }

    public void FixedUpdate()
    {
        if (!mDragging)
            return;


        RaycastHit2D hit;
        // The hit test uses FakeTransform and FakeCollider, while the movement distance below is
        // measured on the dryer's own transform.
        if (!Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit))
        {
            return;
        }

        DryHairController hairPatch = hit.transform.GetComponent<DryHairController>();
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            hairPatch.Swipe(hit.transform, WoundHealIndex);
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

        if (_isReturn) return;
        if (LeanTween.isTweening(gameObject)) return;

        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        Wind.SetActive(true);
        OnDragDropStart();
        // The PlayLoop coroutine runs on this tool, so it ends if the dryer is disabled or
        // destroyed.
        StartCoroutine(SoundManager.Instance.PlayLoop("care_hairdryer"));
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        // In OnDeactivate this release runs before TweenPosition.Begin adds the component, so the
        // wind and the loop are stopped as the return begins.
        if (gameObject.GetComponent<TweenPosition>())
        {
            return;
        }

        Wind.SetActive(false);
        SoundManager.Instance.StopLoop();
    }

    protected void OnDeactivate()
    {

        Vector3 position = transform.position;
        if (position == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        transform.position = position;
        Collider.enabled = false;
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true)
      .AddOnFinished(OnMovingFinished);
        _isReturn = true;
    }

    private void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

}
