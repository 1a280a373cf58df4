/*
 * Shows redness on child 1 using the current animal's atlas. Drop sets its alpha directly to the
 * given amount rather than adding to it, until Done hides the sprite and ignores any further
 * drops.
 */
using UnityEngine;

public class RedEarScript : MonoBehaviour{

    private UIWidget _widget;
    UISprite _sprite;
    private bool _done = false;

    public void Awake()
    {
        _sprite = transform.GetChild(1).GetComponent<UISprite>();
        _widget = _sprite.GetComponent<UIWidget>();

        _sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();

        _sprite.MakePixelPerfect();
    }

    public void Drop(float amount)
    {
        if (!_done)
            _widget.alpha = amount;
    }

    public void Done()
    {
        // The check skips the disable if the sprite has already been destroyed.
        if(_sprite)
         _sprite.enabled = false;
        _done = true;
    }
}
