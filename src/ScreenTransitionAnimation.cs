/*
 * Covers a panel switch with a full-screen texture. Play records the from and to panels and fades
 * the cover in; for index 0 it also shows the label, plays the ambulance sound and picks the
 * ambulance clip by direction. AlphaBack, once the cover's alpha reaches 0.1, swaps the panels
 * after 0.2 s, waits AnimationTime, fades the cover out and hides it half a second later.
 * HomeButtonBlocker stays set from Play until TurnOff finishes.
 */
using UnityEngine;

public class ScreenTransitionAnimation : MonoBehaviour
{
    public Texture[]    Textures;
    public float        AnimationTime;
    public float        AmbulanceAnimTime;
    public GameObject   Texture;
    public UITexture    UiTexture;
    public GameObject   Label;
    public TweenAlpha   Tween;
    public Animation    AmbulanceAnimation;
    public AnimationClip AmbulanceForwardAnim;
    public AnimationClip AmbulanceReverseAnim;
    public static ScreenTransitionAnimation Instance;

    private UIPanel _from;
    private UIPanel _to;
    private bool    _isAnimationPlay;

    public void Awake()
    {
        Instance = this;
    }

    public void Play(int index, UIPanel from, UIPanel to)
    {
        HealingProcess.Instance.HomeButtonBlocker = true;
        _from = from;
        _to = to;
        _isAnimationPlay =  index == 0;
        UiTexture.mainTexture = Textures[index];
        UiTexture.alpha = 0f;
        Texture.SetActive(true);
        Tween.PlayForward();
        if (_isAnimationPlay)
        {
            SoundManager.Instance.PlaySound("screentransition_ambulancemove");
        }
        // Overwrites the inspector value on every Play: index 0 waits AmbulanceAnimTime, and other
        // indexes wait nothing.
        AnimationTime = index == 0 ? AmbulanceAnimTime : 0f;
        Label.SetActive(index == 0);
        // The forward clip is used only when the destination is HealingScreen.
        AmbulanceAnimation.clip = _to == HealingProcess.Instance.HealingScreen ? AmbulanceForwardAnim : AmbulanceReverseAnim;

    }

    public void AlphaBack()
    {
        if (UiTexture.alpha < 0.1f)
        {
            return;
        }
        StartCoroutine(SwapPanels());
    }


    private System.Collections.IEnumerator SwapPanels()
    {
        yield return new WaitForSeconds(0.2f);
        if (_isAnimationPlay)
        {
            AmbulanceAnimation.Play();
        }
        // _from may be null, and Unity's bool conversion also skips a destroyed panel.
        if (_from)
        {
            _from.gameObject.SetActive(false);
        }
        _to.gameObject.SetActive(true);
        yield return new WaitForSeconds(AnimationTime);
        Tween.PlayReverse();
        StartCoroutine(TurnOff());
    }

    private System.Collections.IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(0.5f);
        Texture.SetActive(false);
        UiTexture.alpha = 0f;
        HealingProcess.Instance.HomeButtonBlocker = false;
    }
}
