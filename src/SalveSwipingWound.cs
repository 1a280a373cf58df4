/*
 * Clears a wound with salve swipes. Each swipe lowers Widget's alpha by the given amount. At zero,
 * the wound is reported healed, stars play, and the object deactivates once they are gone.
 */
using UnityEngine;
using System.Collections;

public class SalveSwipingWound : MonoBehaviour
{
	public UIWidget Widget;
    private bool _healed = false;
    UISprite _sprite;

    public void Awake()
    {
        // Only child 1's sprite gets the current animal's atlas. Widget, the one that fades, is
        // assigned separately.
        _sprite = transform.GetChild(1).GetComponent<UISprite>();

        _sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
    }

	/// <summary>
	/// Returns true only on the swipe that heals. Other swipes, including those made after healing
	/// but before the reset, return false.
	/// </summary>
	public bool Swipe(Transform wound, int woundIndex, float swipeAmount)
	{
		Widget.alpha -= swipeAmount;

		if((Widget.alpha + 0.005f) % 0.3f < 0.01 && Widget.alpha > 0.1)
		{
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}

		if(Widget.alpha <= 0 && !_healed)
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
