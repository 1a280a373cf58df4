/*
 * Drag tool that heals a wound by being held over it. While dragging, each physics step tests
 * FakeCollider against objects tagged TargetTag, tilts the sprite on first contact, and fills
 * Indicator over HoldTime seconds. A full indicator heals the wound, plays stars and then destroys
 * the tool; leaving the wound or releasing resets the tilt and the fill. OnDeactivate tweens a
 * moved tool back to its spawn point and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class WaterGlassTool : BaseTool
{
    public GameObject SpriteGameObject;
    public UIDragDropItem Tool;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
    public UISprite Indicator;
    public float Speed;
    public float HoldTime;

	public int WoundIndex;

    public float SpillRotation;
    public float RotationTime;

    public float TreshholdRange;
    public StomachPillTool StomachPillTool;

    bool _onTarget = false;
    float _hitTime;

    float _rotation;
    Transform _woundTransform;
    Transform _transform;

    Transform _myWoundTransform;

    Vector3 _origPos;

    protected override void Awake()
    {
        base.Awake();
        IsTouched = true;
    }

    override protected void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        switch(HealingProcess.Instance.AnimalId)
        {
            case 3:
            case 6:
            case 7:
            case 8:
            case 9:
                // Negated on every press and every release, so for these animals the sign is
                // flipped only during a drag: 40 becomes -40 on press and 40 again on release.
                SpillRotation = -SpillRotation;
                break;
        }

        if (isPressed)
        {
            PainFacesController.Instance.OpenMouth(true);
            if (LeanTween.isTweening(gameObject))
            {
                // A press during a running grab tween does not start another drag.
                return;
            }
            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);

            OnDragStart();
        }
        else
        {
            OnDragDropRelease(gameObject);
        }
    }

    public void FixedUpdate()
    {
        if (!mDragging)
        {
            return;
        }

        RaycastHit2D wound;
        if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag, out wound) && wound)
        {
            if (!_onTarget)
            {
                LeanTween.cancel(SpriteGameObject);
                // Contact time is recorded only on entry, so the fill measures unbroken time on a
                // target.
                _hitTime = Time.time;
                LeanTween.rotate(SpriteGameObject, new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, SpillRotation), RotationTime);
                _onTarget = true;
            }
            _woundTransform = wound.transform;
            // Lerp clamps to the range 0 to 1; with a HoldTime of 2, one second on the wound gives
            // 0.5.
            Indicator.fillAmount = Mathf.Lerp(0, 1, (Time.time - _hitTime) / HoldTime);
            SoundManager.Instance.PlaySound("healing_teaandmilk_drink");
            if (Indicator.fillAmount > 0.99f)
            {
				// Disabling the collider stops later raycasts from hitting this wound again.
				wound.collider.enabled = false;
                // The heal uses StomachPillTool's WoundHealIndex, not this tool's WoundIndex.
                HealingProcess.Instance.HealWound(StomachPillTool.WoundHealIndex, _woundTransform);
                _hitTime = Time.time;
                _onTarget = false;
                var stars = NGUITools.AddChild(wound.transform.gameObject, HealingProcess.Instance.StarsAnimation);
                // After the stars finish, the coroutine also destroys this tool.
                StartCoroutine(DestroyStars(stars));
            }

            return;
        }

        if (_onTarget)
        {
            LeanTween.cancel(SpriteGameObject);
            
            LeanTween.rotate(SpriteGameObject, Vector3.zero, RotationTime);
            _onTarget = false;
        }

        // Off target, the timer restarts on every step, so time spent earlier on a wound is lost.
        _hitTime = Time.time;
        Indicator.fillAmount = 0.0f;
    }

    override protected void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);
        PainFacesController.Instance.OpenMouth(false);

        // Once OnDeactivate has started a return tween, later releases leave the sprite and the
        // indicator as they are.
        if (GetComponent<TweenPosition>())
        {
            return;
        }

        if (_onTarget)
        {
            _onTarget = false;
        }

        LeanTween.cancel(SpriteGameObject);
        LeanTween.rotate(SpriteGameObject, Vector3.zero, 0);
        SpriteGameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        Indicator.fillAmount = 0.0f;
    }

    protected void OnDeactivate()
    {
        Indicator.fillAmount = 0.0f;

        var pos = transform.position;
        // A tool still at its spawn point is hidden without a return trip.
        if (pos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }

        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
		OnDragDropRelease(gameObject);
        // Puts the tool back at the position read before the release calls, so the return tween
        // starts from where the tool was.
        transform.position = pos;
        LeanTween.cancel(gameObject);
        // Blocks input while the tool returns; HomeButtonBlocker stays set until OnMovingFinished
        // clears it.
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
        Destroy(gameObject);
    }
}
