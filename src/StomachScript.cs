using UnityEngine;
using System.Collections;

/// <summary>
/// Healing is tracked by summed swipe amount, not by alpha.
/// </summary>
public class StomachScript : MonoBehaviour 
{
    private float _woundProgress = 0;

    private bool _swiped = false;

    public UISprite Sprite;
       
    public void Swipe(Transform stomach, int woundIndex, float swipeAmount)
    {
      
        // _woundProgress is not clamped, so it heals after 1.0 in total even once alpha stops at
        // zero. With steps of 0.1 that takes 10 swipes.
        _woundProgress += swipeAmount;

        Sprite.alpha -= swipeAmount;

        if(_woundProgress >= 1f && !_swiped)
        {
            HealingProcess.Instance.HealWound(woundIndex, stomach);
            // Stars go under OrigCareParent, unlike the other wounds.
            GameObject stars = NGUITools.AddChild(HealingProcess.Instance.OrigCareParent, HealingProcess.Instance.StarsAnimation);

            stars.transform.position = stomach.position;

            StartCoroutine(DestroyStars(stars));

            _swiped = true;
        }
    }

    /// <summary>
    /// Resets both the flag and the progress so a reused stomach starts from zero.
    /// </summary>
    IEnumerator DestroyStars(GameObject stars)
    {
        yield return new WaitForSeconds(HealingProcess.Instance.StarsAnimTime);

        Destroy(stars);

        NGUITools.SetActive(this.gameObject, false);

        _swiped = false;

        _woundProgress = 0f;
    }
}
