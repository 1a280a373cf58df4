/*
 * Plays a sign once. 0.1 seconds after Awake, it fades in and moves Sprite 100 units up over one
 * second. It then fades out, moves Sprite back to this object's starting position over another
 * second, and destroys this object when that move ends.
 */
using UnityEngine;

public class RoentgenSignScript : MonoBehaviour {

    public GameObject Sprite;
    public TweenAlpha Alpha;

    private Vector3 _startPos;
    private Vector3 _endPos;
    
    public void Awake()
    {
       Invoke("Setup", 0.1f);
    }

    private void Setup()
    {
        _startPos = transform.localPosition;
        _endPos = transform.localPosition + new Vector3(0, 100);

        Alpha.PlayForward();

        LeanTween.moveLocal(Sprite, _endPos, 1);

        Invoke("Reverse", 1f);
    }

    private void Reverse()
    {
        Alpha.PlayReverse();

        LeanTween.moveLocal(Sprite, _startPos, 1).onComplete += () => 
        {
            Destroy(this.gameObject);
        };
    }
}
