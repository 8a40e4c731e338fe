// Stand-in for the iOS native plug-in's local notifications, kept in a list as the device would hold them.
using System;
using System.Collections.Generic;

public class ISN_LocalNotification
{
	private static int lastId;

	public readonly int Id = ++lastId;
	public readonly DateTime Date;
	public readonly string Message;
	public readonly bool UseSound;

	public ISN_LocalNotification(DateTime date, string message, bool useSound)
	{
		Date = date;
		Message = message;
		UseSound = useSound;
	}
}

public class IOSNotificationController
{
	public static readonly IOSNotificationController Instance = new IOSNotificationController();

	public readonly List<ISN_LocalNotification> scheduled = new List<ISN_LocalNotification>();

	public string banner;

	/// <summary>
	/// Only adds to the scheduled list. Nothing reaches the device's notification system, as it
	/// would through the plug-in.
	/// </summary>
	public void ScheduleNotification(ISN_LocalNotification notification)
	{
		scheduled.Add(notification);
	}

	public void CancelLocalNotificationById(int id)
	{
		scheduled.RemoveAll(n => n.Id == id);
	}

	public void ShowNotificationBanner(string title, string message)
	{
		banner = title + ": " + message;
	}
}
