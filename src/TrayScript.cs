/*
 * Slides a tray in and out horizontally and holds at most one dropped splinter. Open and Close
 * tween between two stored positions, and Close discards the splinter once its tween ends.
 */
using UnityEngine;

public class TrayScript : MonoBehaviour
{
    public float TweenDuration;
    private Transform _transform;
    private Transform _myCurrentSplinter;

    private Vector3 _startPosition;
    private Vector3 _finishPosition;


    private float _offset;

    public void Awake()
    {
        _transform = transform;
    }

    public void Start()
    {
        Invoke("Reposition", 0);
    }

    public void Reposition()
    {
        _offset = GetComponent<UITexture>().width;
        _finishPosition = _transform.localPosition;
        // With a texture width of 200, a tray placed at x 300 opens at 300 and starts closed at
        // 100.
        _startPosition = _finishPosition - Vector3.right*_offset;
        _transform.localPosition = _startPosition;
    }

    public void Clear()
    {
        if (_myCurrentSplinter)
        {
            Destroy(_myCurrentSplinter.gameObject);
        }
    }

    public void Open()
    {
        TweenPosition.Begin(gameObject, TweenDuration, _finishPosition);
    }

    public void Close()
    {
        TweenPosition.Begin(gameObject, TweenDuration, _startPosition);
        Invoke("Clear", TweenDuration);
    }

    public void DropSplinter(Transform splinter)
    {
        if (_myCurrentSplinter)
        {
            // Any further splinter is ignored while one is held.
            return;
        }

        splinter.parent = _transform;
        splinter.localPosition = Vector3.zero;
        splinter.localRotation = new Quaternion(Random.value, Random.value, 0, 0);

        var splinterSprite = splinter.GetComponent<UISprite>();
        // Raises the splinter's draw order by 20.
        splinterSprite.depth += 20;

        _myCurrentSplinter = splinter;
    }
}
