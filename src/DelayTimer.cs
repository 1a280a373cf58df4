/*
 * Runs the countdowns that block animals until an unblock time taken from AnimalTimings.
 * CheckTimer starts a once-per-second Countdown for the selected animal, swaps the normal label
 * for the timer label and puts the shared button into Timer status; UnlockAnimal stops it when
 * time runs out or coins are spent. Separately, while the component is enabled,
 * ScrollTimersCountdown updates one label per animal on the selection panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



public class DelayTimer : MonoBehaviour
{
    public static DelayTimer Instance;
    public UILabel NormalLabel;
    public UILabel TimerLabel;

    public ButtonUpdater UniButton;
    TimeSpan _timeLeft;
    DateTime _timeEnd;
    int _currentAnimalId;

    
    public GameObject SpeedUpPanelPrefab;
    public GameObject SpeedUpPanel;

    readonly TimeSpan _oneSecond = new TimeSpan(0, 0, 1);
    public UILabel[] ScrollLabels;//таймеры на панеле выбора животного

    /// <summary>
    /// Indexed by animal id and sized by ANIMAL_AMOUNT, so ScrollLabels must not be longer than
    /// that.
    /// </summary>
    TimeSpan[] _labelTimesLeft = new TimeSpan[PlayerPrefsConstants.ANIMAL_AMOUNT];
    DateTime[] _labelTimeEnds = new DateTime[PlayerPrefsConstants.ANIMAL_AMOUNT];

    
    public void Awake()
    {
        Instance = this;
    }

    public void OnEnable()
    {
        CheckScrollTimers();
    }

    public void OnDisable()
    {
        // Stops only the scroll-label timer started in OnEnable; Countdown is not cancelled here.
        CancelInvoke("ScrollTimersCountdown");
    }

    void Countdown()
    {
        // Recomputed from the clock on every tick instead of being decremented, so late ticks do
        // not shift the displayed time.
        _timeLeft = _timeEnd - DateTime.Now;

        // On the tick where the remaining time is zero or less, UnlockAnimal cancels further
        // ticks.
        if (_timeLeft <= TimeSpan.Zero)
        {
            UnlockAnimal();
        }

        // Only the minutes and seconds parts are shown, so 1h 05m 30s displays as 05:30.
        TimerLabel.text =  string.Format("{0:D2}:{1:D2}", _timeLeft.Minutes, _timeLeft.Seconds);
        // TimeSpan is immutable and the result is discarded, so this leaves _timeLeft unchanged.
        _timeLeft.Subtract(_oneSecond);

    }

    public void CheckTimer(int animalId)
    {
        _currentAnimalId = animalId;

        // When AnimalTimings reports false for this id, the normal label is restored and any
        // running Countdown is stopped.
        if (!AnimalTimings.Instance.GetAnimalTimingState(animalId))
        {
            SwitchLabels(false);
            if (IsInvoking("Countdown"))
            {
                CancelInvoke("Countdown");
            }

            return;
        }

        _timeEnd = AnimalTimings.Instance.AnimalDelaysData[animalId].UnblockTime;
        // A delay of 0 makes the first tick fire at once, so the label is filled before a second
        // passes.
        InvokeRepeating("Countdown", 0f, 1f);
        SwitchLabels(true);
    }

    void SwitchLabels(bool isTimer)
    {
        NormalLabel.gameObject.SetActive(!isTimer);
        TimerLabel.gameObject.SetActive(isTimer);

        // A price of 0 gives Play, any other price gives Bought (the coin price).
        ButtonUpdater.AnimalStatus normalStatus = AnimalRotation.Instance.AnimalPrices[AnimalRotation.Instance.CurrentAnimalId] == 0 ?
            ButtonUpdater.AnimalStatus.Play : ButtonUpdater.AnimalStatus.Bought;

        ButtonUpdater.AnimalStatus currentStatus = UniButton.GetCurrentStatus();
        if (currentStatus == ButtonUpdater.AnimalStatus.Timer) //Ибо когда основные состояния меняются не исходя из кнопки таймера
        {
            currentStatus = normalStatus;
        }

        // Showing the timer forces Timer status; hiding it keeps any non-Timer status the button
        // already had, so Bought stays Bought.
        UniButton.SetStatus(isTimer ? ButtonUpdater.AnimalStatus.Timer : currentStatus);
    }

    public void UnlockAnimal()
    {
        CancelInvoke("Countdown");
        // Clears the blocking flag in the shared AnimalTimings data before the sound plays and the
        // labels switch back.
        AnimalTimings.Instance.AnimalDelaysData[_currentAnimalId].BlockedByTimer = false;
        SoundManager.Instance.PlaySound("mainpanel_ontimerend",false, false);
        SwitchLabels(false);
    }

    public void SpeedUpTimerByCoins(int coins)
    {
        AppmetricaLogEvent.Log2StepsEvent("Costs", "boost_timer", "skip_timer");

        // Coins are charged first; only on success is the animal unlocked, its scroll label hidden
        // and the panel destroyed, otherwise AnimalRotation is asked to show the coins panel for
        // this amount.
        if (CoinsController.Instance.ConsumeCoins(coins))
        {
            AnimalTimings.Instance.UnlockAnimal(_currentAnimalId);
            ScrollLabels[_currentAnimalId].gameObject.SetActive(false);
            ScenarioScript.Instance.IsScenario = false;

            UnlockAnimal();

            //кнопка сразу становится нажимаемой

            ButtonUpdater.AnimalStatus normalStatus =
                AnimalRotation.Instance.AnimalPrices[AnimalRotation.Instance.CurrentAnimalId] > 0
                    ? ButtonUpdater.AnimalStatus.Bought
                    : ButtonUpdater.AnimalStatus.Play;

            // Applied after UnlockAnimal, so it overrides the status SwitchLabels chose.
            UniButton.SetStatus(normalStatus);

            // SpeedUpPanel must already exist, as OpenSpeedUpPanel creates it.
            Destroy(SpeedUpPanel.gameObject);

            AppmetricaLogEvent.Log3StepsEvent("Costs", "boost_timer", "timer_coast", coins.ToString());
        }
        else
        {
            AnimalRotation.Instance.GetCoinsPanelEnabling(coins);
        }
    }


    //таймеры прокрутки

    void CheckScrollTimers()
    {
        // Only blocked animals get their label shown and their end time stored; other labels keep
        // their current active state.
        for (int i = 0; i < ScrollLabels.Length; i++)
        {
            if (AnimalTimings.Instance.AnimalDelaysData[i].BlockedByTimer)
            {
                ScrollLabels[i].gameObject.SetActive(true);
                _labelTimeEnds[i] = AnimalTimings.Instance.AnimalDelaysData[i].UnblockTime;
            }
        }

       // Started on each enable and cancelled in OnDisable, so enable and disable cycles do not
       // stack it.
       InvokeRepeating("ScrollTimersCountdown", 0f, 1f);
    }

    void ScrollTimersCountdown()
    {
        for (int i = 0; i < ScrollLabels.Length; i++)
        {
            // A label's active state acts as its running flag: it is updated only while shown and
            // is hidden once its time reaches zero.
            if (ScrollLabels[i].gameObject.activeSelf)
            {
                _labelTimesLeft[i] = _labelTimeEnds[i] - DateTime.Now;

                if (_labelTimesLeft[i] <= TimeSpan.Zero)
                {
                    ScrollLabels[i].gameObject.SetActive(false);
                }

                ScrollLabels[i].text = string.Format("{0:D2}:{1:D2}", _labelTimesLeft[i].Minutes, _labelTimesLeft[i].Seconds);
                _labelTimesLeft[i].Subtract(_oneSecond);

            }
        }
    }

    public void OpenSpeedUpPanel()
    {
        // Only one panel is kept at a time; Unity's bool test treats a destroyed panel as absent,
        // so a new one can then be created.
        if (SpeedUpPanel)
        {
            return;
        }

        SpeedUpPanel = NGUITools.AddChild(AnimalRotation.Instance.gameObject, SpeedUpPanelPrefab);
    }
}
