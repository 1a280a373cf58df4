/*
 * Singleton that toggles the nail mini-game panel and performs a nail cut. CutNail expects the
 * nail to hold the full nail as child 0 and the clipping as child 1. It swaps in the short sprite,
 * disables the nail's collider and removes the full nail. It then drops and fades the clipping
 * over half a second before destroying it, reports the nail to HealingProcess.TakeCare and shows
 * stars for StarsAnimTime.
 */
using System.Collections;
using UnityEngine;

public class NailsController : MonoBehaviour
{
    public GameObject MiniGamePanel;
    public UIWidget Widget;
    public bool IsActive;

    public static NailsController Instance;

    public void Awake()
    {
        Instance = this;
    }

    public void CutNail(GameObject nail, int healIndex)
    {
        Transform clip = nail.transform.GetChild(1);
        Transform fullNail = nail.transform.GetChild(0);
        GameObject nailClipGo = clip.gameObject;

        const float animTime = 0.5f;
        // The short sprite name is built from the object's name: a nail named "3" uses
        // "nail_short-3".
        nail.GetComponent<UISprite>().spriteName = "nail_short-" + nail.name;
        nail.GetComponent<BoxCollider2D>().enabled = false;
        nailClipGo.SetActive(true);
        Destroy(fullNail.gameObject);
        // The clipping moves 10 local units down while TweenAlpha fades it to zero over the same
        // 0.5 s.
        TweenPosition.Begin(nailClipGo, animTime, new Vector3(clip.localPosition.x, clip.localPosition.y - 10)).
         AddOnFinished(() => Destroy(nailClipGo));
        TweenAlpha.Begin(nailClipGo, animTime, 0f);
        HealingProcess.Instance.TakeCare(healIndex, nail.transform);
        GameObject stars = NGUITools.AddChild(nail, HealingProcess.Instance.StarsAnimation);
        StartCoroutine(DestroyStars(stars));
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
    }

    public void Activate(bool activate)
    {
        IsActive = activate;
        MiniGamePanel.SetActive(activate);
    }
}
