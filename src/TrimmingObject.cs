/*
 * Gives a hair sprite the current atlas and a random name from HairSpriteNames; Trim reports care
 * for the hair and removes this object.
 */
using UnityEngine;

public class TrimmingObject : MonoBehaviour
{
    private UISprite _sprite;
    private void Awake()
    {
        
        _sprite = GetComponent<UISprite>();
        _sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();
        // Random.Range with ints excludes the upper bound, so only index 0 or 1 is picked.
        _sprite.spriteName = HealingProcess.Instance.HairSpriteNames[Random.Range(0, 2)];
    }

    public string GetSpriteName()
    {
        return _sprite.spriteName;
    }
    public void Trim(Transform hair, int healIndex)
    {
        HealingProcess.Instance.TakeCare(healIndex,hair);
        Destroy(gameObject);
    }
    
}
