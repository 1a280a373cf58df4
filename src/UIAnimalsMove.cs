/*
 * Replays an entrance tween on each enable, ending at the local position the object had in Awake.
 */
using UnityEngine;

public class UIAnimalsMove : MonoBehaviour
{
    public TweenPosition Tweener;
    private Vector3 _to;

    public void Awake()
    {
        _to = transform.localPosition;
    }

    public void OnEnable()
    {
        Tweener.to = _to;
        Tweener.PlayForward();
    }
}
