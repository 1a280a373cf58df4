/*
 * Schedules local notifications from the Pushes table and turns pushes that have fired into
 * in-game rewards and analytics events. _triggerTime holds each push's due time as a string at the
 * same index and is saved to player prefs. UpdatePushes reschedules the UpdateOnStart pushes and
 * records their due times. CheckCurrentPushes then starts GenerateCallback for each push whose
 * window is open now.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Project.Notifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = System.Object;



public class LocalNotificationsScript : MonoBehaviour
{
    [Serializable]
    public class Push
    {
        public string Name;
        public PushType Type;
        public float DelayTime;
        public string Title;
        public string Text;

        public bool UpdateOnStart;
        /// <summary>
        /// Seconds after the due time during which a return still counts; after that the push is
        /// not granted.
        /// </summary>
        public float CheckBorderInSeconds;
    }

    public enum PushType
    {
        OnAllHealed,
        DailyCandyPush,
        Day3CandyPush,
        OnHealingBrake,
        On10DayAnimalGift,
        On14DaysPush,
        On21DaysPush,
        On30DaysPush,
        WakeUp
    }

    public static LocalNotificationsScript Instance;

    public Push[] Pushes;

    /// <summary>
    /// Parallel to Pushes by index, so reordering Pushes shifts which stored time belongs to which
    /// push; an empty entry means nothing is pending.
    /// </summary>
    public string[] _triggerTime;
    public string[] AllHealeadPushTexts;

    private ILocalNotificationService _serviceImpl;
    private LocalNotification _healingBrake;


    public void Awake()
    {

        Instance = this;

        // If the stored length differs from Pushes, entries are kept by index and padded with
        // empty strings or cut: 3 stored for 5 pushes leaves indices 3 and 4 empty.
        _triggerTime = PlayerPrefsX.GetStringArray(PlayerPrefsConstants.PUSHES_TRIGGER_TIMERS, string.Empty, Pushes.Length);
        if (_triggerTime.Length != Pushes.Length)
        {
            var resizedTimes = new string[Pushes.Length];
            for (int i = 0; i < resizedTimes.Length; i++)
            {
                if (i < _triggerTime.Length)
                    resizedTimes[i] = _triggerTime[i];
                else
                    resizedTimes[i] = string.Empty;
            }
            _triggerTime = resizedTimes;
            PlayerPrefsX.SetStringArray(PlayerPrefsConstants.PUSHES_TRIGGER_TIMERS, _triggerTime);
        }

        // The Android service is the only implementation assigned.
        _serviceImpl = new AndroidLocalNotificationServiceImpl();
    }

    #region Update //

    public IEnumerator UpdatePushes()
    {
        yield return new WaitForSeconds(7f);

        // Clears everything first, so only the UpdateOnStart pushes stay scheduled; any earlier
        // reminder is cancelled too.
        _serviceImpl.CancelAllNotifications();
        foreach (var push in Pushes.Where(x => x.UpdateOnStart))
        {
            var newNotification = new LocalNotification();
            newNotification.title = Localization.Get(push.Title);
            // The name placeholder is blanked, as these texts go out without a name.
            newNotification.message = Localization.Get(push.Text).Replace("@character's_name", string.Empty);
            newNotification.ScheduleFromDelay(push.DelayTime);

            // Convert.ToString writes the time in the current culture's format, which
            // Convert.ToDateTime in CheckCurrentPushes reads back in the same culture.
            _triggerTime[Array.IndexOf(Pushes, push)] = Convert.ToString(DateTime.Now + TimeSpan.FromSeconds(push.DelayTime));
            _serviceImpl.ScheduleNotification(newNotification);
        }

        PlayerPrefsX.SetStringArray(PlayerPrefsConstants.PUSHES_TRIGGER_TIMERS, _triggerTime);
    }

    #endregion //

    #region On Push Event // 

    public void CheckCurrentPushes()
    {
        for (int i = 0; i < Pushes.Length; i++)
        {
            // Example: due at 10:00 with a border of 3600 seconds, a check at 10:30 grants it and
            // one at 11:05 does not; an empty entry is skipped.
            if (_triggerTime[i] != string.Empty && DateTime.Now > Convert.ToDateTime(_triggerTime[i]) &&
                DateTime.Now < Convert.ToDateTime(_triggerTime[i]) + TimeSpan.FromSeconds(Pushes[i].CheckBorderInSeconds))
            {
                StartCoroutine(GenerateCallback(Pushes[i].Type));
                // Granted once: a later resume or start does not grant it again.
                _triggerTime[i] = string.Empty;
            }
        }
    }

    /// <summary>
    /// Runs one second after the check; OnAllHealed and WakeUp have no case and do nothing, while
    /// the two candy pushes give 500 and 2000 coins.
    /// </summary>
    private IEnumerator GenerateCallback(PushType type)
    {
        yield return new WaitForSeconds(1f);

        switch (type)
        {
            case PushType.On10DayAnimalGift:
                AnimalRotation.Instance.OnPushAnimalGift();
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "new_character");
                break;
            case PushType.DailyCandyPush:
                AnimalRotation.Instance.OnCandyPush(500);
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "candy_gift_1");
                break;
            case PushType.Day3CandyPush:
                AnimalRotation.Instance.OnCandyPush(2000);
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "candy_gift_3");
                break;
            case PushType.On14DaysPush:
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "push_14_day");
                break;
            case PushType.On21DaysPush:
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "push_21_day");
                break;
            case PushType.On30DaysPush:
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "push_30_day");
                break;
            case PushType.OnHealingBrake:
                AppmetricaLogEvent.Log2StepsEvent("Purshes", "unhealed_character");
                break;
        }
    }

    #endregion //

    #region Pause Steps //

    /// <summary>
    /// Resuming in the Main scene grants the pushes that fired meanwhile, as a start does. The rest
    /// applies only while the healing screen is open. Pausing schedules the healing-break reminder
    /// with the current animal's name, and resuming cancels it. First throws if Pushes has no
    /// OnHealingBrake entry.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        if (!isPaused && SceneManager.GetActiveScene().name == "Main") CheckCurrentPushes();
        if (SceneManager.GetActiveScene().name == "Main")
            if (HealingProcess.Instance.HealingScreen.gameObject.activeSelf)
            {
                var push = Pushes.First(x => x.Type == PushType.OnHealingBrake);

                var healingBrake = new LocalNotification();
                healingBrake.title = Localization.Get(push.Title);
                // Unlike UpdatePushes, the reminder names the animal currently shown.
                healingBrake.message = Localization.Get(push.Text).Replace("@character's_name", AnimalRotation.Instance.AnimalName.text);

                if (isPaused)
                {
                    healingBrake.ScheduleFromDelay(push.DelayTime);

                    // Recording the due time lets a later CheckCurrentPushes log the break once it
                    // has fired.
                    _triggerTime[Array.IndexOf(Pushes, push)] = Convert.ToString(DateTime.Now + TimeSpan.FromSeconds(push.DelayTime));
                    // The object is kept so resume can cancel this same notification; the one
                    // built on resume is never scheduled.
                    _serviceImpl.ScheduleNotification(_healingBrake = healingBrake);
                }
                else
                {
                    _serviceImpl.CancelNotification(_healingBrake);
                }
            }
    }

    #endregion //
}
