/*
 * Tweens a bubble from where it was spawned to a random point with x in -500..500 and y in
 * 500..1500. It destroys the bubble when the tween ends or as soon as it is pressed down.
 */
using UnityEngine;

public class BubleScript : MonoBehaviour {

    public TweenPosition Tweener;

	public void OnEnable () {
        Tweener.from = transform.localPosition;
        Tweener.to = new Vector3(Random.Range(-500f, 500f), Random.Range(500f, 1500f));
        Tweener.PlayForward();
        Tweener.AddOnFinished(new EventDelegate.Callback(OnTweenFinish));
	}

    private void OnTweenFinish()
    {
        Tweener.onFinished.Clear();
        Destroy(gameObject);
    }

    public void OnPress(bool isDown) {
        if (!isDown)
            return;

        Destroy(gameObject);
    }
}
