/*
 * Fades a damaged-tooth overlay (the second child's widget) as it is swiped. When its alpha
 * reaches zero it reports the heal once and plays stars at the tooth, then hides itself and rearms
 * after the stars' lifetime.
 */
using System.Collections;
using UnityEngine;

public class BadTeethScript : MonoBehaviour
{
	private UIWidget _widget;
	bool _healed;

	public void Awake()
	{
		_widget = transform.GetChild(1).GetComponent<UIWidget>();
	}

    //Just Swipe
	public void Swipe(Transform crack, int woundIndex, float swipeAmount, GameObject parent)
	{
		_widget.alpha -= swipeAmount;
		// _healed stops further swipes from healing again until DestroyStars clears it.
		if (_widget.alpha <= 0 && !_healed)
		{
			_healed = true;
            var stars = NGUITools.AddChild(parent, HealingProcess.Instance.StarsAnimation);
			stars.transform.position = transform.position;
			StartCoroutine(DestroyStars(stars));
            TeethHealingProcess.Instance.HealWound(woundIndex, crack);
        }

	}

	IEnumerator DestroyStars(GameObject stars)
	{
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
        NGUITools.SetActive(gameObject, false);
		_healed = false;
	}
}
