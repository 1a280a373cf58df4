/*
 * Plain data for one local notification: text, badge count, repeat interval and a local-clock fire
 * time. The fire time is set either directly or as now plus a delay; ScheduleFromDelay(90) fires
 * 90 seconds after the call.
 */
using System;
using UnityEngine;

namespace Project.Notifications
{
    public class LocalNotification
    {
        public string title = string.Empty;
        public string message = string.Empty;
        public DateTime scheduleTime = DateTime.Now;
        public int badgeNum;
        public LocalNotificationInterval repeatInterval;

        public void Schedule(DateTime time)
        {
            scheduleTime = time;
        }

        public void ScheduleFromDelay(double delayInSeconds)
        {
            scheduleTime = DateTime.Now.AddSeconds(delayInSeconds);
        }

    }
}
