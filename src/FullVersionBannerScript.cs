/*
 * Starts the full-version purchase from the banner, or shows the no-connection panel instead when
 * offline; closing destroys the banner and unloads unused assets after the frame.
 */
using System.Collections;
using UnityEngine;

public class FullVersionBannerScript : MonoBehaviour
{
    public void OnGetButtonClick()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetCoonection.Instance.CreatePanel();
            return;
        }

        IABPanelScript.Instance.PurchaseFullVersion(3);
        IABPanelScript.Instance.LogFullScreenBannerClick();
    }

    public void OnCloseButtonClick()
    {
        Destroy(gameObject);
        HealingProcess.Instance.StartCoroutine(Unload());
    }

    private IEnumerator Unload()
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }
}
