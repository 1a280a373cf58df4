/*
 * A draggable spray tool that heals a wound when it is held over a tagged target until an
 * on-screen indicator fills. OnPress lifts the tool by GrabOffset and starts the drag. FixedUpdate
 * then tests each physics step whether the fake collider touches the target. While it does,
 * Indicator.fillAmount grows over HoldTime and the PshikPshik coroutine flashes the spray sprite
 * and plays sounds. Past a fill of 0.99 the wound is healed, its collider is disabled and stars
 * appear. OnDeactivate sends the tool back to SpawnPosition and destroys it when that tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ThroatSprayTool : BaseTool
{
    public UIDragDropItem Tool;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
    public BoxCollider2D Collider;
    public static MagnifierTool Instance;
    public  UISprite Indicator;
    public float HoldTime;
    public GameObject Pshik;
    public UISprite PshikSprite;
    public float PshikTime;
    bool _pshiking = false;
    bool _isReturn;
    float _hitTime;
    Transform _woundTransform;
    bool _onTarget;
    Transform _myTransform;


    protected override void OnEnable()
    {
        base.OnEnable();
        // Hides the spray sprite almost at once with a tween from 1 to 0.01 lasting 0.01 seconds;
        // release uses the same call.
        LeanTween.value(Pshik, SetAlpha, 1, 0.01f, 0.01f);
        _myTransform = transform;
        // Animals 3, 6 and 7 get Y set to zero, and every other id gets Y set to 180. Z becomes
        // zero in every case because each Vector3 is built from two values.
        switch (HealingProcess.Instance.AnimalId)
        {
            case (3):
                {
                    Quaternion tempQ = _myTransform.rotation;
                    // The X angle is kept.
                    _myTransform.rotation = Quaternion.Euler( new Vector3(tempQ.eulerAngles.x, 0));
                    break;
                }
            case (6):
                {

                    Quaternion tempQ = _myTransform.rotation;
                    _myTransform.rotation = Quaternion.Euler( new Vector3(tempQ.eulerAngles.x, 0));

                    break;
                }
            case (7):
                {

                    Quaternion tempQ = _myTransform.rotation;
                    _myTransform.rotation = Quaternion.Euler( new Vector3(tempQ.eulerAngles.x, 0));

                    break;
                }
            default:
                {
                    _myTransform.rotation = Quaternion.Euler(new Vector3(_myTransform.eulerAngles.x, 180));
                    break;
                }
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
        PainFacesController.Instance.OpenMouth(true);
        // The mouth opens before this check, so a press during a running tween still opens it but
        // neither lifts the tool nor starts a drag.
        if (LeanTween.isTweening(gameObject)) return;
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragStart();

    }

    public void FixedUpdate()
    {
        if (!mDragging) return;
        // While the tool is off target, _hitTime follows the clock, so the hold is timed from the
        // first step on target, where the fill starts at 0.
        if (!_onTarget) _hitTime = Time.time;
        RaycastHit2D hit;
        if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out hit) && hit)
        {
                _onTarget = true;
            _woundTransform = hit.transform;
            // Example: with HoldTime 2, one second on target gives a fill of 0.5. Lerp clamps, so
            // the fill stays at 1 after HoldTime.
            Indicator.fillAmount = Mathf.Lerp(0f, 1f, (Time.time - _hitTime) / HoldTime);
            // Started by name so that StopCoroutine("PshikPshik") can halt it; _pshiking stops a
            // second copy from starting while one runs.
            if (!_pshiking) StartCoroutine("PshikPshik");
            if (Indicator.fillAmount > 0.99f)
            {
                PainFacesController.Instance.OpenMouth(false);
                hit.collider.enabled = false;
                HealingProcess.Instance.HealWound(WoundHealIndex, _woundTransform);
                var stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
                StartCoroutine(DestroyStars(stars));
            }
           
        }
        else
        {
            // Off target the spray stops and hides, and the timer and indicator restart, so
            // progress does not carry over between visits.
            StopCoroutine("PshikPshik");
            _pshiking = false;
            SetAlpha(0f);
            _hitTime = Time.time;
            Indicator.fillAmount = 0f;
        }
    }
    public void SetAlpha(float alpha)
    {
        PshikSprite.alpha = alpha;
    }
    public IEnumerator PshikPshik()
    {
        _pshiking = true;
        SoundManager.Instance.PlaySound("healing_spraySfx");
        // Each pair of tweens fades the sprite in over half of PshikTime, then fades it out over
        // the other half after that delay. The 1.5 × PshikTime wait adds a gap, so PshikTime 0.4
        // gives 0.2 s in, 0.2 s out and 0.2 s of pause.
        LeanTween.value(Pshik, SetAlpha, 0.01f, 1f, PshikTime / 2);
        LeanTween.value(Pshik, SetAlpha, 1f, 0.01f, PshikTime / 2).setDelay(PshikTime / 2);
        yield return new WaitForSeconds(PshikTime * 1.5f);
        LeanTween.value(Pshik, SetAlpha, 0.01f, 1f, PshikTime / 2);
        LeanTween.value(Pshik, SetAlpha, 1f, 0.01f, PshikTime / 2).setDelay(PshikTime / 2);
        SoundManager.Instance.PlaySound("healing_spraySfx");
        yield return new WaitForSeconds(PshikTime * 1.5f);
        LeanTween.value(Pshik, SetAlpha, 0.01f, 1f, PshikTime / 2);
        LeanTween.value(Pshik, SetAlpha, 1f, 0.01f, PshikTime / 2).setDelay(PshikTime / 2);
        SoundManager.Instance.PlaySound("healing_spraySfx");
        // Cleared as soon as the third puff is scheduled, so while the tool stays on target
        // FixedUpdate can start a new cycle as that puff fades.
        _pshiking = false;
    }
    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);
        PainFacesController.Instance.OpenMouth(false);
        _onTarget = false;
        if (_isReturn) Collider.enabled = false;
        // During the return tween the indicator and spray are left as they are.
        if (GetComponent<TweenPosition>()) return;
        Indicator.fillAmount = 0f;
        StopCoroutine("PshikPshik");
        LeanTween.value(Pshik, SetAlpha, 1, 0.01f, 0.01f);
    }
    protected void OnDeactivate()
    {
        PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        Indicator.fillAmount = 0f;
        Vector3 position = transform.position;
        // A tool still at its spawn position is only hidden, with no return tween and no
        // home-button block.
        if (position == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        // This stays true until OnMovingFinished clears it at the end of the return.
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);

        // Puts back the position saved before StopDragging and the release, so the return tween
        // starts from there.
        transform.position = position;
        Collider.enabled = false;
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        // Set only after the release above, so that call did not take the returning branch.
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
