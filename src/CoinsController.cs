/*
 * Holds the player's coin balance in memory, and each change goes through UpdateLabel, which shows
 * it on the label and saves it to PlayerPrefs. Coin animations are driven by coroutines that show
 * the GiftingCoins objects, play their clips and hide them again after one second. Some credits
 * are applied only when that second is over, so the balance reads its old value until then. The
 * panel can be moved between a main and a healing position, and NoMoneyAnimation pulses the label
 * while holding DoDestroy false.
 */
using System.Collections;
using UnityEngine;

public class CoinsController : MonoBehaviour
{
    public static CoinsController Instance;
    public bool DoDestroy = true;
    public GameObject CCTranform;
    public Transform MainPanelPosition;
    public Transform HealingPanelPosition;

    public float Delay;
    private int _counter;
    public UILabel CoinsLabel;
    public Transform DefaultCoin;
    public Vector3 CoinStartOffset, CoinDeathOffset;
    public Transform CoinPrefab;
    public Transform CoinParent;
    public float TweenDuration;
    public float SpawnInterval;

    public int HealingCaringCoins;

    public Animation[] Animations;
    public GameObject[] GiftingCoins;

    protected void Awake()
    {
        // The first instance to wake stays in Instance; later ones do not replace it.
        if (!Instance) Instance = this;
        CCTranform.transform.localPosition = MainPanelPosition.localPosition;
        // A player with no saved balance starts with 15 coins.
        _counter = PlayerPrefs.GetInt(PlayerPrefsConstants.COINS_COUNTER, 15);
        UpdateLabel();
    }

    public void MoveToHealingPos()
    {
        CCTranform.transform.localPosition = HealingPanelPosition.localPosition;
    }

    public void MoveToMainPos()
    {
        CCTranform.transform.localPosition = MainPanelPosition.localPosition;
    }

    public int GetCoinsAmount()
    {
        return _counter;
    }

    public void SetCoinsAmount(int amount)
    {
        _counter = amount;
        UpdateLabel();
    }

    public bool ConsumeCoins(int amount)
    {
        // With a balance of 5, spending 8 returns false and changes nothing, while spending 5
        // succeeds and leaves 0.
        if (_counter - amount < 0) return false;
        _counter -= amount;
        UpdateLabel();
        ConsumeAnimation();
        return true;
    }

    private void ConsumeAnimation()
    {
        // Animations is indexed in step with GiftingCoins, so it needs at least as many entries;
        // clips are named Coin1_consume, Coin2_consume and so on.
        for (var i = 0; i < GiftingCoins.Length; i++)
        {
            var coin = GiftingCoins[i];
            coin.SetActive(true);
            var index = i + 1;
            Animations[i].Play("Coin" + index + "_consume");
        }

        StartCoroutine(ResetConsumeCoins());
    }
    
    private IEnumerator ResetConsumeCoins()
    {
        yield return new WaitForSeconds(1f);

        for (var i = 0; i < GiftingCoins.Length; i++)
        {
            var coin = GiftingCoins[i];
            coin.SetActive(false);
            Animations[i].Stop();
        }
    }

    public void AddCoins(int amount)
    {
        _counter += amount;
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        CoinsLabel.text = _counter.ToString();
        PlayerPrefs.SetInt(PlayerPrefsConstants.COINS_COUNTER, _counter);
    }

    /// <summary>
    /// Must be run with StartCoroutine; it makes two forward-and-back cycles, each taking twice
    /// Delay.
    /// </summary>
    public IEnumerator NoMoneyAnimation()
    {
        DoDestroy = false;
        var color = CoinsLabel.GetComponent<TweenColor>();
        var scale = CoinsLabel.GetComponent<TweenScale>();
        color.duration = Delay;
        for (var i = 0; i < 2; i++)
        {
            color.PlayForward();
            scale.PlayForward();
            yield return new WaitForSeconds(Delay);
            color.PlayReverse();
            scale.PlayReverse();
            yield return new WaitForSeconds(Delay);
        }

        DoDestroy = true;
    }

    public void HackCoins()
    {
        // Sets the balance to exactly 1000 and saves it.
        _counter = 1000;
        UpdateLabel();
    }

    public void GiftingCoinsAnimation()
    {
        SoundManager.Instance.PlaySound("coins_earned");
        
        foreach (var coin in GiftingCoins)
        {
            coin.SetActive(true);
            coin.GetComponent<Animation>().Play();
        }

        StartCoroutine(ResetGiftCoins());        
    }
    
    /// <summary>
    /// Runs one second after GiftingCoinsAnimation and hides the coins; playAutomatically is
    /// cleared so they stay still when shown again.
    /// </summary>
    private IEnumerator ResetGiftCoins()
    {
        yield return new WaitForSeconds(1f);
        foreach (var coin in GiftingCoins)
        {
            coin.SetActive(false);
            var anim = coin.GetComponent<Animation>();
            anim.Stop();
            anim.playAutomatically = false;
        }
        
        // While the voting panel is open, the method returns before crediting anything or
        // refreshing the label.
        if (AnimalRotation.Instance.VotingPanel &&
            AnimalRotation.Instance.VotingPanel.activeSelf) yield break;
        
        // The 3-coin reward is added only when the presents screen is hidden, but the label and
        // saved value are refreshed either way.
        if (!HealingProcess.Instance.PresentsScreen.gameObject.activeSelf)
            _counter += 3;
        UpdateLabel();
    }
    
    
    public void AddCoinsWithAnimation(int amount)
    {
        SoundManager.Instance.PlaySound("coins_earned");
        
        foreach (var coin in GiftingCoins)
        {
            coin.SetActive(true);
            coin.GetComponent<Animation>().Play();
        }

        StartCoroutine(Reset(amount));
    }

    /// <summary>
    /// The amount is added only here, one second after AddCoinsWithAnimation starts.
    /// </summary>
    private IEnumerator Reset(int amount)
    {
        yield return new WaitForSeconds(1f);
        foreach (var coin in GiftingCoins)
        {
            coin.SetActive(false);
            var anim = coin.GetComponent<Animation>();
            anim.Stop();
            anim.playAutomatically = false;
        }

        _counter += amount;
        UpdateLabel();
    }
}
