// Stand-in for the Android native plug-in's local notifications, pop-ups, mail and immersive mode:
// no device here. Notifications are kept, a shown pop-up waits for the player's tap (Tap, given
// by the host or a test), and the rest is printed.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
    public List<string> scheduled = new List<string>();

    public void ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(title + ": " + message + " in " + seconds + " s");
    }

    public void CancelAllLocalNotifications() { scheduled.Clear(); }
}

public enum AndroidDialogResult
{
    YES,
    NO
}

public class AndroidMessage : MonoBehaviour
{
    public System.Action OnComplete = delegate { };

    public static AndroidMessage Create(string title, string message)
    {
        return Create(title, message, "Ok");
    }

    public static AndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("Message: " + title + ": " + message + " [" + ok + "]");
        return new GameObject("AndroidMessage").AddComponent<AndroidMessage>();
    }

    public void Tap()
    {
        Destroy(gameObject);
        OnComplete();
    }
}

public class AndroidDialog : MonoBehaviour
{
    public System.Action<AndroidDialogResult> OnComplete = delegate { };

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("Dialog: " + title + ": " + message + " [" + yes + "] [" + no + "]");
        return new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
    }

    public void Tap(AndroidDialogResult result)
    {
        Destroy(gameObject);
        OnComplete(result);
    }
}

public static class AndroidSocialGate
{
    public static void SendMail(string chooserTitle, string body, string subject, string recipients)
    {
        Debug.Log("Mail to " + recipients + ": " + subject);
    }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
    public void EnableImmersiveMode() { Debug.Log("Immersive mode on"); }
}
