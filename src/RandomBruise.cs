/*
 * On each enable, picks sprite b_4, b_5 or b_6 at random and resizes it to that sprite's native
 * size.
 */
using UnityEngine;

public class RandomBruise : MonoBehaviour 
{
    UISprite Sprite;

    void Awake()
    {
        Sprite = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        Sprite.spriteName = "b_" + Random.Range(4, 7);            

        Sprite.MakePixelPerfect();
    }
}
