/*
 * Bandage tool that lays a bandage prefab over each FakeTag spot 0.2 seconds after it is enabled.
 * Prefabs load from Resources by animal folder and spot index. While dragging, FixedUpdate tests
 * the tool's collider against TargetTag and calls Swipe on the hit bandage whenever the tool has
 * moved more than PositionThreshold since the last colliding frame. HealBroke takes one of the
 * placed bandages and spawns an opaque, untagged, non-colliding copy at the matching spot, then
 * heals that spot. OnDeactivate blocks the home button and tweens the tool back to SpawnPosition.
 * It destroys the tool when the tween ends, and _isReturn refuses new grabs in the meantime.
 */
using UnityEngine;

public class BandageTool : BaseTool
{
    public float PositionThreshold;

    public Vector3 GrabOffset;
    public float TweenTime;

    public BoxCollider2D Collider;
    public string FakeTag;
    public string[] PrefabsFolderName;

    private Vector2 _lastPosition;
    private bool _isReturn;

    public static BandageTool Instance;

    /// <summary>
    /// GetWounds replaces _spots, but _bandages keeps three entries, so at most three FakeTag spots
    /// fit.
    /// </summary>
    GameObject[] _spots = new GameObject[3];
    GameObject[] _bandages = new GameObject[3];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable schedules another placement pass 0.2 seconds later, and that pass searches
        // for FakeTag objects at that moment.
        Invoke("GetWounds", 0.2f);
    }

    private void GetWounds()
    {
        AnimalData activeAnimalData = HealingProcess.Instance.GetCurrentAnimalData();

        _spots = GameObject.FindGameObjectsWithTag(FakeTag);

        for (var i = 0; i < _spots.Length; i++)
        {
            GameObject spot = _spots[i];

            // For AnimalId 2 and i 0 this loads "Bandages/" + PrefabsFolderName[2] + "/Band0". The
            // order returned by FindGameObjectsWithTag decides which Band index goes on which
            // spot.
            var path = "Bandages/" + PrefabsFolderName[HealingProcess.Instance.AnimalId] + "/Band" + i;
            var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;

            GameObject bandage = NGUITools.AddChild(activeAnimalData.WoundParent.gameObject, prefab);
            // The spot's local position is copied directly into WoundParent's local space.
            bandage.transform.localPosition = spot.transform.localPosition;
            _bandages[i] = bandage;
        }
    }

    public void HealBroke(GameObject bandage)
    {
        // bandage must be one made in GetWounds. Otherwise IndexOf gives -1, which matches no prefab
        // or spot.
        int index = System.Array.IndexOf(_bandages, bandage);

        // This builds the same path as GetWounds for this index, so the healed copy comes from the
        // same prefab as the bandage it replaces.
        var path = "Bandages/" + PrefabsFolderName[HealingProcess.Instance.AnimalId] + "/Band" + index;
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;

        GameObject healedWound = NGUITools.AddChild(HealingProcess.Instance.GetCurrentAnimalData().WoundParent.gameObject, prefab);
        // Clearing the tag keeps tag-based lookups from finding the healed copy.
        healedWound.tag = "Untagged";

        healedWound.transform.localPosition = _spots[index].transform.localPosition;
        healedWound.GetComponent<BandageObjectScript>().Sprite.alpha = 1f;
        // Without a collider, the copy cannot be hit by the drag test in FixedUpdate.
        healedWound.GetComponent<BoxCollider2D>().enabled = false;

        HealingProcess.Instance.HealWound(WoundHealIndex, _spots[index].transform);
    }

    public void FixedUpdate()
    {
        if (!mDragging)
        {
            return;
        }

        RaycastHit2D hit;
        if (!Physics2DExt.NGUICollisionByTag(mTrans, Collider, TargetTag, out hit))
        {
            return;
        }

        BandageObjectScript bandage = hit.transform.GetComponent<BandageObjectScript>();

        // _lastPosition updates on every colliding frame, so only per-frame movement counts. With
        // a threshold of 0.05, a 0.08 step swipes, but many 0.03 steps never do. Non-colliding
        // frames leave it unchanged.
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            bandage.Swipe(hit.transform);
        }

        _lastPosition = mTrans.position;
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (!isPressed)
        {
            OnDragDropRelease(gameObject);
            return;
        }

        if (LeanTween.isTweening(gameObject))
        {
            return;
        }
        // While the tool is returning to its spawn point, presses are refused.
        if (_isReturn)
        {
            return;
        }

        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        
        // Cancels the grab offset tween if the tool is released mid-move.
        LeanTween.cancel(gameObject);

        if (_isReturn)
        {
            Collider.enabled = false;
            return;
        }

        if (GetComponent<TweenPosition>())
        {
            return;
        }
    }

    protected void OnDeactivate()
    {
        HealingProcess.Instance.HomeButtonBlocker = true;

        // The drop position is saved and then restored, so the return tween starts where the tool
        // was released.
        Vector3 dropPosition = transform.position;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        transform.position = dropPosition;

        Collider.enabled = false;

        // The final argument runs the tween in world space, and OnMovingFinished fires when it
        // ends.
        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        // This is set after the OnDragDropRelease call above, so that call still took the
        // non-returning branch.
        _isReturn = true;
    }

    void OnMovingFinished()
    {
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }
}
