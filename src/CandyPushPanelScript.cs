/*
 * Credits the coins shown on its label when OK is pressed, logs them as a 500-coin or other candy
 * gift, then destroys itself.
 */
using System.Collections;
using UnityEngine;

public class CandyPushPanelScript : MonoBehaviour
{
    public UILabel Coins;

    public void SetCoinsAmount(int amount)
    {
        Coins.text = amount.ToString();
    }

    public void OnOkButtonClick()
    {
        CoinsController.Instance.AddCoinsWithAnimation(int.Parse(Coins.text));
        var giftName = int.Parse(Coins.text) == 500 ? "candy_gift_1" : "candy_gift_2";
        AppmetricaLogEvent.Log3StepsEvent("Revenue", "purshes", giftName, Coins.text);
        Destroy(gameObject);
        // Runs on HealingProcess because this panel is being destroyed; unloading after the frame
        // lets its assets be freed.
        HealingProcess.Instance.StartCoroutine(Unload());
    }

    private IEnumerator Unload()
    {
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
    }
}
