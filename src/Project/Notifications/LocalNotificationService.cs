/*
 * Keeps one persistent component plus a static list of pending notifications, which the static Add
 * and Remove methods edit without needing the component. A later duplicate component removes
 * itself in Awake, and only the kept instance empties the list when it is destroyed. Cancelling
 * reaches the platform only through the instance's service implementation, and it does nothing
 * when either the instance or the implementation is absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Project.Notifications
{
    public sealed class LocalNotificationService : MonoBehaviour
    {
        private static LocalNotificationService _instance = null;
        private ILocalNotificationService _serviceImpl;
        /// <summary>
        /// Static, so the list is shared across instances and survives scene loads until the kept
        /// instance's OnDestroy clears it.
        /// </summary>
        private static List<LocalNotification> _notifications = new List<LocalNotification>();

        private void Awake()
        {
            if (_instance != null && _instance != this)
            {
                // Destroy(this) removes only this component, not its GameObject.
                UnityEngine.Object.Destroy(this);
                return;
            }

            _instance = this;
            // Keeps the kept component's object alive across scene loads.
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
        }

        void OnApplicationFocus(bool focused)
        {
        }

        private void cancelNotifications()
        {
            Debug.Log("LocalNotificationService.Cancel()");

            if (_serviceImpl != null)
            {
                _serviceImpl.CancelAllNotifications();
            }
        }

        private void scheduleNotifications()
        {
        }

        private void OnDestroy()
        {
            // Only the kept instance empties the shared list; a rejected duplicate leaves it.
            if (_instance == this)
            {
                _notifications.Clear();
                _instance = null;
            }
        }

        public static LocalNotification AddNotification()
        {
            var notification = new LocalNotification();
            // Each call adds a separate entry; the returned object is the caller's handle for a
            // later RemoveNotification.
            _notifications.Add(notification);
            return notification;
        }

        public static void RemoveNotification(LocalNotification notification)
        {
            if (notification != null)
            {
                _notifications.Remove(notification);
            }
        }

        public static void RemoveAllNotifications()
        {
            _notifications.Clear();
        }

        public static void CancelAllNotifications()
        {
            // Callable before any instance exists, in which case it returns without effect.
            if (_instance != null)
            {
                _instance.cancelNotifications();
            }
        }
    }
}
