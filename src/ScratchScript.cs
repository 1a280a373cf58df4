/*
 * Clears a scratch by swiping. Each swipe lowers child 1's alpha by SwipeAmount, and alpha near
 * 0.3, 0.6 or 0.9 briefly shows the pain face. At zero, it spawns stars, reports the heal and
 * deactivates after the star animation.
 */
using UnityEngine;
using System.Collections;

public class ScratchScript : MonoBehaviour
{
    public float SwipeAmount;
    private UIWidget _widget;
    private bool _healed = false;

    public void Awake()
    {
        _widget = transform.GetChild(1).GetComponent<UIWidget>();
    }

    public void Swipe(Transform scratch)
    {
        _widget.alpha -= SwipeAmount;

        if ((_widget.alpha + 0.005f) % 0.3f < 0.01 && _widget.alpha > 0.1)
        {
            PainFacesController.Instance.ChangeFace(HealingProcess.Instance.GetCurrentPainFace());
        }

        if (_widget.alpha <= 0 && !_healed)
        {
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = scratch.position;

            StartCoroutine(DestroyStars(stars));

            // The heal index is read from CottonTool.Instance, not passed in by the caller.
            HealingProcess.Instance.HealWound(CottonTool.Instance.WoundHealIndex, scratch);

            // _healed blocks a second heal until DestroyStars clears it.
            _healed = true;
        }
    }

    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        _healed = false;
    }
}
