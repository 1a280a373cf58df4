/*
 * Lets a dragged trimming tool cut one hair at a time. On a TargetTag hit in its working zone it
 * hides the hair's sprite and collider, shows stars, opens the tray and launches a CutedHair that
 * carries the hair, heal index, sprite name and this tool. After each cut, _blocker stops further
 * cuts until ResetBlocker runs. OnDeactivate returns the tool to SpawnPosition and destroys it.
 */
using System.Collections;
using UnityEngine;

public class TrimmingTool : BaseTool
{
    public float PositionThreshold;
    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;

    public float FlyDuration;
    public GameObject CutedHairPrefab;

    private bool _isReturn;
    /// <summary>
    /// Set on each cut and cleared by ResetBlocker through Invoke. While it is set, FixedUpdate
    /// does nothing.
    /// </summary>
    private bool _blocker;

    private TrayScript _tray;


    public void ResetBlocker()
    {
        _blocker = false;
    }
    protected override void Awake() 
    {
        base.Awake();
        _tray = ToolsPositions.Instance.CaringTray;

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-enables the working zone each time the tool is enabled.
        WorkingZoneCollider.enabled = true;
    }

    /// <summary>
    /// Gives every object tagged TrimmingHair the current atlas and a random sprite, choosing index
    /// 0 or 1.
    /// </summary>
    private void ChangeHair()
    {
        var hairGameObjects = GameObject.FindGameObjectsWithTag("TrimmingHair");
        foreach (var hair in hairGameObjects)
        {
            var sprite = hair.GetComponent<UISprite>();
            sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
            sprite.spriteName = HealingProcess.Instance.HairSpriteNames[UnityEngine.Random.Range(0,2)];
        }
    }
    public void FixedUpdate()
    {
        if (!mDragging) return;
        if (_blocker) return;
        
        RaycastHit2D raycast;
        if (!Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, TargetTag, out raycast)) return;
            
         _blocker = true;
        // With StarsAnimTime 1, the next cut can happen 1.5 seconds later.
        Invoke("ResetBlocker", HealingProcess.Instance.StarsAnimTime+ 0.5f);
        // The sprite name is read before the hair's sprite is disabled and is passed on to the
        // CutedHair.
        var hairSpriteName = raycast.transform.GetComponent<TrimmingObject>().GetSpriteName();
        raycast.transform.GetComponent<BoxCollider2D>().enabled = false;
        var starsObj = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent,HealingProcess.Instance.StarsAnimation);
        starsObj.transform.position = raycast.transform.position;
        StartCoroutine(DestroyStars(starsObj));

        _tray.Open();
        var newHair = NGUITools.AddChild(ToolsPositions.Instance.CareToolParent, CutedHairPrefab);
        SoundManager.Instance.PlaySound("care_scissors" );
        newHair.transform.position = raycast.transform.position;
        newHair.GetComponent<CutedHair>().SetData(raycast.transform, WoundHealIndex, hairSpriteName, gameObject);
        // LeanTween.move targets a world position, so the cut hair flies to the world origin.
        LeanTween.move(newHair, Vector2.zero, FlyDuration);
      raycast.transform.GetComponent<BoxCollider2D>().enabled = false;
        raycast.transform.GetComponent<UISprite>().enabled = false;
        
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
        // After the stars end, this tool's own Sprite is disabled as well.
        Sprite.enabled = false;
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
            if (_isReturn) return;
            if (LeanTween.isTweening(gameObject)) return;
            LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
            OnDragDropStart();
        }
    }
    
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        // Cancelling stops a grab tween still running from the press.
        LeanTween.cancel(gameObject);
        if (_isReturn) Collider.enabled = false;
    }
    
    protected void OnDeactivate()
    {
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
