/*
 * Resets the home panel's small animal icons when the object is enabled or UpdateAnimals is
 * called. After a short delay, each icon gets the texture loaded from Resources at IllSpritesPath
 * plus its index, is sized from IllStateSpriteSize, and has its check icon hidden; unused assets
 * are then unloaded.
 */
using System.Collections;
using UnityEngine;

public class HomePanelSmallAnimalsLoader : MonoBehaviour
{
    public UITexture[] AnimalsIcon;
    public GameObject[] CheckIcons;
    public Vector2[] HealthyStateSpriteSize;
    public Vector2[] IllStateSpriteSize;
    public string HealthySpritesPath;
    public string IllSpritesPath;

    public void OnEnable()
    {
        StartCoroutine(CheckAnimals());
    }
      
    public IEnumerator CheckAnimals()
    {
        yield return new WaitForSeconds(0.2f); //Костыль, ибо данные о состоянии животных успевают подгрузиться. дважды.
        // CheckIcons and IllStateSpriteSize are indexed like AnimalsIcon, so each must be at least
        // as long; with path "Ill/" and i = 2 the texture loads from "Ill/2".
        for (int i = 0; i < AnimalsIcon.Length; i++)
        {
            // по умолчанию считаем, что болен
            CheckIcons[i].SetActive(false);
            AnimalsIcon[i].mainTexture = (Texture)Resources.Load(IllSpritesPath + i, typeof(Texture));
            AnimalsIcon[i].width = (int)(IllStateSpriteSize[i].x);
            AnimalsIcon[i].height = (int)(IllStateSpriteSize[i].y);
            AnimalsIcon[i].GetComponent<AutoSelect>().SetSize(IllStateSpriteSize[i]);
        }
        yield return new WaitForEndOfFrame();
        // Waits until the frame ends so the textures replaced above are no longer in use when
        // unused assets are released.
        Resources.UnloadUnusedAssets();

    }

    public void UpdateAnimals()
    {
        StartCoroutine(CheckAnimals());
    }
}
