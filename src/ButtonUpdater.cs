/*
 * Sets the action button's sprite, label and pulse animation from an AnimalStatus. ButtonSprite
 * and ButtonLabel are indexed by the enum's integer value, Play = 0 through Healthy = 5, so their
 * order must follow the enum.
 */
using UnityEngine;

public class ButtonUpdater : MonoBehaviour
{
    public string[] ButtonSprite;
    public GameObject[] ButtonLabel;
    public UISprite Button;
    public Animation ButtonAnimation;

    public GameObject PurchaseStateIcons;
    public GameObject RewardUnlockButton;

    private AnimalStatus _currentStatus;

    public enum AnimalStatus
    {
        Play,
        Timer,
        Buy,
        Soon,
        Bought,
        Healthy
    }

    #region Button Reaction //

    public void SetStatus(AnimalStatus newStatus)
    {
        _currentStatus = newStatus;
        UpdateButton();

    }

    public void UpdateButton()
    {
        ButtonAnimation.Play();

        PurchaseStateIcons.SetActive(false);

        // An id equal to ANIMAL_AMOUNT overrides whatever status was set with Buy and shows the
        // purchase icons.
        if (AnimalRotation.Instance.CurrentAnimalId == PlayerPrefsConstants.ANIMAL_AMOUNT)
        {
            _currentStatus = AnimalStatus.Buy;
            PurchaseStateIcons.SetActive(true);
        }

        Button.spriteName = ButtonSprite[(int)_currentStatus];
        foreach (var label in ButtonLabel)
            label.SetActive(false);

        if (RewardUnlockButton.activeSelf)
        {
            RewardUnlockButton.SetActive(false);
        }

        ButtonLabel[(int)_currentStatus].SetActive(true);

        // Only Play and Buy keep pulsing; the others stop the animation and reset the scale it may
        // have left mid-cycle.
        if (_currentStatus != AnimalStatus.Play && _currentStatus != AnimalStatus.Buy)
        {
            ButtonAnimation.Stop();
            Button.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        if (_currentStatus == AnimalStatus.Bought)
        {
            string price = AnimalRotation.Instance.AnimalPrices[AnimalRotation.Instance.CurrentAnimalId].ToString();
            // Puts a space before the last three digits: 12500 becomes "12 500".
            string lowNumbers = price.Substring(price.Length - 3, 3);
            string highNumbers = price.Substring(0, price.Length - 3);
            ButtonLabel[(int)AnimalStatus.Bought].GetComponent<UILabel>().text = highNumbers + " " + lowNumbers;
            RewardUnlockButton.SetActive(true);
        }
    }

    public AnimalStatus GetCurrentStatus()
    {
        return _currentStatus;
    }

    #endregion //
}
