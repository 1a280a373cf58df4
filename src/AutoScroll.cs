/*
 * Moves a horizontal picker by tweening its local x to one of the slot positions in X and keeps
 * the resting slot's index in _fixedAnimal. Swipes on SwipeCatcher step that index by one with
 * wraparound. Once input has stopped for MoverDelay seconds, Update snaps back to that slot.
 * SelectionBlocker and the range fields are read by AutoSelect.
 */
using System;
using UnityEngine;

public class AutoScroll : MonoBehaviour
{
    public float[] X;
    public float ScrollTime;

    /// <summary>
    /// Maps slot index to animal id; OnEnable searches it in reverse, so the current animal id has
    /// to appear in it.
    /// </summary>
    public int[] Connection;
    public GameObject SwipeCatcher;

    public static AutoScroll Instance;

    public Vector3 Center;
    public float ResizeRange;
    public float AutoSelectRange;
    public float SelectionSizeMultiplier;
    public bool SelectionBlocker;
    public float MoverDelay;
    public float SwipeTreshold;

    private GameObject _scroll;
    private Transform _scrollTransform;

    private float _tapDownX;
    private float _lastTapX;
    private bool _isSwiping;

    private float _lastTuchedAt;
    private int _fixedAnimal;

    private void Awake()
    {
        _scroll = gameObject;
        _scrollTransform = _scroll.transform;
        Instance = this;
    }

    public void OnEnable()
    {
        MoveToPosition(Array.IndexOf(Connection, AnimalRotation.Instance.CurrentAnimalId));
    }

    #region Lean //

    /// <summary>
    /// Records the slot first so Update and AutoSelect see the target at once, then blocks
    /// auto-selection until DelayedUnlocker runs ScrollTime seconds later.
    /// </summary>
    public void MoveToPosition(int position)
    {
        SetFixedAnimal(position);
        LeanTween.moveLocal(_scroll, new Vector3(X[position], _scrollTransform.localPosition.y, _scrollTransform.localPosition.z), ScrollTime);
        SelectionBlocker = true;
        Invoke("DelayedUnlocker", ScrollTime);
    }

    public void DelayedUnlocker()
    {
        SelectionBlocker = false;
    }

    public void SetFixedAnimal(int position)
    {
        _fixedAnimal = position;
    }

    /// <summary>
    /// right means the finger moved right, which steps to the previous slot; from slot 0 it wraps
    /// to the last, and from the last slot a left swipe wraps to 0.
    /// </summary>
    public void SwipeRight(bool right)
    {
        LeanTween.cancel(_scroll);
        if (right)
        {
            if (_fixedAnimal != 0)
            {
                MoveToPosition(_fixedAnimal -= 1);
                return;
            }

            MoveToPosition(X.Length - 1);
        }
        else
        {
            if (_fixedAnimal != X.Length - 1)
            {
                MoveToPosition(_fixedAnimal += 1);
                return;
            }

            MoveToPosition(0);
        }
    }

    private void Update()
    {
        // A press on SwipeCatcher records the start x; on release, travel beyond SwipeTreshold
        // counts as one swipe.
        if (UICamera.IsPressed(SwipeCatcher))
        {
            if (!_isSwiping)
            {
                _tapDownX = UICamera.lastEventPosition.x;
                _isSwiping = true;
            }
        }
        else if (_isSwiping)
        {
            _lastTapX = UICamera.lastEventPosition.x;

            if (Mathf.Abs(_tapDownX - _lastTapX) > SwipeTreshold)
            {
                if (_tapDownX - _lastTapX < 0)
                    SwipeRight(true);
                else
                {
                    SwipeRight(false);
                }
            }

            _isSwiping = false;
        }

        // Any touch stops the tween so the strip follows the finger; once idle past MoverDelay and
        // not tweening, the strip snaps back to X[_fixedAnimal] if it has drifted.
        if (UICamera.CountInputSources() > 0)
        {
            _lastTuchedAt = Time.time;
            LeanTween.cancel(_scroll);
        }
        else if (!LeanTween.isTweening(_scroll) && (Time.time - _lastTuchedAt) > MoverDelay)
        {
            if (_scrollTransform.localPosition.x != X[_fixedAnimal])
                MoveToPosition(_fixedAnimal);
        }
    }

    #endregion //

    public int GetFixedAnimal()
    {
        return _fixedAnimal;
    }
}
