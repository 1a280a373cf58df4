using UnityEngine;

/// <summary>
/// Full-screen cover of the mini-game scenes. FadeIn plays Alpha to cover the screen; callers wait
/// Alpha.duration before loading the next scene.
/// </summary>
public class SceneTransitionEffect : MonoBehaviour
{
	public TweenAlpha Alpha;

	public void FadeIn()
	{
		Alpha.PlayForward();
	}
}
