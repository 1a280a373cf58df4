/*
 * Lets a dragged sponge scrub dirt: while its collider overlaps a TargetTag object, that object's
 * DirtScript.Swipe is called only if the sponge moved more than PositionThreshold since the last
 * overlapping step. A press tweens it by GrabOffset and tilts it to Rotation. Release cancels
 * tweens and clears the tilt unless a return tween is attached. OnDeactivate sends it back to
 * SpawnPosition and destroys it on arrival.
 */
using UnityEngine;

public class SpongeTool : BaseTool
{
    public float PositionThreshold;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public float Rotation;
    private Vector2 _lastPosition;
    private bool _isReturn;

    public void FixedUpdate()
    {
        if (!mDragging) return;
        RaycastHit2D raycast;
        if (Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out raycast))
        {
            var dirt = raycast.transform.GetComponent<DirtScript>();
            
            // _lastPosition only updates on overlapping steps, so a still sponge never swipes.
            // With threshold 0.01, a 0.02 move since the last contact counts.
            if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
            {
                dirt.Swipe(raycast.transform,WoundHealIndex);
            }

            _lastPosition = mTrans.position;
        }
    }
    
    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);
        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
        }
        else
        {
            if (LeanTween.isTweening(gameObject)) return;
            if (_isReturn) return;
            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
            gameObject.transform.localRotation = Quaternion.Euler(0,0,Rotation);
            OnDragDropStart();
        }
    }
    
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        // Cancelling stops a grab tween still running from the press.
        LeanTween.cancel(gameObject);
        if (_isReturn) Collider.enabled = false;

        if (GetComponent<TweenPosition>()) return;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    
    protected void OnDeactivate()
    {
        // Blocks the home button until OnMovingFinished clears it.
        HealingProcess.Instance.HomeButtonBlocker = true;

        StopDragging(gameObject);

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
