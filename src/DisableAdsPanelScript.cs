/*
 * Close and Yes both end the home-screen routine, with true or false; Yes first starts the
 * disable-ads purchase.
 */
using UnityEngine;

public class DisableAdsPanelScript : MonoBehaviour
{
    public void OnCloseButtonClick()
    {
        HealingProcess.Instance.CancelToHomeScreenRoutine(true);
    }

    public void OnYesButtonClick()
    {
        IABPanelScript.Instance.PurchaseDisableAds(4);
        HealingProcess.Instance.CancelToHomeScreenRoutine(false);
    }
}
