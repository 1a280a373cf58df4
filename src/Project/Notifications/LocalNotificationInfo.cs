/*
 * Asset holding a title and a pool of messages. Reading GetRandomMessage picks one message
 * uniformly, stores it in CurrentMessage as a side effect, and returns empty when there is no
 * pool.
 */
namespace Project.Notifications
{
    using UnityEngine;

    public class LocalNotificationInfo : ScriptableObject
    {
        public string title;
        public string[] messages;

        public string CurrentMessage;

        public string GetRandomMessage
        {
            get
            {
                if (messages != null)
                {
                    return CurrentMessage = messages[Random.Range(0, messages.Length)];

                }
                return string.Empty;
            }
        }
    }
}
