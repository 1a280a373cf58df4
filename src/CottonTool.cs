/*
 * Cotton wad tool that, while dragged over objects tagged TargetTag, calls BruiseScript.Swipe
 * whenever it has moved more than PositionThreshold since the previous physics step on the target.
 * On its first enable it spawns a bottle sprite beside itself under the shared tool parent; later
 * enables pick a random wad sprite instead. OnDeactivate locks the home button, tweens the tool
 * back to SpawnPosition and destroys it when the tween finishes. Disabling the tool destroys the
 * bottle.
 */
using UnityEngine;

public class CottonTool : BaseTool
{
    public static CottonTool Instance;
    public float PositionThreshold;

    public Vector3 Offset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public GameObject Bottle;
    public Vector3 BottlePosition;
    public GameObject BottlePrefab;
    public GameObject ToolParent;


    private bool _isReturn;
    private Vector2 _lastPosition;
    private int _wadIndex = 1;
    private UISprite _bottleSprite;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        ToolParent = ToolsPositions.Instance.ToolParent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Invoke("SetBottle", 0.1f);
    }

    private void SetBottle()
    {
        if (!Bottle)
        {
            Bottle = NGUITools.AddChild(ToolParent, BottlePrefab);
            Bottle.transform.localPosition = mTrans.localPosition + BottlePosition;
            _bottleSprite = Bottle.GetComponent<UISprite>();
            _bottleSprite.spriteName =  WoundsGenerationSystem.Instance.WoundsList[ToolId].ToolSprites[CustomizationController.Instance.SpriteIndexes[ToolId]];
        }
        else
        {
            // Random.Range with int bounds excludes the maximum, so the wad index is 1, 2 or 3.
            _wadIndex = Random.Range(1, 4);
           Sprite.GetComponent<SetWad>().SetWadSprite(_wadIndex);
        }
    }




    public void FixedUpdate()
    {
        if (!mDragging) return;
        RaycastHit2D hit;
        if (!Physics2DExt.NGUICollisionByTag(mTrans, (BoxCollider2D)mCollider2D, TargetTag, out hit)) return;
        BruiseScript bruise = hit.transform.GetComponent<BruiseScript>();
        // A swipe counts only when the wad has actually moved. With a PositionThreshold of 0.01, a
        // step of 0.005 world units is ignored, and _lastPosition still updates, so slow movement
        // never adds up to a swipe.
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            bruise.Swipe(hit.transform, _wadIndex);
        }
        _lastPosition = mTrans.position;
    }

    protected override void OnPress(bool isPressed)
    {
        // While the tool is returning, the press is forwarded as not pressed, so the base class
        // never starts a drag, and the event is handled as a release.
        base.OnPress(isPressed & !_isReturn);
        if (!isPressed | _isReturn)
        {
            OnDragDropRelease(gameObject);
            return;
        }
        // A press during a running LeanTween move is ignored, so the grab offset is not applied
        // twice.
        if (LeanTween.isTweening(gameObject)) return;
        if (_isReturn)
        {
            return;
        }

        LeanTween.moveLocal(gameObject, mTrans.localPosition + Offset, TweenTime);
        OnDragDropStart();
    }
    

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(go);

        if (_isReturn)
        {
            // Once the return has started, the collider stays off so the tool can't be grabbed
            // again before it is destroyed.
            Collider.enabled = false;
        }
        if (GetComponent<TweenPosition>()) return;

    }


    protected void OnDeactivate()
    {
        HealingProcess.Instance.HomeButtonBlocker = true;
        _isReturn = true;
        Collider.enabled = false;
        // The tween runs in world space from the current position; OnMovingFinished then unlocks
        // the home button and destroys the tool.
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        if (ScenarioScript.Instance.IsScenario)
        {
            if (ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step2)
            {
                // In scenario step 2, the education flow is blocked while the tool returns.
                ScenarioEducationScript.IsBlocked = true;
            }
        }
    }

    void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Destroy(Bottle);
    }

    protected override void Customize()
    {
        base.Customize();
        if (Bottle)
        {
            Bottle.GetComponent<UISprite>().spriteName = WoundsGenerationSystem.Instance.WoundsList[ToolId].ToolSprites[CustomizationController.Instance.SpriteIndexes[ToolId]];
        }
    }

}
