/*
 * Runs once on Start and needs an Android player. It gets the current Unity activity and passes it
 * to a static Java notification generator, along with the integer 0, a title, a subtitle, a link
 * string and two button labels.
 */
using UnityEngine;

public class LibTest : MonoBehaviour
{
    private void Start()
    {
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass notificationGenerator =
            new AndroidJavaClass("com.syranex.localnotifications.NotificationGenerator");
        var parameters = new System.Collections.Generic.List<object>();
        parameters.Add(activityObject);
        parameters.Add(0);
        parameters.Add("Test title");
        parameters.Add("Test subtitle");
        parameters.Add("http://api.notifications.example");
        parameters.Add("Confirm");
        parameters.Add("Decline");
        notificationGenerator.CallStatic("generateNotification", parameters.ToArray());
    }
}
