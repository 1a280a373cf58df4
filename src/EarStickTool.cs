/*
 * Ear stick that heals a wound by being held over it. While either of its two fake colliders
 * touches an object tagged TargetTag, an indicator fills over HoldTime seconds. At full, the
 * wound's collider is switched off, HealingProcess heals the wound and stars play. Leaving the
 * target resets the fill. OnDeactivate hides the tool if it sits at SpawnPosition; otherwise it
 * locks the home button and tweens the tool back before destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarStickTool : BaseTool
{
    public UIDragDropItem Tool;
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
        // Until the stick touches a target, _hitTime keeps following the current time, so the hold
        // counts from the first contact; _onTarget clears only on release.
        if (!_onTarget) { _hitTime = Time.time; }
        RaycastHit2D hit;
        if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) ||
            Physics2DExt.NGUICollisionByTag(FakeTransform2, FakeCollider2, TargetTag, out hit) && hit
            )
        {
            _onTarget = true;
            _woundTransform = hit.transform;
            // With a HoldTime of 1.5, 0.75 seconds on the wound gives a fill of 0.5, and Lerp caps
            // the fill at 1.
            Indicator.fillAmount = Mathf.Lerp(0.0f, 1, (Time.time - _hitTime) / HoldTime);
            if (Indicator.fillAmount > 0.99f)
            {
                // Switching off the hit collider stops later steps from detecting and healing the
                // same wound again.
                hit.collider.enabled = false;
                HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);
                GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
                StartCoroutine(DestroyStars(stars));
            }
            return;
        }
        // Off target, the timer restarts, so the fill begins from zero when the stick touches a
        // target again.
        _hitTime = Time.time;
        Indicator.fillAmount = 0f;

    }

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);
        _onTarget = false;

        if (_isReturn)
        {
            Collider.enabled = false;
        }
        if (GetComponent<TweenPosition>()) return;

        Indicator.fillAmount = 0f;

    }

    protected void OnDeactivate()
    {
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());

        Indicator.fillAmount = 0f;
        Vector3 pos = transform.position;
        if (pos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }

        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        transform.position = pos;
        Collider.enabled = false;
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        // _isReturn is set after the release call above, so it affects only releases that happen
        // later, keeping the collider off.
        _isReturn = true;
        
    }

    void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
}
