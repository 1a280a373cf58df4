/*
 * Adds swipe amounts for one tooth, and once progress reaches 0.98 calls TakeCare a single time
 * and shows stars at the tooth. After StarsAnimTime, DestroyStars removes the stars, hides this
 * object and resets progress and _swiped so it can count again.
 */
using System.Collections;
using UnityEngine;

public class ToothBrushWound : MonoBehaviour
{
    private float _woundProgress;
    private bool _swiped;

    public void Swipe(Transform tooth, int woundIndex, float swipeAmount)
    {
        _woundProgress += swipeAmount;
        if (_woundProgress >= 0.98 && !_swiped)
        {
            HealingProcess.Instance.TakeCare(woundIndex,tooth);  
            var starsObj = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent ,HealingProcess.Instance.StarsAnimation);
            starsObj.transform.position = tooth.position;
            StartCoroutine(DestroyStars(starsObj));

            _swiped = true;
            
        }
    }

    private IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);
        Destroy(stars);
        NGUITools.SetActive(gameObject, false);
        _swiped = false;
        _woundProgress = 0f;
    }
    
}
