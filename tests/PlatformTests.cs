using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlatformTests : GameTest
{
    [Fact]
    public void GooglePlaySignsInReportsAndLoadsScoresAndUnlocksAchievements()
    {
        Application.LoadLevel(Scenes.Menu);
        Frames(1);
        // Loading the menu signs the player in to Google Play.
        Assert.True(Game.GameCenterAuth);

        int loaded = -1;
        // -1 means the callback never came and -2 a failed load; a success returns the 300
        // reported just before.
        AlleTro.Bridge.OnScoreLoaded += (success, score) => loaded = success ? score : -2;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.GameCenterLeaderboardScoreLoaded);
        AlleTro.Bridge.reportScore(300, "board");
        AlleTro.Bridge.loadCurrentPlayerScore("board");
        Assert.Equal(300, loaded);

        AlleTro.Bridge.showLeaderboards();
        AlleTro.Bridge.showLeaderboard("board");
        Assert.Contains("Google Play: leaderboards shown", log.ToString());
        Assert.Contains("Google Play: leaderboard board shown", log.ToString());
        AlleTro.Bridge.UnlockAchievement("achievement");
        Assert.Equal(new[] { "achievement" }, SA_Singleton<GooglePlayManager>.instance.unlockedAchievements);

        bool disconnected = false;
        AlleTro.Bridge.OnPlayerDisconnected += () => disconnected = true;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.PlayerDisconnected);
        // Firing the connection's disconnect event by name reaches the bridge's handler, and
        // through it the test's delegate.
        SA_Singleton<GooglePlayConnection>.instance.dispatch("player_disconnected");
        Assert.True(disconnected);
    }

    [Fact]
    public void NotificationsAreScheduledUnderTheGamesNameAndCancelled()
    {
        AlleTro.Bridge.ScheduleNotification(60, "Your car is waiting", true, 1);
        // The product name prefixes the text and the delay is shown in seconds; the other two
        // arguments leave no trace here.
        Assert.Equal(new[] { "Racing game: Your car is waiting in 60 s" }, SA_Singleton<AndroidNotificationManager>.instance.scheduled);
        AlleTro.Bridge.CancelAllLocalNotifications();
        Assert.Empty(SA_Singleton<AndroidNotificationManager>.instance.scheduled);
    }

    [Fact]
    public void AdsReachBridgesDisplayListeners()
    {
        string told = "";
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => told += "interstitial " + tag + " " + state + ";";
        AlleTro.Bridge.VideoAdDisplayListenerDelegate += (state, tag) => told += "video " + tag + " " + state + ";";
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += (state, tag) => told += "incentivized " + tag + " " + state + ";";
        AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.InterstitialAdDisplayListenerHeyzap);
        AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.VideoAdDisplayListenerHeyzap);
        AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.IncentivizedAdDisplayListenerHeyzap);

        // Shown before any fetch, the interstitial reports failed; after its fetch it shows and
        // hides.
        AlleTro.Bridge.showHZInterstitialAd("a");
        AlleTro.Bridge.fetchHZInterstitialAd("a");
        AlleTro.Bridge.fetchHZVideoAd("b");
        AlleTro.Bridge.fetchHZIncentivizedAd("c");
        Assert.True(AlleTro.Bridge.isAvailableHZIncentivizedAd("c"));
        AlleTro.Bridge.showHZInterstitialAd("a");
        AlleTro.Bridge.showHZVideoAd("b");
        AlleTro.Bridge.showHZIncentivizedAd("c");
        // The incentivized ad reports its completed result between show and hide.
        Assert.Equal("interstitial a failed;interstitial a show;interstitial a hide;video b show;video b hide;"
            + "incentivized c show;incentivized c incentivized_result_complete;incentivized c hide;", told);
        // Showing the incentivized ad uses it up.
        Assert.False(AlleTro.Bridge.isAvailableHZIncentivizedAd("c"));

        // Starting with no options makes c available again, while the flag that disables automatic
        // fetching leaves it unavailable.
        AlleTro.Bridge.startHeyzapAds("publisher", AlleTro.Bridge.FlagNoOptions);
        Assert.True(AlleTro.Bridge.isAvailableHZIncentivizedAd("c"));
        AlleTro.Bridge.startHeyzapAds("publisher", AlleTro.Bridge.FlagDisableAutomaticFetching);
        Assert.False(AlleTro.Bridge.isAvailableHZIncentivizedAd("c"));
        AlleTro.Bridge.showMediationTestSuiteHeyzapAds();
        Assert.Contains("Heyzap: mediation test suite shown", log.ToString());
    }

    [Fact]
    public void PlayhavenCallsReachTheEventsThatBridgeSubscribes()
    {
        string told = "";
        AlleTro.Bridge.badgeCountRequestSucceededEventPlayhaven += count => told += "badge " + count + ";";
        AlleTro.Bridge.badgeCountRequestFailedEventPlayhaven += error => told += "badge failed;";
        AlleTro.Bridge.contentDismissedEventPlayhaven += (placement, reason) => told += placement + " " + reason + ";";
        AlleTro.Bridge.contentRequestFailedEventPlayhaven += (placement, error) => told += placement + " failed;";
        // The order below matters: before initPlayhaven and the app-open request, the badge and
        // content requests fail; after them they succeed; after unsubscribing, the last badge
        // request reports nothing.
        AlleTro.Bridge.SubscribeDelegatesPlayhaven();

        AlleTro.Bridge.getContentBadgeNumberPlayhaven("more");
        AlleTro.Bridge.sendContentRequestPlayhaven("more", true);
        AlleTro.Bridge.initPlayhaven("token", "secret");
        AlleTro.Bridge.requestAppOpenPlayhaven();
        AlleTro.Bridge.getContentBadgeNumberPlayhaven("more");
        AlleTro.Bridge.sendContentRequestPlayhaven("more", true);
        AlleTro.Bridge.UnsubscribeDelegatesPlayhaven();
        AlleTro.Bridge.getContentBadgeNumberPlayhaven("more");
        Assert.Equal("badge failed;more failed;badge 1;more dismissed;", told);
    }

    [Fact]
    public void NativeScreensShowAndTheirAnswersReachTheCaller()
    {
        AlleTro.Bridge.showMessage("Title", "Hello");
        // The bridge's message comes with a single Ok button.
        Assert.Contains("Message: Title: Hello [Ok]", log.ToString());

        bool closed = false;
        AlleTro.Message.Create("Title", "Bye").OnComplete += () => closed = true;
        // Two messages now exist, the one shown above and this one; the test takes the last one
        // found as the new one and taps it, which fires OnComplete.
        Object.FindObjectsOfType<AndroidMessage>().Last().Tap();
        Assert.True(closed);

        var answers = new List<bool>();
        AlleTro.Dialog.Create("Title", "Sure?", "Yes", "No").OnComplete += answers.Add;
        // YES reaches OnComplete as true, and NO as false.
        Object.FindObjectOfType<AndroidDialog>().Tap(AndroidDialogResult.YES);
        AlleTro.Dialog.Create("Title", "Sure?", "Yes", "No").OnComplete += answers.Add;
        Object.FindObjectOfType<AndroidDialog>().Tap(AndroidDialogResult.NO);
        Assert.Equal(new[] { true, false }, answers);

        AlleTro.Bridge.sendMail("Hi", "player@example.com");
        AlleTro.Bridge.viewStoreProduct("market://details?id=game");
        AlleTro.Bridge.EnableImmersiveMode();
        // Mail, the store link and immersive mode leave only console lines; the store link goes
        // through Application.OpenURL, which this setup prints.
        Assert.Contains("Mail to player@example.com: Hi", log.ToString());
        Assert.Contains("Open URL: market://details?id=game", log.ToString());
        Assert.Contains("Immersive mode on", log.ToString());
    }
}
