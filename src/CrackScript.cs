/*
 * Controls one crack: CrackTool sets the fading child's alpha through Swipe and Reset, and Heal
 * reports the wound once, then hides the crack after the stars' lifetime.
 */
using System.Collections;
using UnityEngine;

public class CrackScript : MonoBehaviour
{
	private UIWidget _widget;
	private UISprite _sprite;
	private bool _fullHeal;

	public void Awake()
	{
		var fadingChild = transform.GetChild (1);
		_widget = fadingChild.GetComponent<UIWidget>();
		_sprite = fadingChild.GetComponent<UISprite> ();
	}
	public void OnEnable()
	{

		// Random.Range on ints excludes the top value, so the sprite is crack_01 to crack_05.
		if(tag.Equals("ToothCrack")) _sprite.spriteName = "crack_0"+Random.Range(1,6);
	}

	public void Reset()
	{
		// A fully healed crack keeps its faded alpha.
		if(!_fullHeal)
		{
		_widget.alpha = 1;
		}
	}

	public void GiveTool(CrackTool tool)
	{

	}

	//Just Swipe
	public void Swipe(float alpha)
	{
		_widget.alpha = alpha;
	}

	public void Heal(Transform crack, int woundIndex, GameObject parent)
	{
		// A disabled collider means the crack is already healed, so repeat calls do nothing.
		if (!GetComponent<BoxCollider2D>().enabled) return;
        TeethHealingProcess.Instance.HealWound(woundIndex, crack);
        _fullHeal = true;
		GetComponent<BoxCollider2D>().enabled = false;
		GameObject stars = NGUITools.AddChild(parent, HealingProcess.Instance.StarsAnimation);
        stars.transform.position = transform.position;
        StartCoroutine(DestroyStars(stars));

	}

	IEnumerator DestroyStars(GameObject stars) {
		yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
		Destroy(stars);
		NGUITools.SetActive(gameObject,false);
	}
}
