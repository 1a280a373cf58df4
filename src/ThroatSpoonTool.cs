/*
 * Throat spoon drag tool: pressing opens the patient's mouth and starts the progress sound, and
 * holding the probe on a wound fills Indicator over HoldTime, then closes the mouth and heals the
 * wound. Leaving the target restarts the hold. Release closes the mouth and resets the flip and
 * indicator; OnDeactivate restores the pain face and either sends the tool home or hides it if it
 * is at spawn.
 */
using System.Collections;
using UnityEngine;

public class ThroatSpoonTool : BaseTool
{
    public UIDragDropItem Tool;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D FakeCollider;
    public Transform FakeTransform;
	public BoxCollider2D Collider;

    public static MagnifierTool Instance;

    public UISprite Indicator;
    public float HoldTime;

    bool _isReturn;

    float _hitTime;
    Transform _woundTransform;
    bool _onTarget;

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (!isPressed)
        {
            OnDragDropRelease(gameObject);

        }
        else
        {
			// The mouth opens on every press, even while the grab tween is still running.
			PainFacesController.Instance.OpenMouth(true);
            if (LeanTween.isTweening(gameObject)) return;

            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
            
            mTrans.localScale = new Vector2(1, -1);
            OnDragStart();
			SoundManager.Instance.PlaySound("healing_throatspoon_progress", true);

        }

    }

    public void FixedUpdate()
    {

        if(!mDragging) return;

        // Before the first contact each frame restarts the timer; after it, only frames off the
        // target do, since _onTarget is cleared only on release.
        if (!_onTarget)
        {
            _hitTime = Time.time;
            
        }
        
			RaycastHit2D hit;
			if (Physics2DExt.NGUICollisionByTag(FakeTransform, FakeCollider, TargetTag,out hit) && hit)
			{
                    _onTarget = true;
					_woundTransform = hit.transform;
                    // With HoldTime 2 and 1 s on the wound, the indicator is half full; past 0.99
                    // the wound heals.
                    Indicator.fillAmount = Mathf.Lerp(0, 1, (Time.time - _hitTime)/HoldTime);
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
				_hitTime = Time.time;
				Indicator.fillAmount = 0;
			}
        

    }

    protected override void OnDragDropRelease(GameObject go)
    {

        base.OnDragDropRelease(go);
		PainFacesController.Instance.OpenMouth(false);
        _onTarget = false;
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        // With a return tween attached, scale and indicator are left unchanged.
        if (GetComponent<TweenPosition>()) return;

        mTrans.localScale = new Vector2(1, 1);
        Indicator.fillAmount = 0;
    }

    protected void OnDeactivate()
    {
		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        Indicator.fillAmount = 0;
        Vector3 currPos = transform.position;
        // At spawn the tool is just hidden; otherwise the home button is blocked until the tween
        // ends.
        if (currPos == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;

        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        // Keeps the position from before the release so the return tween starts where the tool
        // was.
        transform.position = currPos;
        Collider.enabled = false;

        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        _isReturn = true;
    }

    void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }
    
    IEnumerator DestroyStars(GameObject stars) {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
   

}
