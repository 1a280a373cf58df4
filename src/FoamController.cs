/*
 * Scene-wide foam spawner reached through Instance, which the last Awake assigns. Both methods
 * clone Foam under a parent, offset it from the given world position by a random 0..CorrectionX
 * and 0..CorrectionY, and pick a random sprite from SpriteNames, which must not be empty. The
 * shower variant also returns a FoamScript set to live 10000 s and pulse up to scale 3.
 */
using UnityEngine;
public class FoamController : MonoBehaviour
{
    public static FoamController Instance;

    public GameObject Foam;
    public GameObject FoamParent;
    public string[] SpriteNames;
    public float CorrectionX;
    public float CorrectionY;

    public void Awake()
    {
        Instance = this;
    }

    public void CreateFoam(Vector3 position)
    {
        GameObject foamGo = NGUITools.AddChild(FoamParent, Foam);
        foamGo.transform.position = position + new Vector3(Random.Range(0f, CorrectionX), Random.Range(0f, CorrectionY));
        UISprite sprite = foamGo.GetComponent<UISprite>();
        sprite.spriteName = SpriteNames[Random.Range(0, SpriteNames.Length)];
    }

    public FoamScript CreateFoamForShower(Vector3 position, GameObject parent)
    {
        GameObject foamGo = NGUITools.AddChild(parent, Foam);
        foamGo.transform.position = position + new Vector3(Random.Range(0f, CorrectionX), Random.Range(0f, CorrectionY));
        UISprite sprite = foamGo.GetComponent<UISprite>();
        sprite.spriteName = SpriteNames[Random.Range(0, SpriteNames.Length)];
        FoamScript foam = foamGo.GetComponent<FoamScript>();
        foam.LifeTime = 10000;
        // The foam grows by 0.01 per physics step until its scale bounds flip the direction.
        foam.ScaleIndex = new Vector3(0.01f, 0.01f);
        foam.MaxScale = 3;
        return foam;
    }

}
