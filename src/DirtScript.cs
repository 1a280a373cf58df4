/*
 * Models a dirt patch that fades as it is swiped. Each Swipe lowers the alpha of its second
 * child's widget and sometimes spawns foam. When alpha reaches zero, it reports the patch once to
 * HealingProcess, plays stars, then hides the patch.
 */
using System.Collections;
using UnityEngine;

public class DirtScript : MonoBehaviour
{
    public float SwipeAmount;

    private UIWidget _widget;
    private bool _swiped;
    public void Awake()
    {
        _widget = transform.GetChild(1).GetComponent<UIWidget>();
    }

    public void Swipe(Transform dirt, int healIndex)
    {
        _widget.alpha -= SwipeAmount;
        // Foam appears when alpha is within 0.005 of a multiple of 0.3 and above 0.1; with
        // SwipeAmount 0.05 that is at 0.9, 0.6 and 0.3.
        if ((_widget.alpha + 0.005f)%0.3f < 0.01 && _widget.alpha > 0.1f)
        {
            FoamController.Instance.CreateFoam(dirt.position);
        }

        if (_widget.alpha <= 0 && !_swiped)
        {
            HealingProcess.Instance.TakeCare(healIndex, dirt);
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent, HealingProcess.Instance.StarsAnimation);
            stars.transform.position = dirt.position;
            StartCoroutine(DestroyStars(stars));
            // Blocks repeat reports while the stars play, until the coroutine resets it.
            _swiped = true;
        }
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
        NGUITools.SetActive(gameObject, false);
        _swiped = false;
    }
}
