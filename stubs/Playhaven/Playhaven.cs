// Stand-in for the Playhaven SDK: no content server here. Every call before init fails. An app
// open leaves content waiting, the badge number counts what waits, and a content request shows it
// and tells when it is dismissed.
using System;

public static class PlayhavenManager
{
    public static Action<int> badgeCountRequestSucceededEvent = delegate { };
    public static Action<string> badgeCountRequestFailedEvent = delegate { };
    public static Action<string, string> contentDismissedEvent = delegate { };
    public static Action<string, string> contentRequestFailedEvent = delegate { };
}

public static class Playhaven
{
    const string NotInitialized = "not initialized";
    static bool initialized;
    static int waiting;

    public static void init(string token, string secret) { initialized = true; }

    public static void requestAppOpen()
    {
        if (initialized)
        {
            waiting++;
        }
        else
        {
            PlayhavenManager.contentRequestFailedEvent("app_open", NotInitialized);
        }
    }

    public static void getContentBadgeNumber(string placement)
    {
        if (initialized)
        {
            PlayhavenManager.badgeCountRequestSucceededEvent(waiting);
        }
        else
        {
            PlayhavenManager.badgeCountRequestFailedEvent(NotInitialized);
        }
    }

    public static void sendContentRequest(string placement, bool showsOverlayImmediately)
    {
        if (initialized)
        {
            waiting = 0;
            PlayhavenManager.contentDismissedEvent(placement, "dismissed");
        }
        else
        {
            PlayhavenManager.contentRequestFailedEvent(placement, NotInitialized);
        }
    }
}
