/*
 * Shows a coin amount; closing scrolls back to the bear, buying starts the candy pack purchase,
 * and either destroys the panel.
 */
using UnityEngine;

public class GetCoinsPanelScript : MonoBehaviour
{
    public UILabel Label;

    public void SetLabel(int coinsAmount)
    {
        Label.text = coinsAmount.ToString();
    }

    public void OnCloseButton()
    {
        AnimalRotation.Instance.ScrollToBear();
        Destroy(gameObject);
    }

    public void OnGetButton()
    {
        IABPanelScript.Instance.PurchaseCandyPack(2);
        Destroy(gameObject);
    }
}
