/*
 * Sets up combable hair patches and drives the comb that works on them. A delayed GetSpots loads
 * one hair prefab per spot in the current animal's HairPosition, places it under IssueParent and
 * registers it as a wound for WoundHealIndex. While the comb is dragged, each physics step that
 * touches a TargetTag object after moving more than PositionThreshold calls HairScript.Comb on it.
 * OnDeactivate plays the completion sound, then either hides the comb at its spawn point or tweens
 * it back and destroys it.
 */
using UnityEngine;

public class CombTool : BaseTool {

    

    public float PositionThreshold;
    public Vector3 GrabOffset;
    public float TweenTime;
    public BoxCollider2D Collider;
    public string FakeTag;

    private Vector2 _lastPosition;
    private bool _isReturn;

    private Transform[] _spots;

    /// <summary>
    /// Holds three entries, so GetSpots needs HairPosition to hold at most three spots.
    /// </summary>
    private GameObject[] _hair = new GameObject[3];

    protected override void Awake()
    {
        base.Awake();
        Invoke("GetSpots", 0.2f);
    }

    private void GetSpots()
    {
        AnimalData data = HealingProcess.Instance.GetCurrentAnimalData();
        _spots = data.HairPosition;

        for (int i = 0; i < _spots.Length; i++)
        {
            Transform spot = _spots[i];
            // Prefab names follow the spot index: spot 0 loads Resources "Hair/Hair0" and spot 2
            // loads "Hair/Hair2".
            string path = "Hair/Hair" + i;
            GameObject hairPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
            GameObject hair = NGUITools.AddChild(data.IssueParent.gameObject, hairPrefab);
            Transform t = hair.transform;
            t.localPosition = spot.localPosition;
            t.localRotation = spot.localRotation;
            UISprite sprite = t.GetComponent<UISprite>();
            sprite.atlas = data.Atlas;
            // The spot's scale is applied after MakePixelPerfect, so it is the scale the hair
            // keeps.
            sprite.MakePixelPerfect();
            t.localScale = spot.localScale;
            // The wound list for WoundHealIndex needs a slot for every spot.
            HealingProcess.Instance.Wounds[WoundHealIndex].Wounds[i] = t;
            _hair[i] = hair;
        }
    }

    public void FixedUpdate()
    {
        if (!mDragging)
            return;
        
        RaycastHit2D hit;
        // The hit test uses the base class's collider, while Collider is the one switched off
        // during the return.
        if (!Physics2DExt.NGUICollisionByTag(mTrans, (BoxCollider2D)mCollider2D, TargetTag, out hit))
        {
            return;
        }

        HairScript script = hit.transform.GetComponent<HairScript>();
        // _lastPosition only advances on steps that touch a target; a move at or below
        // PositionThreshold does not comb.
        if (Vector2.Distance(mTrans.position, _lastPosition) > PositionThreshold)
        {
            script.Comb(hit.transform, WoundHealIndex);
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

        if (_isReturn) return;
        if (LeanTween.isTweening(gameObject)) return;
        LeanTween.moveLocal(gameObject, mTrans.localPosition + GrabOffset, TweenTime);
        OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (_isReturn)
        {
            Collider.enabled = false;
        }

        if (gameObject.GetComponent<TweenPosition>())
        {
            return;
        }
    }

    protected void OnDeactivate()
    {
        // The sound plays even when the comb is already at its spawn point and is only hidden.
        SoundManager.Instance.PlaySound("care_combing_complete", true, false, false, 1f);
        Vector3 position = transform.position;
        if (position == SpawnPosition)
        {
            gameObject.SetActive(false);
            return;
        }
        HealingProcess.Instance.HomeButtonBlocker = true;
        StopDragging(gameObject);
        OnDragDropRelease(gameObject);
        transform.position = position;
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
