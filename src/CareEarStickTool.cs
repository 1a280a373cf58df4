/*
 * Implements a hold-to-clean tool. While it is dragged, two probe colliders test for objects
 * tagged TargetTag, and keeping either probe on a target fills Indicator over HoldTime seconds. A
 * full indicator disables the target's collider, reports the target to HealingProcess.TakeCare and
 * plays a stars animation that is destroyed after StarsAnimTime. OnDeactivate hides the tool if it
 * is already at SpawnPosition; otherwise it tweens the tool back, blocking the home button until
 * the tool is destroyed.
 */
using System.Collections;
using UnityEngine;

public class CareEarStickTool : BaseTool
{
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
    public BoxCollider2D FakeCollider2;
    public Transform FakeTransform2;
    public BoxCollider2D Collider;

    public static MagnifierTool Instance;
    public UISprite Indicator;
    public float Speed;
    public float HoldTime;

    private bool _isReturn;

    private float _hitTime;
    private Transform _woundTransform;
    private bool _onTarget;

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }
        if (LeanTween.isTweening(gameObject)) return;
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragStart();
    }

    public void FixedUpdate()
    {
        if (!mDragging) return;
        // _hitTime marks the start of the current contact. It is reset on every step without a
        // hit, so the elapsed time counts only unbroken contact.
        if (!_onTarget)
        {
            _hitTime = Time.time;
        }
        RaycastHit2D hit;
        // The second probe is tested only when the first misses, and its result then replaces hit.
        if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) ||
          (Physics2DExt.NGUICollisionByTag(FakeTransform2, FakeCollider2, TargetTag, out hit) && hit))
        {
            _onTarget = true;
            _woundTransform = hit.transform;
            // Lerp clamps the ratio: with HoldTime 2, one second of contact gives 0.5, and
            // anything past two seconds gives 1.
            Indicator.fillAmount = Mathf.Lerp(0, 1, (Time.time - _hitTime) / HoldTime);
            // With HoldTime 2, this fires once about 1.98 s of contact have passed.
            if (Indicator.fillAmount > 0.99f)
            {
                hit.collider.enabled = false;
                HealingProcess.Instance.TakeCare(WoundHealIndex, _woundTransform);
                GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
                StartCoroutine(DestroyStars(stars));
            }
        }
        else
        {
            _hitTime = Time.time;
            Indicator.fillAmount = 0;
        }
    }

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);
        _onTarget = false;
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        if (gameObject.GetComponent<TweenPosition>())
        {
            return;
        }
        // Skipped while a return tween component exists; otherwise dropping the tool empties the
        // indicator.
        Indicator.fillAmount = 0;
    }


    protected void OnDeactivate()
    {
        Indicator.fillAmount = 0;
        Vector3 position = transform.position;
        // Vector3 equality allows a tiny tolerance, so a tool resting at its spawn point is simply
        // deactivated instead of tweened.
        if (position == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        // Reapplies the position captured before StopDragging and OnDragDropRelease, so the return
        // tween starts from where the tool was.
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

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
}
