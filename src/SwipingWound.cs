/*
 * Clears a wound by swiping this object's own widget. Each swipe lowers its alpha by the given
 * amount, and alpha near 0.3, 0.6 or 0.9 briefly shows the pain face. At zero, it spawns stars,
 * reports the heal and deactivates after the star animation.
 */
using UnityEngine;
using System.Collections;

public class SwipingWound : MonoBehaviour
{
    private UIWidget _widget;
    private bool _healed = false;
    UISprite _sprite;

    public void Awake()
    {
        // The widget and the sprite sit on the same object, so the fading widget is the sprite
        // that takes the current atlas.
        _widget = GetComponent<UIWidget>();  
        _sprite = _widget.GetComponent<UISprite>();

        _sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
    }

    /// <summary>
    /// Returns true only on the swipe that heals. Swipes before it, and any made after it until
    /// DestroyStars resets _healed, return false.
    /// </summary>
    public bool Swipe(Transform wound, int woundIndex, float swipeAmount)
    {
        _widget.alpha -= swipeAmount;

        if ((_widget.alpha + 0.005f) % 0.3f < 0.01 && _widget.alpha > 0.1)
        {
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }

        if (_widget.alpha <= 0 && !_healed)
        {
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = wound.position;

            StartCoroutine(DestroyStars(stars));

            HealingProcess.Instance.HealWound(woundIndex, wound);

            _healed = true;

            return true;
        }
        return false;
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        // Clearing the flag lets the wound heal again if the object is reactivated.
        _healed = false;
    }
}
