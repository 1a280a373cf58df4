/*
 * On each enable, picks sprite b_1 or b_2 at random, because the int overload of Random.Range
 * excludes 3.
 */
using UnityEngine;

public class RandomCut : MonoBehaviour 
{
    UISprite Sprite;

    void Awake()
    {
        Sprite = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        Sprite.spriteName = "b_" + Random.Range(1, 3);
    }
}
