/*
 * Cleans snot by swiping. Each swipe lowers child 1's alpha by SwipeAmount, and alpha near 0.3,
 * 0.6 or 0.9 briefly shows the pain face. At zero, it plays the nose-cleaning sound, spawns stars
 * and reports the heal with the caller's wound index, then deactivates after the star animation.
 */
using UnityEngine;
using System.Collections;

public class SnotScript : MonoBehaviour {

    public float SwipeAmount;
    private UIWidget _widget;
    private bool _healed = false;

    public void Awake()
    {
        _widget = transform.GetChild(1).GetComponent<UIWidget>();

        UISprite sprite = _widget.GetComponent<UISprite>();

        // Child 1 takes the current animal's atlas and is then resized to its sprite's native
        // size.
        sprite.atlas = HealingProcess.Instance.GetCurrentAtlas();

        sprite.MakePixelPerfect();
    }

    public void Swipe(Transform snot, int woundIndex)
    {
        _widget.alpha -= SwipeAmount;

        if ((_widget.alpha + 0.005f) % 0.3f < 0.01 && _widget.alpha > 0.1)
        {
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }

        if (_widget.alpha <= 0 && !_healed)
        {
            // The sound plays only once per heal, because _healed is false only on the first swipe
            // that reaches zero.
            SoundManager.Instance.PlaySound("healing_nosecleaning", false, false, false, 1f);

            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = snot.position;

            StartCoroutine(DestroyStars(stars));

            HealingProcess.Instance.HealWound(woundIndex, snot);

            _healed = true;
        }
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        // Clearing the flag lets the snot heal again if the object is reactivated.
        _healed = false;
    }
}
