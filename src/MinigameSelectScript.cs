/*
 * Drives the minigame menu, logging an analytics event when it opens. Each button fades out
 * through SceneTransitionEffect, waits the fade's duration, then loads a scene.
 */
using UnityEngine;
using System.Collections;
using Analytics;
using UnityEngine.SceneManagement;

public class MinigameSelectScript : MonoBehaviour
{
	public SceneTransitionEffect Effect;

	public void Start()
	{
		AppmetricaLogEvent.Log2StepsEvent("Games", "Open_Games", string.Empty);
	}

    public void LoadMinigame(int index)
    {
		StartCoroutine(LoadNewMinigame(index));
    }

	private IEnumerator LoadNewMinigame(int index)
	{
		Effect.FadeIn();
		yield return new WaitForSeconds(Effect.Alpha.duration);

		// For example, index 2 loads "Minigame2"; a scene with that name must exist in the build.
		string sceneName = "Minigame" + index;
		Flurry.Instance.LogEvent("MiniGame:Opened" + index);
		SceneManager.LoadScene(sceneName);
	}

	public void HomeButtonClick()
	{
		StartCoroutine(GoToHealing());
	}

	private IEnumerator GoToHealing()
	{
		Effect.FadeIn();
		yield return new WaitForSeconds(Effect.Alpha.duration);

		SceneManager.LoadScene("Main");
	}
}
