/*
 * Fades in a bandage each time Swipe is called over a spot, updating the pain face along the way.
 * At full opacity it plays stars at the spot, reports the heal, then hides itself.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BandageObjectScript : MonoBehaviour
{
	public float SwipeAmount;
	public UISprite Sprite;

	private float _swipeAmount = 0.025f;
	private bool _healed;

	public void Swipe(Transform spot)
	{
		this.Sprite.alpha += _swipeAmount;
		// Fires when alpha is near a multiple of 0.3: at 0.3, (0.305 % 0.3) = 0.005 < 0.01.
		if ((Sprite.alpha + 0.005f) % 0.3f < 0.01f && Sprite.alpha > 0.1f)
		{
			PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}

		if (this.Sprite.alpha >= 1 && !_healed)
		{
			var stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);
			stars.transform.position = spot.position;
			StartCoroutine(DestroyStars(stars));
			BandageTool.Instance.HealBroke(this.gameObject);

			// Stops repeat heals from further swipes until DestroyStars hides the bandage and
			// clears the flag.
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
