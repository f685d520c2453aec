/*
 * Static wrappers around an Android Java notification class: each call creates a handle to the
 * class, invokes one static method on it and disposes the handle. ActivityClassName is passed
 * through as the last argument, so it must be set before scheduling.
 */
using UnityEngine;

public class LocalNotification
{
    private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    public static string ActivityClassName = string.Empty;

    public static int SendNotification(int id, long delaySecs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = false, bool lights = false, string bigIcon = "")
    {
        AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
        if (null != notificationManager)
        {
            // Seconds become milliseconds (5 becomes 5000), and the colour is packed as 0xRRGGBB:
            // (255, 128, 0) gives 255*65536 + 128*256 + 0 = 16744448.
            notificationManager.CallStatic("SetNotification", id, delaySecs*1000L, title, message, message,
                                                              (sound?1:0), (vibrate ? 1 : 0), (lights ? 1 : 0), bigIcon, "app_icon", (bgColor.r * 65536 +bgColor.g*256 + bgColor.b), 0,ActivityClassName);
        }
        notificationManager.Dispose();
        // The caller's id is returned unchanged so it can later be passed to
        // CancelAllNotifications.
        return id;
    }

    public static int SendRepeatingNotification(int id, long delaySecs, long timeoutMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = false, bool lights = false, string bigIcon = "")
    {
        AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
        if (null != notificationManager)
        {
            notificationManager.CallStatic("SetRepeatingNotification", id, delaySecs * 1000L, title, message, message,
                                                                       timeoutMs, (sound ? 1 : 0), (vibrate ? 1 : 0), (lights ? 1 : 0), bigIcon, "app_icon", (bgColor.r * 65536 + bgColor.g * 256 + bgColor.b), ActivityClassName);
        }
        notificationManager.Dispose();
        return id;
    }

    public static void CancelAllNotifications(int[] ids)
    {
        AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
        if (null != notificationManager)
        {
            // One Java call per id; an empty array makes none.
            for (int i=0; i < ids.Length; ++i)
            {
                notificationManager.CallStatic("CancelNotification", ids[i]);
            }
        }
        notificationManager.Dispose();
    }
}
