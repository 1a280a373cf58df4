/*
 * During a scenario, shows the current step's tool hint after Timer seconds idle and removes it on
 * input. The static IsBlocked flag, cleared on enable, pauses this from elsewhere. Outside a
 * scenario the component removes itself on enable.
 */
using UnityEngine;

public class ScenarioEducationScript : MonoBehaviour {
    public static bool IsBlocked;
    public GameObject[] ToolPrefabs;
    public float Timer;

    private GameObject _currentPrefab;
    private GameObject _currentToolAnimation;

    private float _timer;
    private bool _animated;
    private bool _isFirstClickLogged;

    public void OnEnable() {
        if (!ScenarioScript.Instance.IsScenario) {
            enabled = false;
            Destroy(GetComponent<ScenarioEducationScript>());
            return;
        }

        // The step enum's integer value indexes ToolPrefabs, so it needs a prefab for every step.
        _currentPrefab = ToolPrefabs[(int)ScenarioScript.Instance.Step];
        IsBlocked = false;
    }

    public void Update() {
        if (!gameObject.activeSelf || !ScenarioScript.Instance.IsScenario) {
            return;
        }
        if (IsBlocked) return;

        // _timer > 0 keeps input from clearing the hint on the frame right after it spawns, while
        // the timer is still zero; returning skips this frame's count.
        if (UICamera.CountInputSources() > 0 && _timer > 0 && _animated) {
            if (_currentToolAnimation.gameObject) {
                Destroy(_currentToolAnimation.gameObject);
            }
            _timer = 0;
            if (!_isFirstClickLogged && GameData.Instance.IsAppFirstRun) {
                _isFirstClickLogged = true;
                AppmetricaLogEvent.Log2StepsEvent("Other", "FirstRunClick", string.Empty);
            }
            _animated = false;
            return;
        }

        _timer += Time.deltaTime;
        if (_timer >= Timer) {
            _currentToolAnimation = NGUITools.AddChild(gameObject, _currentPrefab);
            _animated = true;
            _timer = 0;
        }
    }
}
