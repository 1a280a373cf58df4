namespace Project.Notifications
{
	/// <summary>
	/// A platform's local notifications; a notification is cancelled through the same instance that was
	/// scheduled.
	/// </summary>
	public interface ILocalNotificationService
	{
		void ScheduleNotification(LocalNotification notification);
		void CancelNotification(LocalNotification notification);
		void CancelAllNotifications();
	}
}
