/*
 * A click loads the mini game through AnimalRotation; a fade click destroys this object.
 */
using UnityEngine;

public class OnHealthyFade : MonoBehaviour {

    public void OnClick() {
        AnimalRotation.Instance.LoadMiniGame();
    }

    public void OnFadeClick() {
        Destroy(gameObject);
    }
}
