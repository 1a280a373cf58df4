using UnityEngine;

/// <summary>
/// Shine layer that fades in and hides the highlight child.
/// </summary>
public class ShineScript : MonoBehaviour
{
	private UISprite _sprite;
	GameObject _hl;

	void Awake()
	{
		_sprite = transform.GetChild(1).GetComponent<UISprite>();
		_hl = transform.GetChild(0).gameObject;
	}

	public void TurnOn()
	{
		// The shine fades from 0 to 1 over one second.
		LeanTween.value(gameObject, FadeIn, 0, 1, 1);
		if(_hl)
		{
			_hl.GetComponent<UIWidget>().alpha = 0;
		}
	}
        
	public void FadeIn(float val)
	{
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, val);
    }
}
