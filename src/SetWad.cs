/*
 * Sets this object's sprite to "w_" followed by the given index; for example, index 3 gives "w_3".
 */
using UnityEngine;

public class SetWad : MonoBehaviour {

    UISprite _sprite;

    void Awake()
    {
        _sprite = GetComponent<UISprite>();
    }

    public void SetWadSprite(int index)
    {
        _sprite.spriteName = "w_"+index;
    }

}
