/*
 * Cotton wadding that finishes the ear treatment when dropped on a target. Every release sends it
 * back to the ear-drops bottle's original position after 0.1 seconds. A release whose working zone
 * overlaps an object tagged TargetTag places a badge there, heals the wound using the drops tool's
 * heal index, plays stars and updates the pain face. It then destroys the tool 0.3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EarWaddingTool : BaseTool
{
    public GameObject BadgePrefab;
    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;
    public static EarWaddingTool Instance;
    public Vector3 GrabOffset;
    public float TweenTime;
    public EarDropsTool EarDropsTool;



    private bool _blocker;

    protected override void Awake()
    {
        base.Awake();
        // It is marked as touched up front, so pressing it never logs the base touch analytics
        // event.
        IsTouched = true;
        Instance = this;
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
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragDropStart();
    }

 
    

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(gameObject);
        Invoke("GetBack", 0.1f);
        RaycastHit2D hit;
        // The non-short-circuit & runs the collision query even while blocked. _blocker stays set
        // for 0.7 seconds, so another release in that window does nothing.
        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out hit) & !_blocker)
        {
            _blocker = true;
            Invoke("ResetBlocker", 0.7f);
            hit.collider.enabled = false;
          
            GameObject badge = NGUITools.AddChild(HealingProcess.Instance.GetCurrentWoundParent().gameObject, BadgePrefab);
            badge.transform.position = hit.transform.position;
            badge.GetComponent<UIWidget>().alpha = 1f;
            Transform badgeTransform = badge.transform;
            // The badge is set to half scale and takes the wound's local rotation so that it lies
            // over the wound.
            badgeTransform.localScale = new Vector3(0.5f, 0.5f);
            badgeTransform.localEulerAngles = hit.transform.localEulerAngles;
            HealingProcess.Instance.HealWound(EarDropsTool.WoundHealIndex, hit.transform);
            GameObject stars = NGUITools.AddChild(hit.transform.gameObject, HealingProcess.Instance.StarsAnimation);
            StartCoroutine(DestroyStars(stars));
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
            OnDeactivate();
        }
    }

    public void GetBack()
    {
        transform.position = EarDropsTool.GetOrigPos();
    }

    void ResetBlocker()
    {
        _blocker = false;
    }

    protected void OnDeactivate()
    {
        Invoke("HideTool", 0.3f);
    }

    void HideTool()
    {
        Destroy(gameObject);
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }
}
