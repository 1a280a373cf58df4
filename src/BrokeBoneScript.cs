/*
 * Blinks a broken bone's child sprite every half second until it is tapped. The tap reports the
 * heal and turns the sprite and collider off so it can't be tapped again.
 */
using UnityEngine;

public class BrokeBoneScript : MonoBehaviour
{
	private UISprite _sprite;

	public void Start()
	{
		this._sprite = this.transform.GetChild(0).GetComponent<UISprite>();
		InvokeRepeating("Blink", 0, 0.5f);
	}

	public void OnTap()
	{
		RoentgenTool.Instance.HealBroke(this.gameObject);
		CancelInvoke("Blink");
		this._sprite.enabled = false;
		this.GetComponent<BoxCollider2D>().enabled = false;
	}

	void Blink()
	{
		this._sprite.enabled = !this._sprite.enabled;
	}
}
