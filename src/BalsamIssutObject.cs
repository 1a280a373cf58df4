/*
 * Fades in an issue overlay as it is swiped. Each Swipe adds SwipeAmount to a child widget's
 * alpha. At alpha 1 it applies care, plays stars, disables its collider and leaves a copy under
 * IssueParent. After StarsAnimTime it hides itself.
 */
using UnityEngine;
using System.Collections;

public class BalsamIssutObject : MonoBehaviour
{
    private UIWidget _widget;
    private bool _swiped;
    public float SwipeAmount;

    public void Awake()
    {
        // Requires at least two children; the second carries the widget.
        _widget = transform.GetChild(1).GetComponent<UIWidget>();
    }

    public void Swipe(Transform balsamIssue, int healIndex)
    {
        // Example: SwipeAmount 0.25 from alpha 0 reaches 1 on the fourth call.
        _widget.alpha += SwipeAmount;
        if (_widget.alpha >= 1 && !_swiped)
        {
            HealingProcess.Instance.TakeCare(healIndex, balsamIssue);
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent, HealingProcess.Instance.StarsAnimation);
            stars.transform.position = balsamIssue.position;
            StartCoroutine(DestroyStars(stars));
            // Blocks repeated TakeCare until DestroyStars clears it.
            _swiped = true;
            GetComponent<BoxCollider2D>().enabled = false;
            GameObject  copy = NGUITools.AddChild(HealingProcess.Instance
                .GetCurrentAnimalData().IssueParent.gameObject, gameObject);
            // The copy gets the same local position values under its new parent.
            copy.transform.localPosition = transform.localPosition;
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
