/*
 * Shows the sprite name that the shared index for its ToolId selects, at native size.
 */
using UnityEngine;

public class CustomizableObject : MonoBehaviour
{
    public int ToolId;
    public UISprite Sprite;
    public string[] SpriteNames;

    public void Customize()
    {
        Sprite.spriteName = SpriteNames[CustomizationController.Instance.SpriteIndexes[ToolId]];
        Sprite.MakePixelPerfect();
    }
}
