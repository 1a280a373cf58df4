/*
 * Fills in a cast by swiping. Each swipe raises the sprite's alpha by 0.025, so from zero it takes
 * 40 swipes to reach 1.0. At that point it spawns stars, reports this object healed through
 * CastTool, and deactivates once the stars are gone.
 */
using UnityEngine;
using System.Collections;

public class CastObjectScript : MonoBehaviour {

    public UISprite Sprite;

    private bool _healed = false;

    private float _swipeAmount = 0.025f;

    public void Swipe(Transform spot)
    {

        Sprite.alpha += _swipeAmount;

        // Alpha near 0.3, 0.6 or 0.9 briefly shows the pain face, using the same band test as the
        // other swipe scripts.
        if ((Sprite.alpha + 0.005f) % 0.3f < 0.01 && Sprite.alpha > 0.1)
        {
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }

        if (Sprite.alpha >= 1.0f && !_healed)
        {
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = spot.position;

            StartCoroutine(DestroyStars(stars));

            CastTool.Instance.HealBroke(this.gameObject);

            // This guard keeps swipes made past 1.0 from healing again before DestroyStars resets
            // it.
            _healed = true;
        }
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        _healed = false;
    }
}
