/*
 * Plays one scripted session against the game and prints what it does. Main loads the menu, then
 * the level with the gas held, then the menu again to try the shop. Drive acts for the physics
 * each frame: it sends OnTriggerEnter to each pickup the car passed, and it sends one takeoff and
 * one landing. Watch keeps the last value under each key in seen, so a line prints only when
 * something changes. Host.SceneBuilder must be set before the first LoadLevel, and every listener
 * is added before the call that answers it.
 */
using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for one session and prints what the game does: it loads the scenes, runs
/// frames with the gas held, plays the physics' part (the car body's trigger on each pickup that
/// the car reaches, one flight and its landing) and the player's taps. Every figure printed is the
/// game's own.
/// </summary>
public static class Program
{
    /// <summary>
    /// The step handed to every Host.Frame call.
    /// </summary>
    const float FrameTime = 0.05f;
    /// <summary>
    /// Watch's memory, keyed by name. Values are compared with object.Equals, so enums, bools and
    /// strings match by value and components match by reference.
    /// </summary>
    static readonly Dictionary<string, object> seen = new Dictionary<string, object>();

    public static void Main()
    {
        Host.Reset();
        Host.SceneBuilder = Scenes.Build;
        // These add to the same bridge events that AppEventHandler subscribes to, so each store
        // answer and ad result is printed beside the game's own handling.
        AlleTro.Bridge.OnTransactionComplete += (transaction, product, error, success) => Say("Store answers " + product + ": " + (success ? "paid" : error));
        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += (state, tag) => Say("Rewarded ad \"" + tag + "\": " + state);

        Application.LoadLevel(Scenes.Menu);
        // One frame lets the menu's components run before GameCenterAuth is read;
        // AppEventHandler.OnGameCenterAuth sets it.
        Host.Frame(FrameTime);
        Say("Signed in to Google Play: " + SingletonManager.Instance.GameCenterAuth);

        // The player picks the level in the menu, then holds the gas.
        SingletonManager.Instance.indexSelectedLevel = Scenes.Level;
        Application.LoadLevel(Scenes.Level);
        // Full gas on the axis that CarController reads through Input.GetAxis.
        Host.SetAxis("Vertical", 1f);
        Drive();

        SingletonManager game = SingletonManager.Instance;
        Say("Results saved: best score " + game.BestScore + ", coins earned " + game.CoinsEarned + ", first time playing " + game.IsFirstTimePlaying
            + ", achievements unlocked: [" + string.Join(", ", SA_Singleton<GooglePlayManager>.instance.unlockedAchievements) + "]");
        // The listener and the bridge event are registered before loadCurrentPlayerScore asks, in
        // the same order AppEventHandler.Start uses.
        AlleTro.Bridge.OnScoreLoaded += (success, score) => Say("Leaderboard " + AppEventHandler.LeaderboardId + ": " + score);
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.GameCenterLeaderboardScoreLoaded);
        AlleTro.Bridge.loadCurrentPlayerScore(AppEventHandler.LeaderboardId);

        Application.LoadLevel(Scenes.Menu);
        Host.Frame(FrameTime);
        CarsPurchasesManager cars = game.carPurchasesManager;
        CoinPurchasesManager coins = game.coinsPurchasesManager;
        // Indexes 1 to 3 name the three cars after the first of the four carPrices entries that
        // Scenes sets.
        Say("Shop: cars " + cars.GetPrice(1) + ", " + cars.GetPrice(2) + ", " + cars.GetPrice(3) + "; coin packs "
            + string.Join(", ", coins.coins.Select(pack => pack.numItemsLabel.text + " for " + pack.priceLabel.text)));
        Say("The player buys the second car");
        cars.TryToPurchase(1);
        // Car01Purchased is an int flag, so 1 means bought. PlayerBuying is cleared by
        // AppEventHandler.OnTransactionComplete whether or not the purchase succeeded.
        Say("Second car unlocked: " + (game.Car01Purchased == 1) + ", still buying: " + game.PlayerBuying);
        Say("The player buys the first coin pack");
        coins.BuyFirstPackCoins();
        Say("The player asks for free coins");
        coins.PurchaseFreeCoins();
        Say("Coins: " + game.CoinsEarned);
    }

    /// <summary>Runs frames until the score menu shows, tapping continue once.</summary>
    static void Drive()
    {
        // The car's x at the end of the previous frame, so each frame covers the span from lastX
        // (excluded) to x (included).
        float lastX = 0f;
        // Keeps the takeoff and the landing to a single flight.
        bool flown = false;
        // Stops when the score menu shows, or after 10000 frames at most.
        for (int frame = 0; frame < 10000 && !SingletonManager.Instance.guiController.scoreMenu.activeSelf; frame++)
        {
            Host.Frame(FrameTime);
            LevelController level = SingletonManager.Instance.levelController;
            CarController car = SingletonManager.Instance.carController;
            PatternSystem road = Object.FindObjectOfType<PatternSystem>();
            GUIController gui = SingletonManager.Instance.guiController;
            // Reading poolUsedModules[0] and Last() below needs at least one module in the pool.
            if (road.poolUsedModules.Count == 0)
            {
                // A level loaded in this frame: its Start runs in the next one.
                continue;
            }
            Watch("state", level.currentLevelState, "Level " + level.currentLevelState + ": score " + SingletonManager.Instance.scoreController.Score + ", coins " + level.Coins + ", fuel " + car.fuel);
            // This is keyed on the oldest module, so a line prints each time the road drops its
            // front module.
            Watch("oldest", road.poolUsedModules[0], "Road: oldest " + road.poolUsedModules[0].name + ", newest " + road.poolUsedModules.Last().name
                + " at x " + road.poolUsedModules.Last().position.x + ", road level " + road.currentLevelModules + ", score " + SingletonManager.Instance.scoreController.Score + ", coins " + level.Coins);
            // FindObjectsOfType finds active objects only, so a pack that hid itself on pickup
            // drops out of this list.
            string packs = string.Join(", ", Object.FindObjectsOfType<FuelPack>().Select(f => f.transform.parent.name));
            Watch("fuel packs", packs, "Fuel packs on the road: " + (packs == "" ? "none" : packs));
            bool landing = gui.airTimePointsLabel.gameObject.activeSelf;
            // When the label hides, the change is recorded with null text, so it prints nothing
            // and the next landing prints again.
            Watch("landing", landing, landing ? "Landing after " + car.AirTime.ToString("0.00") + " s in the air: " + gui.airTimePointsLabel.text + " points" : null);
            // The && means Watch runs only while the menu shows. The key holds the GUIController,
            // so the player taps once per loaded level, and again after a reload brings a new one.
            if (gui.continueGameMenu.activeSelf && Watch("continue", gui, "Continue menu shown: the player taps continue"))
            {
                SingletonManager.Instance.checkPointController.ContinueGame();
            }
            float x = car.transform.position.x;
            // If the car moved back, for example to the start after a reload, lastX drops to x and
            // the span is empty. From lastX 150 and x 0 the span becomes (0, 0], so nothing is
            // picked.
            lastX = Math.Min(lastX, x);

            foreach (PickableItem item in Object.FindObjectsOfType<PickableItem>())
            {
                // A coin at 10 is picked in the frame going from 8 to 10, and not again in the
                // next frame, because then lastX is 10.
                if (item.transform.position.x > lastX && item.transform.position.x <= x)
                {
                    // Child 0 is the "Body" collider that Scenes.Car tags BodyCar, which is the
                    // tag PickableItem.OnTriggerEnter checks.
                    item.gameObject.SendMessage("OnTriggerEnter", car.transform.GetChild(0).GetComponent<Collider>());
                    if (item is FuelPack)
                    {
                        Say("Fuel pack picked on " + item.transform.parent.name + ": fuel " + car.fuel);
                    }
                }
            }
            // The car takes off at x 200 and lands at x 260. At Car 1's speed of 40 and 0.05 s
            // frames, those 60 units take about 1.5 s of air time.
            if (!flown && lastX < 200f && x >= 200f)
            {
                car.gameObject.SendMessage("OnCollisionExit");
            }
            if (!flown && lastX < 260f && x >= 260f)
            {
                car.gameObject.SendMessage("OnCollisionEnter");
                flown = true;
            }
            lastX = x;

        }
        // This is read again after the loop because a continue may have reloaded the level with a
        // new GUIController.
        GUIController results = SingletonManager.Instance.guiController;
        Say("Score menu: score " + results.scoreLabel.text + ", coins " + results.coinsLabel.text);
    }

    /// <summary>True, and prints the text if any, when the watched value has changed.</summary>
    static bool Watch(string what, object value, string text)
    {
        object before;
        // A key seen for the first time always counts as a change.
        if (seen.TryGetValue(what, out before) && Equals(before, value))
        {
            return false;
        }
        // This records the value even when text is null, so a silent change still resets the
        // comparison.
        seen[what] = value;
        if (text != null)
        {
            Say(text);
        }
        return true;
    }

    static void Say(string text)
    {
        // Each line starts with Time.time to two decimals.
        Console.WriteLine("[" + Time.time.ToString("0.00") + " s] " + text);
    }
}
