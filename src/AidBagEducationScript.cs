/*
 * Shows a hint animation as a child of this object after Timer seconds without input, and removes
 * it when input arrives. Outside a scenario, or at scenario Step2, the component removes itself on
 * enable.
 */
using UnityEngine;

public class AidBagEducationScript : MonoBehaviour {
    public GameObject AnimationPrefab;
    public float Timer;

    private GameObject _currentAnimation;

    private float _timer;
    private bool _animated;

    public void OnEnable() {
        // && binds tighter than ||, so this reads (scenario at Step2) or no scenario at all.
        if (ScenarioScript.Instance.IsScenario && ScenarioScript.Instance.Step == ScenarioScript.ScenarioStep.Step2 || !ScenarioScript.Instance.IsScenario) {
            enabled = false;
            Destroy(GetComponent<AidBagEducationScript>());
        }
    }

    public void Update() {
        if (!gameObject.activeSelf && !ScenarioScript.Instance.IsScenario) {
            return;
        }

        _timer += Time.deltaTime;
        // With no hint up, input changes nothing and the timer keeps counting.
        if (UICamera.CountInputSources() > 0 && _animated) {
            if (_currentAnimation.gameObject) {
                Destroy(_currentAnimation.gameObject);
            }
            _timer = 0;
            _animated = false;
        }

        // The hint reappears after Timer seconds without input; one shows at a time.
        if (_timer >= Timer && !_animated) {
            _currentAnimation = NGUITools.AddChild(gameObject, AnimationPrefab);
            _timer = 0;
            _animated = true;
        }
    }
}
