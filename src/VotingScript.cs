/*
 * Runs the rate-the-game panel, whose button stays disabled until a star count is chosen. One to
 * three stars fades to a feedback form; more stars give coins and open the store link. After the
 * form, the button posts the text with device details and grants coins.
 */
using System.Collections;
using UnityEngine;

public class VotingScript : MonoBehaviour
{
    public UISprite[] Stars;
    public string EnabledStarSprite;
    public string DisabledStarSprite;
    public string LikeGameUrl;

    public UIInput InputLabel;

    public GameObject RatePanel;
    public GameObject FeedbackPanel;

    public UIEventButton Button;
    public GameObject ButtonLabel;
    public GameObject ButtonLabel2;
    public string GreenButtonSpriteName;

    public TweenAlpha TweenAlpha;

    private int _rating;

    public void OnEnable()
    {
        Button.state = UIButtonColor.State.Disabled;
        Button.GetComponent<BoxCollider2D>().enabled = false;

        Invoke("PlaySound", 4);
    }

    #region Голосование за приложение //

    /// <summary>
    /// index is the number of stars lit: 3 lights Stars[0] to Stars[2] and dims the rest.
    /// </summary>
    public void Voting(int index)
    {
        AppmetricaLogEvent.Log2StepsEvent("Voting", "Vote1", index + "_stars");

        for (int i = 0; i < Stars.Length; i++)
            Stars[i].spriteName = DisabledStarSprite;

        for (int i = 0; i < index; i++)
            Stars[i].spriteName = EnabledStarSprite;

        _rating = index;
        Button.state = UIButtonColor.State.Normal;
        Button.GetComponent<BoxCollider2D>().enabled = true;
        Button.GetComponent<Animation>().Play();
    }

    private IEnumerator PlayPanelAnimation()
    {
        // The button waits out the fade, so a second click is not taken for the store branch.
        Button.GetComponent<BoxCollider2D>().enabled = false;
        TweenAlpha.enabled = true;
        TweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.5f);
        RatePanel.SetActive(false);
        FeedbackPanel.SetActive(true);
        ButtonLabel.SetActive(false);
        ButtonLabel2.SetActive(true);
        Button.GetComponent<BoxCollider2D>().enabled = true;
    }

    #endregion //

    #region Кнопка //

    public void OnButtonClick()
    {
        // One to three stars fades to the feedback form. Resetting _rating makes the next click
        // take the sending branch.
        if (_rating < 4 && _rating > 0)
        {
            StartCoroutine(PlayPanelAnimation());
            _rating = 0;
            return;
        }

        // Reached on the second click after a low rating, or on the first click for four stars or
        // more.
        if (FeedbackPanel.activeSelf)
        {
            // The coroutine runs on AnimalRotation because this object is deactivated below, which
            // would stop a coroutine of its own.
            AnimalRotation.Instance.StartCoroutine(SendLetter());
            CoinsController.Instance.AddCoinsWithAnimation(100);
        }
        else
        {
            CoinsController.Instance.AddCoinsWithAnimation(100);
            Invoke("OpenStore", 1f);
        }

        gameObject.SetActive(false);
    }

    private IEnumerator SendLetter()
    {
        var subj = string.Concat("[Отзыв] Masha Doctor, ", Application.version, ", ",
            Application.systemLanguage);

        // Fields are joined with HTML line breaks, and the time carries its UTC offset.
        var data = string.Concat("Apk version: ", Application.version, "<br>Device model: ",
            SystemInfo.deviceModel, "<br>Language: ", Application.systemLanguage, "<br>Operating system: ",
            SystemInfo.operatingSystem, "<br>Date: ", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz"), "<br>");

        var body = InputLabel.value + "<br><br><br>" + data;

        // Text under 3 characters sends nothing and skips the extra 100 coins below.
        if (InputLabel.value.Length < 3)
            yield break;

        var form = new WWWForm();
        form.AddField("subject", subj);
        form.AddField("body", body);

        var www = new WWW("http://feedback.example:8880/feedback", form);

        // These coins come on top of the 100 from OnButtonClick and are added before the request
        // finishes, whatever its result.
        CoinsController.Instance.AddCoins(100);
        CoinsController.Instance.GiftingCoinsAnimation();

        yield return www;
    }

    private void OpenStore()
    {
        AppmetricaLogEvent.Log2StepsEvent("Voting", "Vote1", "Go_to_GP");
        Application.OpenURL(LikeGameUrl);
        // VotingPanel is cleared before the destroy, so AnimalRotation no longer refers to this
        // panel.
        AnimalRotation.Instance.VotingPanel = null;
        Destroy(gameObject);
    }

    private void PlaySound()
    {
        SoundManager.Instance.PlaySound("votingpanel_open", true);
    }
    #endregion //
}
