/*
 * Keeps the last-awoken instance in Instance. DropHair spawns a hair sprite with the current atlas
 * at position plus StartPosOffset. Over TweenDuration, it moves the sprite to position plus
 * EndPosOffset while fading it to 0. On finish, End restores alpha, clears the tween's callbacks
 * and destroys the hair.
 */
using UnityEngine;

public class TrimmedHairController : MonoBehaviour
{
    public static TrimmedHairController Instance;
    public GameObject HairPrefab;
    public float TweenDuration;
    public Vector3 StartPosOffset;
    public Vector3 EndPosOffset;
    public GameObject HairParent;
    
        


    public void Awake()
    {
        Instance = this;
    }
    
    public void DropHair(Vector3 position)
    {
        var hairGo = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent, HairPrefab);
        var hairTr = hairGo.transform;
        hairTr.localPosition = position + StartPosOffset;
        hairTr.GetComponent<UISprite>().atlas = HealingProcess.Instance.GetCurrentAtlas();
        TweenPosition.Begin(hairTr.gameObject, TweenDuration, position + EndPosOffset)
            .AddOnFinished(() => { End(hairGo); });
        TweenAlpha.Begin(hairTr.gameObject, TweenDuration, 0);
    }

    public void End(GameObject hair)
    {
        TweenAlpha.Begin(hair.gameObject, 0,1);
        hair.GetComponent<TweenPosition>().onFinished.Clear();
        Destroy(hair);
    }
}
