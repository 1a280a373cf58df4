/*
 * Spends CoinsToSpeedUp coins through DelayTimer to speed up its timer, or destroys the panel on
 * close.
 */
using UnityEngine;

public class SpeedUpPanelScript : MonoBehaviour
{
    public int CoinsToSpeedUp;

    public void OnSpeedUpTimer()
    {
        DelayTimer.Instance.SpeedUpTimerByCoins(CoinsToSpeedUp);
    }

    public void OnCloseButton()
    {
        Destroy(gameObject);
    }
}
