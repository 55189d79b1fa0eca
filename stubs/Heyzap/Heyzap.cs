// Stand-in for the Heyzap ads SDK: no ad network here. fetch makes a tag's ad available; show of an
// available ad tells the display listener "show" then "hide" (a rewarded one
// "incentivized_result_complete" before "hide"); show of one not fetched tells "failed". start
// without FLAG_DISABLE_AUTOMATIC_FETCHING fetches every ad by itself.
using System.Collections.Immutable;
using UnityEngine;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
    internal static bool automaticFetching;

    public static void start(string publisherId, int options)
    {
        automaticFetching = (options & FLAG_DISABLE_AUTOMATIC_FETCHING) == 0;
        Debug.Log("Heyzap started for " + publisherId);
    }

    public static void showMediationTestSuite() { Debug.Log("Heyzap: mediation test suite shown"); }
}

public delegate void AdDisplayListener(string state, string tag);

/// <summary>One kind of ad; its fetched tags and listener are its own.</summary>
public class HZAd<TKind>
{
    static AdDisplayListener listener = delegate { };
    static ImmutableHashSet<string> fetched = ImmutableHashSet<string>.Empty;

    public static void setDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

    public static void fetch(string tag) { fetched = fetched.Add(tag); }

    public static bool isAvailable(string tag) { return HeyzapAds.automaticFetching || fetched.Contains(tag); }

    public static void show(string tag)
    {
        if (!isAvailable(tag))
        {
            listener("failed", tag);
            return;
        }
        fetched = fetched.Remove(tag);
        listener("show", tag);
        if (typeof(TKind) == typeof(HZIncentivizedAd))
        {
            listener("incentivized_result_complete", tag);
        }
        listener("hide", tag);
    }
}

public class HZInterstitialAd : HZAd<HZInterstitialAd> { }

public class HZVideoAd : HZAd<HZVideoAd> { }

public class HZIncentivizedAd : HZAd<HZIncentivizedAd> { }
