/*
 * A food or stone stuck on a tooth. A tool calls SetData and then HealAnimation, which fades,
 * scales and shifts it over the given duration, spawns stars once and calls Heal after the
 * duration to report the wound; the stars coroutine later hides the object and rearms it.
 */
using System.Collections;
using UnityEngine;

public class FoodScript : MonoBehaviour
{
	public float scaleMultiplier;
	public float yShift;
	private float _alpha;
	private UISprite _mySprite;
	private int _woundInd;
	private GameObject _myGameObject;
	private Transform _myTransform;
	private bool _healed;

	public bool ToothStone;
    
	// Use this for initialization
	void Awake () {
		_mySprite = GetComponent<UISprite>();
		_myGameObject = gameObject;
		_myTransform = transform;
		// Tag ToothFood picks candy_01 to candy_05, since the int Random.Range excludes 6.
		if(tag.Equals("ToothFood")) _mySprite.spriteName = "candy_0"+Random.Range(1,6);
    }

	public void SetData(float shift, float scale, int woundInd)
	{
		scaleMultiplier = scale;
		yShift = shift;
		// For a stone with positive local y, the shift is negated, so it moves the other way.
		if(_myTransform.localPosition.y > 0 & ToothStone) yShift = -yShift;
		_woundInd = woundInd;
        }

	public void HealAnimation(float duration)
	{
		LeanTween.value(_myGameObject, SetSpriteAlpha, 1,0, duration);
		LeanTween.scale(_myGameObject, new Vector3(scaleMultiplier, scaleMultiplier), duration);
		LeanTween.moveLocal(_myGameObject, new Vector3(_myTransform.localPosition.x, _myTransform.localPosition.y + yShift), duration);
		Invoke("Heal",duration);
		// _healed stops repeat calls from spawning more stars until DestroyStars resets it, though
		// Heal is still scheduled on each call.
		if (!_healed)
		{
			_healed = true;
			var stars = NGUITools.AddChild(TeethHealingProcess.Instance.gameObject, HealingProcess.Instance.StarsAnimation);
			stars.transform.position = transform.position;
			StartCoroutine(DestroyStars(stars));
		}
    }

	public void Heal()
	{
		TeethHealingProcess.Instance.HealWound(_woundInd, _myTransform);

	}

	public void SetSpriteAlpha(float val)
	{
		_mySprite.color = new Color(_mySprite.color.r, _mySprite.color.g, _mySprite.color.b, val);
        }

	IEnumerator DestroyStars(GameObject stars) {
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
		NGUITools.SetActive(gameObject,false);
		_healed = false;
	}
}
