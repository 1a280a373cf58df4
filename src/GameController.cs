/*
 * Tracks the minigame's four lives, its game-over screen and its exit. AmbulanceController calls
 * LifeChange on each obstacle hit, which plays a life-loss animation. At zero lives it shows the
 * game-over panel and may store a new best distance (normal mode), or shows a lose popup
 * (transition mode); both paths stop ObjectsController's generation. RestartGame and OnDisable
 * reset lives, sprites, panels and the coin counter. Exit fades out and loads the minigame menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using Analytics;

public class GameController : MonoBehaviour
{
	public static GameController Instance;
	public string MainSceneName;
	public string LifeEnabledSpriteName;
    public string LifeDisabledSpriteName;
    public UISprite[] Lifes;
	public UISprite[] TransitionSprites;
	public GameObject GameOverPanel;
	public UILabel GameOverRecordLabel;
	public GameObject Stars;
	public UILabel GameOverDistance;
	public UILabel CoinsEarned;
	public UISprite ProgressBar;
	public GameObject LosePopup;
	public bool Restarted;
	public int CoinsEarnedCounter;
    public SceneTransitionEffect Effect;
	public GameObject LifeDecreasePrefab;
	public GameObject LifesParent;
	public GameObject LifesTransitionParent;

    /// <summary>
    /// Four lives, so Lifes and TransitionSprites each need at least four entries.
    /// </summary>
    private int _lifeCounter = 4;

	public void Awake()
	{
		// Static access point; the last instance to wake replaces any earlier one.
		Instance = this;
	}

	public void Exit()
	{
		StartCoroutine(FadeIn());
	}

	private IEnumerator FadeIn()
	{
		Effect.FadeIn();
		// Waiting the fade's duration lets the screen cover before the scene changes.
		yield return new WaitForSeconds(Effect.Alpha.duration);

		AdvertismentScript.Instance.ShowAds();
        SceneManager.LoadScene("MinigameSelect");
	}

	public void RestartGame()
	{
		// A second call does nothing until GameOverInvoke clears Restarted.
		if (Restarted)
		{
			return;
		}
		Restarted = true;
		ObjectsController.Instance.StartGeneration();
		
		_lifeCounter = 4;
		foreach (var life in Lifes)
		{
			life.spriteName = LifeEnabledSpriteName;
		}
		foreach (var sprite in TransitionSprites)
		{
			sprite.spriteName = LifeEnabledSpriteName;
		}
		Stars.SetActive(false);
		GameOverPanel.SetActive(false);
		LosePopup.SetActive(false);
		ProgressBar.fillAmount = 0f;
		CoinsEarnedCounter = 0;

		if (!ObjectsController.Instance.IsTransitionMode)
		{
			AdvertismentScript.Instance.ShowAds();
		}
	}

	public void LifeChange()
	{
		// Decrements first, then indexes. For example, the first hit from 4 leaves 3, animates
		// from sprite 3 and greys it; the fourth hit leaves 0, ends the run and greys sprite 0.
		_lifeCounter--;
		PlayLifeDecreaseAnimation();
		if (_lifeCounter == 0)
		{
			if (!ObjectsController.Instance.IsTransitionMode)
			{
				GameOverInvoke();
			}
			else
			{
				ShowPopUp();
			}
		}
		// Both rows are greyed whichever mode is showing, so they stay in step.
		Lifes[_lifeCounter].spriteName = LifeDisabledSpriteName;
		TransitionSprites[_lifeCounter].spriteName = LifeDisabledSpriteName;
	}

	private void ShowPopUp()
	{
		LosePopup.SetActive(true);
		ObjectsController.Instance.StopGeneration();
	}

	private void GameOverInvoke()
	{
		Restarted = false;
		Lifes[_lifeCounter].spriteName = LifeDisabledSpriteName;
		GameOverPanel.SetActive(true);
		// Returns 0 when no record is stored yet.
		int record = PlayerPrefs.GetInt(PlayerPrefsConstants.AMBULANCE_RECORD);
		GameOverRecordLabel.text = record.ToString();
		GameOverDistance.text = ObjectsController.Instance.CurrentDistance.ToString();
		CoinsEarned.text = CoinsEarnedCounter.ToString();
		AppmetricaLogEvent.Log2StepsEvent("Revenue", "ambulance", CoinsEarnedCounter.ToString());

		// Only a strictly greater distance replaces the record and shows the stars.
		if (ObjectsController.Instance.CurrentDistance > record)
		{
			Stars.SetActive(true);
			PlayerPrefs.SetInt(PlayerPrefsConstants.AMBULANCE_RECORD, ObjectsController.Instance.CurrentDistance);
		}

		ObjectsController.Instance.StopGeneration();
	}

	public void RestartTransitionModeForAd()
	{
	}

	public void RestartTransitionModeForAdCallback()
	{
	}

	/// <summary>
	/// Mirrors RestartGame's reset but stops generation instead of starting it, and leaves
	/// Restarted as it is.
	/// </summary>
	public void OnDisable()
	{
		ObjectsController.Instance.StopGeneration();
		
		_lifeCounter = 4;
		foreach (var life in Lifes)
		{
			life.spriteName = LifeEnabledSpriteName;
		}
		foreach (var sprite in TransitionSprites)
		{
			sprite.spriteName = LifeEnabledSpriteName;
		}
		Stars.SetActive(false);
		GameOverPanel.SetActive(false);
		LosePopup.SetActive(false);
		ProgressBar.fillAmount = 0f;
		CoinsEarnedCounter = 0;
	}

	private void PlayLifeDecreaseAnimation()
	{
		// Uses the life row for the current mode and starts the prefab at the sprite of the life
		// just lost, since _lifeCounter is already decremented. It fades the copy, slides it to
		// the parent's origin and destroys it when the position tween ends.
		GameObject parent = ObjectsController.Instance.IsTransitionMode ? LifesTransitionParent : LifesParent;
		GameObject lifeDecrease = NGUITools.AddChild(parent, LifeDecreasePrefab);
		UISprite[] sprites = ObjectsController.Instance.IsTransitionMode ? TransitionSprites : Lifes;
		lifeDecrease.transform.localPosition = sprites[_lifeCounter].transform.localPosition;
		lifeDecrease.GetComponent<TweenAlpha>().enabled = true;

		TweenPosition tweenPos = lifeDecrease.GetComponent<TweenPosition>();
		tweenPos.from = lifeDecrease.transform.localPosition;
		tweenPos.to = Vector3.zero;
		tweenPos.enabled = true;
		tweenPos.AddOnFinished(new EventDelegate.Callback(() => Destroy(tweenPos.gameObject)));
	}
}
