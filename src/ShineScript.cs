/*
 * Makes a tooth shine: TurnOn fades the second child's sprite alpha from 0 to 1 over one second
 * and hides the first child's highlight.
 */
using UnityEngine;

public class ShineScript : MonoBehaviour
{
	private UISprite _sprite;
	GameObject _highlight;

	void Awake()
	{
		_sprite = transform.GetChild(1).GetComponent<UISprite>();
		_highlight = transform.GetChild(0).gameObject;
	}

	public void TurnOn()
	{
		LeanTween.value(gameObject, FadeIn, 0, 1, 1);
		if(_highlight)
		{
			_highlight.GetComponent<UIWidget>().alpha = 0;
		}
	}
        
	public void FadeIn(float val)
	{
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, val);
    }
}
