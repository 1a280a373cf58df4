/*
 * Ear-drops bottle that is held over an ear tagged TargetTag. While its fake collider stays on an
 * ear it has not yet treated, an indicator fills over HoldTime seconds and the ear's drop effect
 * follows the fill. When the indicator is full, the ear is marked done and stars play. The wadding
 * tool then appears at the bottle's original position, and the bottle hides its sprite and
 * collider and destroys itself 0.3 seconds later. OnDeactivate instead tweens the bottle home to
 * SpawnPosition, or just disables it if it is already there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarDropsTool : BaseTool
{

    public GameObject SpriteGameObject;
    public Transform MyTransform;
    public UIDragDropItem Tool;
    public Vector3 GrabOffset;
    public float TweenTime;
    public Transform FakeTransform;
    public BoxCollider2D FakeCollider;
    public BoxCollider2D Collider;
    public UISprite Indicator;
    public float HoldTime;
    public int WoundIndex;
    public float SpillRotation = 0;
    public float NormalRotation;

    public GameObject WaddingTool;

    private Transform _waddingTool;
    private Vector3 _origPos;
    private bool _onTarget;
    private float _hitTime;
    private Transform _treatedEar;
    private RedEarScript _redEar;
    private bool _firstTime = true;
    

    protected override void Awake()
    {
        base.Awake();
        _waddingTool = WaddingTool.transform;
        // _origPos is captured here and again on the first press; EarWaddingTool reads it through
        // GetOrigPos.
        _origPos = transform.position;
    }

    public Vector3 GetOrigPos()
    {
        return _origPos;
    }

    protected override void OnPress(bool isPressed)
    {
        if (_firstTime)
        {
            // The first press records the origin again, so it reflects where the tool sat when
            // first touched, not where it was at Awake.
            _origPos = transform.position;
            _firstTime = false;
        }
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }
        if (LeanTween.isTweening(gameObject)) return;
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        // The bottle sprite tilts to SpillRotation while held and goes back to NormalRotation on
        // release.
        SpriteGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, SpillRotation));
        OnDragStart();
        SoundManager.Instance.PlaySound("healing_nosedrop_taken");

    }

    public void FixedUpdate()
    {
        if (!mDragging) return;
        RaycastHit2D hit;
       
        if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit))
        {
            if (hit)
            {
                // An ear this bottle has already treated is skipped, and the code falls through to
                // the reset below.
                if (hit.transform != _treatedEar)
                {
                    if (!_onTarget)
                    {
                        _hitTime = Time.time;
                        _onTarget = true;
                    }
                    // Fill is the time on target divided by HoldTime, clamped to 0..1 by Lerp.
                    // With a HoldTime of 2, one second on the ear gives 0.5, and the ear receives
                    // Drop(0.5).
                    float value = Mathf.Lerp(0.0f, 1, (Time.time - _hitTime) / HoldTime);
                    Indicator.fillAmount = value;

                    RedEarScript redEar = hit.transform.GetComponent<RedEarScript>();
                    _redEar = redEar;
                    redEar.Drop(1-value);
                    if (Indicator.fillAmount > 0.99f)
                    {
                        redEar.Done();
                        // Clearing _onTarget means the next ear starts its hold from a fill of
                        // zero.
                        _hitTime = Time.time;
                        _treatedEar = hit.transform;
                        _onTarget = false;

                        GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
                        StartCoroutine(DestroyStars(stars));

                        // The wadding tool is reparented to the shared tool parent, keeping its
                        // local values, and then moved to where this bottle was first picked up.
                        _waddingTool.SetParent(ToolsPositions.Instance.ToolParent.transform, false);
                        _waddingTool.position = _origPos;
                        WaddingTool.SetActive(true);
                        Sprite.GetComponent<UISprite>().enabled = false;
                        GetComponent<BoxCollider2D>().enabled = false;

                        OnDragDropRelease(gameObject);
                        Invoke("OnMovingFinished", 0.3f);
                    }
                    return;
                }
            }
        }
        // Off target, the timer and indicator reset, and the last ear touched gets Drop(1), the
        // same value that a fill of zero gives.
        _hitTime = Time.time;
        if (_redEar)
        {
            _redEar.Drop(1);
        }
        Indicator.fillAmount = 0f;
    }

    protected override void OnDragDropRelease(GameObject go)
    {
        if (_onTarget)
        {
            _onTarget = false;
        }
        base.OnDragDropRelease(go);
        SpriteGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, NormalRotation));
        if (GetComponent<TweenPosition>()) return;

        Indicator.fillAmount = 0f;
    }

    protected void OnDeactivate()
    {
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        Indicator.fillAmount = 0f;
        Vector3 pos = transform.position;
        // A tool already at its spawn point is just hidden, without locking the home button or
        // tweening.
        if (pos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }

        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        // This restores the position read before StopDragging and the release, so the return tween
        // starts from where the tool was.
        transform.position = pos;
        Collider.enabled = false;
        interactable = false;
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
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
