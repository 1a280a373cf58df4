namespace Project.Notifications
{
	/// <summary>
	/// How often a notification repeats; None, the default, fires it once.
	/// </summary>
	public enum LocalNotificationInterval
	{
		None
	}
}
