/*
 * Whitens a yellow tooth as it is swiped: each swipe lowers the sprite alpha and may refresh the
 * pain face, and at zero alpha the tooth reports the heal once with stars, then hides.
 */
using System.Collections;
using UnityEngine;

public class YellowToothScript : MonoBehaviour
{
	UIWidget _widget;
	bool _healed;
	UISprite _sprite;

	public void Awake()
	{
		_widget = GetComponent<UIWidget>();
		_sprite = GetComponent<UISprite>();
	}

	public void Swipe(Transform tooth, int woundIndex, float swipeAmount)
	{
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _sprite.color.a - swipeAmount);
		// Passes when alpha + 0.005 lies within 0.01 above a multiple of 0.3 and alpha exceeds
		// 0.1, so roughly for alpha 0.295 to 0.305 or 0.595 to 0.605.
		if((_widget.alpha + 0.005f)%0.3f < 0.01f && _widget.alpha > .1f){
		PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
		}
		if (_widget.alpha <= 0 && !_healed)
		{
			var stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);
			stars.transform.position = tooth.position;
			StartCoroutine(DestroyStars(stars));
			HealingProcess.Instance.HealWound(woundIndex, tooth);
			_healed = true;
		}
	}

	IEnumerator DestroyStars(GameObject stars) {
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
		NGUITools.SetActive(gameObject,false);
		_healed = false;
	}
}
