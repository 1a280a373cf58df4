/*
 * Turns two pupils toward the pointer while a touch or the left mouse button is down and
 * HealingProcessInstance reports eyes on. SetCurrentAnimal takes the first two pupils and pivots
 * of an EyesComponent, Update sets each pupil to the Radius offset rotated around its pivot, and
 * ClearEyes drops the references.
 */
using UnityEngine;

public class EyesMover : MonoBehaviour {
    public static EyesMover Instance;
    public Vector3 Radius;
    public HealingProcess HealingProcessInstance;

    private GameObject _currentEyes;
    private Transform[] _healingEyes = new Transform[2];
    private Transform[] _healingRotatePoints = new Transform[2];

    public void Awake() {
        Instance = this;
    }

    public void Update() {
        if (!HealingProcessInstance.GetEyesState()) return;
        if (Input.touchCount <= 0 && !Input.GetMouseButton(0)) return;

        var mousePos = UICamera.lastWorldPosition;

        for (var i = 0; i < _healingEyes.Length; i++)
        {
            // Vector2.Angle is unsigned, from 0 to 180 degrees, so the pointer's side of x = 0
            // sets the sign below.
            var angle = Vector2.Angle(mousePos, _healingRotatePoints[i].position);

            if (mousePos.x > 0)
            {
               angle *= -1;
            }

            _healingEyes[i].position = RotatePointAroundPivot(Radius, _healingRotatePoints[i].position, Quaternion.Euler(0, 0, angle));

        }
    }

    public static Vector3 RotatePointAroundPivot(Vector3 radius, Vector3 pivot, Quaternion rotation)
    {
        // Radius (1,0,0) turned 90 degrees about z around pivot (2,2,0) gives (2,3,0).
        return rotation * radius + pivot;
    }

    public void SetCurrentAnimal(GameObject eyes) {
        _currentEyes = eyes;
        var pupils = _currentEyes.GetComponent<EyesComponent>().Pupils;
        var rotatePoints = _currentEyes.GetComponent<EyesComponent>().RotatePoints;
        for (var i = 0; i < _healingEyes.Length; i++) {
            _healingEyes[i] = pupils[i];
            _healingRotatePoints[i] = rotatePoints[i];
        }
    }

    public void ClearEyes() {
        _currentEyes = null;
        _healingEyes[0] = null;
        _healingEyes[1] = null;
        _healingRotatePoints[0] = null;
        _healingRotatePoints[1] = null;
    }
}
