/*
 * Sets every part to the same sprite and resizes each to that sprite's native size.
 */
using UnityEngine;

public class BacteriaExplosionScript : MonoBehaviour {
    public UISprite[] Parts;

    public void SetSprites(string spriteName) {
        foreach (var part in Parts) {
            part.spriteName = spriteName;
            part.MakePixelPerfect();
        }
    }
}
