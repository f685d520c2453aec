using UnityEngine;

public static class NotificationScheduler
{
	public static void SetActivityClassName(string activityClassName)
	{
		LocalNotification.ActivityClassName = activityClassName;
	}

	/// <summary>
	/// 添加本地推送通知
	/// </summary>
	/// <param name="id">新建的推送消息序号</param>
	/// <param name="title">标题</param>
	/// <param name="msg">内容</param>
	/// <param name="delaySeconds">延迟时间</param>
	public static void ScheduleNotification(int id, string title, string msg, int delaySeconds)
	{
		// Always uses a fixed grey colour. The remaining flags and empty string are passed
		// unchanged.
		LocalNotification.SendNotification(id, delaySeconds, title, msg, new Color32(128, 128, 128, 255), true, false, false, "");
	}

	/// <summary>
	/// 清除本地推送通知
	/// </summary>
	/// <param name="ids">清除的推送消息的序号列表</param>
	public static void CleanNotification(int[] ids)
	{
		// Cancels only the listed ids.
		LocalNotification.CancelAllNotifications(ids);
	}
}
