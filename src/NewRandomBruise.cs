/*
 * Each time the object is enabled, picks its sprite from the current AnimalId. Animals 2, 7 and 3
 * get fixed names, animal 5 gets one of two variants, and any other id uses "bump_" followed by
 * the id.
 */
using UnityEngine;

public class NewRandomBruise : MonoBehaviour 
{
    UISprite Sprite;

    void Awake()
    {
        Sprite = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        int animalId = HealingProcess.Instance.AnimalId;

        switch (animalId)
        {
            case 2:
                Sprite.spriteName = "bump_3"; break;
            case 7:
                Sprite.spriteName = "scratch"; break;
            case 5:
                // The int overload of Random.Range excludes the upper bound 2, so the name ends in
                // 0 or 1.
                Sprite.spriteName = "bump_7_"+Random.Range(0,2); break;
            case 3:
                Sprite.spriteName = "bump_5"; break;
            default:
                Sprite.spriteName = "bump_"+animalId; break;
        }
    }
}
