/*
 * Handles one dry-hair patch swiped by the hair dryer. Each Swipe lowers the alpha of its second
 * child's widget. The first time alpha reaches zero, the patch turns off its own collider and
 * reports itself to HealingProcess.TakeCare. If it is still active, it then plays stars before
 * hiding itself.
 */
using System.Collections;
using UnityEngine;

public class DryHairController : MonoBehaviour
{
    public float SwipeAmount;

    private UIWidget _widget;
    private bool _swiped;
    private BoxCollider2D _boxCollider2D;

    public void Awake()
    {
        _widget = transform.GetChild(1).GetComponent<UIWidget>();
        _boxCollider2D = GetComponent<BoxCollider2D>();
    }

    public void Swipe(Transform hair, int healIndex)
    {
        _widget.alpha -= SwipeAmount;
        if (_widget.alpha <= 0 && !_swiped)
        {
            _swiped = true;
            _boxCollider2D.enabled = false;
            // CheckWoundsArray is true when exactly one entry of the wound list is non-null. In
            // that case the whole DryHair widget is made transparent before this patch is
            // reported.
            if (CheckWoundsArray(healIndex))
            {
                HealingProcess.Instance.GetCurrentAnimalData().DryHair.alpha = 0;
            }
            HealingProcess.Instance.TakeCare(healIndex, hair);
            // Checked after TakeCare, so the stars and the delayed hide are skipped if the patch
            // is no longer active by then.
            if (gameObject.activeSelf)
            {
                GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent, HealingProcess.Instance.StarsAnimation);
                stars.transform.position = hair.position;
                StartCoroutine(DestroyStars(stars));
            }
        }
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
        NGUITools.SetActive(gameObject, false);
        _swiped = false;
    }

    private bool CheckWoundsArray(int index)
    {
        Transform[] wounds = HealingProcess.Instance.Wounds[index].Wounds;
        int count = 0;
        for (int i = 0; i < wounds.Length; i++)
        {
            if (wounds[i] != null)
            {
                count++;
            }
        }
        if (count == 1)
        {
            return true;
        }
        return false;
    }
}
