/*
 * Holds the local-notification settings as a ScriptableObject and exposes one cached instance
 * through current.
 */
using UnityEngine;

namespace Project.Notifications
{
    public class NotificationSettings : ScriptableObject
    {
        [Header("Local Notifications")]
        public LocalNotificationInfo notificationInfo;

        public int scheduleHours;

        private static NotificationSettings _current = null;
        public static NotificationSettings current
        {
            get
            {
                if (_current == null)
                {
                    // On first access, loads the asset named NotificationSettings from a Resources
                    // folder.
                    _current = Resources.Load<NotificationSettings>("NotificationSettings");
                }

                if (_current == null)
                {
                    // With no asset found, a blank in-memory instance is used so current never
                    // returns null, and scheduleHours stays 0.
                    _current = ScriptableObject.CreateInstance<NotificationSettings>();
                }

                return _current;
            }
        }
    }
}
