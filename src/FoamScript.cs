/*
 * Makes a foam sprite pulse. Each physics step changes its scale by ScaleIndex, reversing
 * direction when the x scale leaves the range _minScale..MaxScale. It optionally drifts by
 * SmooveDownSpeed and destroys itself after LifeTime seconds.
 */
using UnityEngine;
public class FoamScript : MonoBehaviour
{
    public float LifeTime;
    public Vector3 SmooveDownSpeed;
    public Vector3 ScaleIndex;
    public float MaxScale;
    public bool IsMoveDown;
    public bool IsActive;

    private Transform _transform;
    private float _timer;
    private float _minScale = 1;

    public void Start()
    {
        _transform = transform;
        IsActive = true;
    }

    public void FixedUpdate()
    {
        _timer += Time.deltaTime;
        if (_transform.localScale.x > MaxScale || _transform.localScale.x < _minScale)
        {
            ScaleIndex = -ScaleIndex;
        }
        _transform.localScale += ScaleIndex;
        // Once x passes 2, the floor rises to 2: from scale 1 with step 0.01 and MaxScale 3, the
        // foam grows to about 3 and then swings between about 2 and 3.
        if (_transform.localScale.x > 2)
        {
            _minScale = 2;
        }

        if (IsMoveDown)
        {
            _transform.localPosition += SmooveDownSpeed;
        }

        if (_timer > LifeTime)
        {
            _timer = 0;
            Destroy(gameObject);
        }
    }


}
