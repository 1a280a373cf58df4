/*
 * Cast tool that works the same way as the bandage tool, using "Casts/" prefabs. It places a cast
 * over each FakeTag spot shortly after enable and swipes the hit cast while the tool is dragged
 * fast enough. HealBroke swaps a placed cast for a finished, inert copy and heals the spot. On
 * deactivation the tool flies back to its spawn point and destroys itself, and presses are refused
 * during the return. Grabbing also plays a pickup sound.
 */
using UnityEngine;

public class CastTool : BaseTool
{
    public float PositionThreshold;

    public Vector3 GrabOffset;
    public float TweenTime;

    public BoxCollider2D Collider;
    public string FakeTag;
    public string[] PrefabsFolderName;

    private Vector2 _lastPosition;
    private bool _isReturn;

    public static CastTool Instance;

    GameObject[] _spots = new GameObject[3];
    GameObject[] _casts = new GameObject[3];

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // GetBreaks runs 0.2 seconds after each enable, not immediately.
        Invoke("GetBreaks", 0.2f);
    }

    private void GetBreaks()
    {
        AnimalData activeAnimalData = HealingProcess.Instance.GetCurrentAnimalData();

        _spots = GameObject.FindGameObjectsWithTag(FakeTag);

        for (var i = 0; i < _spots.Length; i++)
        {
            GameObject spot = _spots[i];

            // Spot index i picks the prefab: spot 1 of the animal's folder loads "Cast1".
            var path = "Casts/" + PrefabsFolderName[HealingProcess.Instance.AnimalId] + "/Cast" + i;
            var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;

            GameObject cast = NGUITools.AddChild(activeAnimalData.WoundParent.gameObject, prefab);
            cast.transform.localPosition = spot.transform.localPosition;
            // The array has three slots, so a fourth FakeTag spot would overflow it.
            _casts[i] = cast;
        }
    }

    public void HealBroke(GameObject cast)
    {
        // The index is found by reference in _casts, so the argument must be a cast created by
        // GetBreaks.
        int index = System.Array.IndexOf(_casts, cast);

        var path = "Casts/" + PrefabsFolderName[HealingProcess.Instance.AnimalId] + "/Cast" + index;
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;

        GameObject healedWound = NGUITools.AddChild(HealingProcess.Instance.GetCurrentAnimalData().WoundParent.gameObject, prefab);
        // The healed copy keeps no tag, so tag searches skip it.
        healedWound.tag = "Untagged";

        healedWound.transform.localPosition = _spots[index].transform.localPosition;
        healedWound.GetComponent<CastObjectScript>().Sprite.alpha = 1f;
        // The collider is turned off so the drag test in FixedUpdate ignores the finished cast.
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

        CastObjectScript cast = hit.transform.GetComponent<CastObjectScript>();

        // The distance is measured from the last frame that hit a cast, and only that frame's step
        // counts toward PositionThreshold.
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            cast.Swipe(hit.transform);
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
        // A tool that is flying home ignores presses.
        if (_isReturn)
        {
            return;
        }

        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragDropStart();
        // The sound plays only once the grab has passed both guards above.
        SoundManager.Instance.PlaySound("healing_casttaken");
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        // Stops any grab tween still moving the tool.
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

        // Keeping the drop point means the return tween begins where the drag stopped.
        Vector3 dropPosition = transform.position;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        transform.position = dropPosition;

        Collider.enabled = false;

        TweenPosition.Begin(gameObject, ToolsPositions.Instance.ReturnDuration, SpawnPosition, true).AddOnFinished(OnMovingFinished);
        // Setting this last means the release call above still ran as an ordinary drop.
        _isReturn = true;
    }

    void OnMovingFinished()
    {
        // The home button is unblocked just before the tool is destroyed.
        HealingProcess.Instance.HomeButtonBlocker = false;
        Destroy(gameObject);
    }
}
