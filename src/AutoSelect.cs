/*
 * Scales one picker item by how close its world x is to 0 and, near the centre, makes its animal
 * the current one. Inside ResizeRange the texture and check sprite grow toward 1 +
 * SelectionSizeMultiplier at x = 0. Leaving the range restores the stored sizes.
 */
using System;
using UnityEngine;

public class AutoSelect : MonoBehaviour
{
    public AutoScroll Data;

    public UITexture Tex;
    public UISprite CheckSprite;
    public int AnimalId;
    public Transform Transform;

    private bool _inRange;

    private int _origWidth;
    private int _origHeight;

    private int _checkWidth;
    private int _checkHeight;

    public void Start()
    {
        _origHeight = Tex.height;
        _origWidth = Tex.width;

        _checkWidth = CheckSprite.width;
        _checkHeight = CheckSprite.height;
    }

    public void Update()
    {
        var dist = Math.Abs(Transform.position.x);

        if (dist < Data.ResizeRange)
        {
            _inRange = true;
            // Example: ResizeRange 2, dist 0.5 and multiplier 0.4 give 1 + 0.75 * 0.4 = 1.3, so a
            // 100-wide texture becomes 130.
            var scale = 1 + ((Data.ResizeRange - dist) / Data.ResizeRange) * Data.SelectionSizeMultiplier;
            Tex.width = (int)(_origWidth * scale);
            Tex.height = (int)(_origHeight * scale);

            CheckSprite.width = (int)(_checkWidth * scale);
            CheckSprite.height = (int)(_checkHeight * scale);
            // Skipped while AutoScroll is mid-move and when this item's animal is already the
            // current one.
            if (dist < Data.AutoSelectRange && !Data.SelectionBlocker && Data.Connection[AnimalId] != AnimalRotation.Instance.CurrentAnimalId)
            {
                Data.SetFixedAnimal(AnimalId);

                AnimalRotation.Instance.ChoseAnimalEvent(Data.Connection[AnimalId]);
            }
        }
        else if (_inRange)
        {
            Tex.width = _origWidth;
            Tex.height = _origHeight;

            CheckSprite.width = _checkWidth;
            CheckSprite.height = _checkHeight;
            _inRange = false;
        }
    }
    
    /// <summary>
    /// Changes only the texture's base size, which shows on the next in-range frame or the next
    /// reset.
    /// </summary>
    public void SetSize(Vector2 size)
    {
        _origWidth = (int)size.x;
        _origHeight = (int)size.y;
    }
}
