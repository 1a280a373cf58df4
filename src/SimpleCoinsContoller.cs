/*
 * Keeps the player's persistent coin total, shown in Label and stored in PlayerPrefs, starting at
 * 15 when nothing is stored. AddCoins updates both together. GiftingCoinsAnimation plays the coin
 * sound and each gift coin's clip, then hides and stops them one second later.
 */
using System.Collections;
using UnityEngine;

public class SimpleCoinsContoller : MonoBehaviour
{
	public UILabel Label;
	public GameObject[] GiftingCoins;

	private int _value;

	public void Awake()
	{
		_value = PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER, 15);
		Label.text = _value.ToString();
	}

	public void AddCoins(int value)
	{
		_value += value;
		Label.text = _value.ToString();
		PlayerPrefs.SetInt(PlayerPrefsConstants.COINS_COUNTER, _value);
	}

	public void GiftingCoinsAnimation()
	{
		SoundManager.Instance.PlaySound("coins_earned", false, false);
		foreach (var coin in GiftingCoins)
		{
			coin.SetActive(true);
			coin.GetComponent<Animation>().Play();
		}

		StartCoroutine(ResetGiftCoins());
	}

	private IEnumerator ResetGiftCoins()
	{
		yield return new WaitForSeconds(1f);	
		foreach (var coin in GiftingCoins)
		{
			coin.SetActive(false);
			var anim = coin.GetComponent<Animation>();
			anim.Stop();
			// Turned off so a later SetActive(true) does not start the clip by itself;
			// GiftingCoinsAnimation plays it explicitly.
			anim.playAutomatically = false;
		}
	}
}
