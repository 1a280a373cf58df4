using System.Collections;
using UnityEngine;

public class HairScript : MonoBehaviour
{
    public int SwipeAmount;
    public string[] Sprites;

    private UISprite _sprite;
    private int _counter;
    private int _index;
    private int _divider;
    /// <summary>
    /// Combing progress runs from 0 to 100; passing 100 finishes this patch.
    /// </summary>
    private int _maxProgress = 100;

    public void Awake()
    {
        _sprite = GetComponent<UISprite>();
        // Integer division: for example, 3 sprites give a divider of 33. Sprites must not be
        // empty.
        _divider = _maxProgress / Sprites.Length;
    }

    public void Comb(Transform hair, int healIndex)
    {

        // When SwipeAmount does not divide _divider evenly, some sprite changes may be skipped.
        _counter += SwipeAmount;
        if (_counter > _maxProgress)
        {
            HealingProcess.Instance.TakeCare(healIndex, hair);
            // The collider is turned off so the patch is completed only once.
            GetComponent<BoxCollider2D>().enabled = false;
            GameObject stars = NGUITools.AddChild(hair.gameObject, HealingProcess.Instance.StarsAnimation);
            StartCoroutine(DestroyStars(stars));
            return;
        }
        // The sprite advances each time the counter reaches a multiple of _divider. When the
        // remainder of 100 divided by the sprite count exceeds zero, extra multiples may fall at
        // or below 100; past the last sprite it stays.
        if (_counter % _divider != 0 || _index >= Sprites.Length) return;

        _sprite.spriteName = Sprites[_index];
        _index++;
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }



}
