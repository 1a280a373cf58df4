/*
 * Clears a wound with salve swipes. Each swipe lowers Widget's alpha by the given amount. At zero,
 * the wound is reported healed to HealingProcess, stars play, and the object deactivates after the
 * star animation.
 */
using UnityEngine;
using System.Collections;

public class EyeSalveSwipingWound : MonoBehaviour
{
	public UIWidget Widget;
    private bool _healed = false;
    public UISprite Sprite;

    public void Awake()
    {
        // The sprite takes the current animal's atlas, so its sprite name resolves against that
        // atlas.
        Sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
    }

	/// <summary>
	/// Returns true only on the swipe that heals. Any swipe before that, and any later one until
	/// DestroyStars resets _healed, returns false.
	/// </summary>
	public bool Swipe(Transform snot, int woundIndex, float swipeAmount)
	{
		Widget.alpha -= swipeAmount;

		if((Widget.alpha + 0.005f) % 0.3f < 0.01 && Widget.alpha > 0.1)
		{
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}

		if(Widget.alpha <= 0 && !_healed)
		{
			GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

			stars.transform.position = snot.position;

			StartCoroutine(DestroyStars(stars));

			HealingProcess.Instance.HealWound(woundIndex, snot);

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

		_healed = false;
	}
}
