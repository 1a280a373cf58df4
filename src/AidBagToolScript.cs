/*
 * Makes one aid-bag tool draggable with NGUI. Pressing it lifts it toward the working zone, and
 * releasing it either picks the tool or puts it back. A release within 0.1 seconds of the press
 * counts as a tap; otherwise the tool is picked only when the working zone collides with an object
 * tagged Tag.
 */
using UnityEngine;

public class AidBagToolScript : UIDragDropItem
{
    public Transform WorkingZoneTransform;
    public BoxCollider2D WorkingZoneCollider;
    public Vector3 GrabOffset;
    public float TweenTime;
    public string Tag;
    public UISprite Sprite;
    public int Index;

    private RaycastHit2D _hit;
    private Vector3 _position;
    private bool _isClick;

    protected override void Awake()
    {
        base.Awake();
        // Remembers the working zone's rest position; AddItem and failed drops restore it.
        _position = WorkingZoneTransform.localPosition;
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
            _isClick = true;
            Invoke("ResetClick", 0.1f);
            // A press during a running tween still opens the tap window but does not restart the
            // lift or the drag.
            if (LeanTween.isTweening(gameObject)) return;
            LeanTween.moveLocal(gameObject, WorkingZoneTransform.localPosition + GrabOffset, TweenTime);
            Sprite.depth = 5000;
            OnDragDropStart();
        }
    }

    protected override void OnDragDropRelease(GameObject go)
    {
        base.OnDragDropRelease(gameObject);
        if (_isClick)
        {
            // A tap adds the item here, and only here, even over the zone.
            AddItem();
            return;
        }
        RaycastHit2D hit;
        if (Physics2DExt.NGUICollisionByTag(WorkingZoneTransform, WorkingZoneCollider, Tag, out hit))
        {
            AddItem();
        }
        else
        {
            WorkingZoneTransform.localPosition = _position;
            LeanTween.cancel(gameObject);
            // Depth 10 is the resting depth; 5000 draws the held tool above the rest.
            Sprite.depth = 10;
        }
    }

    void ResetClick()
    {
        _isClick = false;
    }

    void AddItem()
    {
        gameObject.SetActive(false);
        // Passes Index, the tool's sprite slot, to the bag, which records the pick and moves on.
        AidBagScript.Instance.OnAidBagFulfil(Index);
        WorkingZoneTransform.localPosition = _position;
        LeanTween.cancel(gameObject);
        Sprite.depth = 10;
        _isClick = false;
    }
}
