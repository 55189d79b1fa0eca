/*
 * Plays the level scene through the host's frame loop and checks what the player sees and what
 * gets saved. Each test loads a scene and steps time with Frames, which defaults to 0.1 s a frame.
 * It steers only through the Vertical axis; otherwise it moves the car by setting its position or
 * by sending it collision messages. Controllers and the car are read through the Game singleton on
 * each access, so after a reload or a destroyed controller a test sees the current object, or a
 * check that is false. Play, RunOutOfFuel and Lose build on one another: load, wait out the
 * countdown, tap the gas, then empty the tank.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests : GameTest
{
    /// <summary>
    /// Read through the singleton on each use, so after the continue reloads the level this gives
    /// the current car, not one from before the reload.
    /// </summary>
    static CarController Car
    {
        get { return Game.carController; }
    }

    /// <summary>
    /// The car body: pickups in these tests count only a touch by this collider, and a collider
    /// from elsewhere leaves the coin in place.
    /// </summary>
    static Collider Body
    {
        get { return Car.transform.GetChild(0).GetComponent<Collider>(); }
    }

    /// <summary>
    /// Looks only at direct children and drops those without a T, so five children of which two
    /// carry Nitro give an array of two.
    /// </summary>
    static T[] Children<T>(Component parent) where T : Component
    {
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
    }

    /// <summary>Loads the level, lets the countdown end and gives gas for one frame.</summary>
    static LevelController Play(bool load = true)
    {
        if (load)
        {
            Application.LoadLevel(Scenes.Level);
        }
        // 32 frames plus the gas frame make the 33 frames (3.3 s) after which the first test sees
        // the state reach starting; with gas held on that frame, the run is already playing when
        // Play returns.
        Frames(32);
        Host.SetAxis("Vertical", 1f);
        Frames(1);
        Host.SetAxis("Vertical", 0f);
        return Game.levelController;
    }

    /// <summary>Empties the tank once the fuel watch is on (3 s into the run).</summary>
    static void RunOutOfFuel()
    {
        Car.AddFuel(-Car.maxFuel);
    }

    [Fact]
    public void AFreshRunSpawnsTheCarAndCountsDownToStarting()
    {
        Game.indexSelectedCar = 1;
        Application.LoadLevel(Scenes.Level);
        LevelController level = Game.levelController;

        Assert.Equal("car", Car.name);
        Assert.Equal(50f, Car.speed);
        Assert.Equal(level.startTransform.position, Car.transform.position);
        Assert.True(Game.checkPointController);
        Frames(1);
        Assert.True(Game.scoreController);
        Assert.Equal(LevelController.LevelState.countDown, level.currentLevelState);
        Assert.Equal(1, Game.GamesPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerHasPlayed"));
        // The check-point ad is available from the load on; Lose shows it to use it up, and so
        // gets a run without a continue.
        Assert.True(AlleTro.Bridge.isAvailableHZIncentivizedAd("check-point"));

        // The fade-in takes 1 s: then the countdown plays; the particles' 3 s end it.
        Assert.False(level.countDownPSystem.isPlaying);
        // Together with the first frame this is 1.2 s, past the 1 s fade, so the countdown
        // particles now play.
        Frames(11);
        Assert.True(level.countDownPSystem.isPlaying);
        Assert.Equal(LevelController.LevelState.countDown, level.currentLevelState);
        Frames(21);
        Assert.Equal(LevelController.LevelState.starting, level.currentLevelState);
    }

    [Fact]
    public void WithoutAFaderTheLevelStartsAtOnceAndFuelEndsItOnlyAfterThreeSeconds()
    {
        Application.LoadLevel(Scenes.Level);
        Object.Destroy(Object.FindObjectOfType<ScreenFadeInOut>().gameObject);
        Frames(1);
        Assert.Equal(LevelController.LevelState.starting, Game.levelController.currentLevelState);
        Assert.Contains("Warning: No se encuentra el fader!!", log.ToString());

        Host.SetAxis("Vertical", 1f);
        Frames(1);
        // Emptied 0.1 s into the run, the tank ends nothing, not even 3 s later. The loss comes
        // only from the next change of fuel once the watch is on, here a refill of 10 and a second
        // draining.
        RunOutOfFuel();
        Frames(30);
        Assert.Equal(LevelController.LevelState.playing, Game.levelController.currentLevelState);
        Car.AddFuel(10f);
        RunOutOfFuel();
        Assert.Equal(LevelController.LevelState.loseGame, Game.levelController.currentLevelState);
    }

    [Fact]
    public void TheGasDrivesAndTheScoreCountsDistanceAndLandings()
    {
        LevelController level = Play();
        Assert.Equal(LevelController.LevelState.playing, level.currentLevelState);
        Assert.Equal(4f, Car.transform.position.x, 3);

        // The car is placed rather than driven, one unit a frame, so the distance score comes from
        // these positions alone; reaching x 30 gives 3.
        for (int x = 5; x <= 30; x++)
        {
            Car.transform.position = new Vector3(x, 0f, 0f);
            Frames(1);
        }
        Assert.Equal(3, Game.scoreController.Score);

        // SendMessage stands in for the physics: 19 frames (1.9 s) off the ground and a landing
        // add 100 and show +100, and the continue test gets the same 100 after 10 frames.
        Car.gameObject.SendMessage("OnCollisionExit");
        Frames(19);
        Car.gameObject.SendMessage("OnCollisionEnter");
        Assert.Equal(103, Game.scoreController.Score);
        Assert.Equal("+100", Game.guiController.airTimePointsLabel.text);
        Assert.True(Game.guiController.airTimePointsLabel.gameObject.activeSelf);
        Frames(11);
        Assert.False(Game.guiController.airTimePointsLabel.gameObject.activeSelf);

        // SaveScore keeps the higher value: a best of 200 stays above 103, and a best of 50 is
        // replaced by 103.
        Game.BestScore = 200;
        Game.scoreController.SaveScore();
        Assert.Equal(200, Game.BestScore);
        Game.BestScore = 50;
        Game.scoreController.SaveScore();
        Assert.Equal(103, Game.BestScore);
    }

    [Fact]
    public void TheCarBodyPicksCoinsOnlyWhilePlaying()
    {
        Application.LoadLevel(Scenes.Level);
        Frames(1);
        Coin[] coins = Object.FindObjectsOfType<Coin>();
        coins[0].OnTriggerEnter(Body);
        Assert.Equal(0, Game.levelController.Coins);

        Play(false);
        Game.X2Multiplier = 2;
        coins[0].OnTriggerEnter(coins[0].transform.parent.parent.GetComponent<Collider>());
        Assert.True(coins[0].gameObject.activeSelf);
        // With the multiplier at 2 each coin gives 20, so two pickups total 40, while the floating
        // text shows the coin's 10 before doubling; the second pickup also plays at a higher
        // pitch.
        coins[0].OnTriggerEnter(Body);
        coins[1].OnTriggerEnter(Body);
        Assert.Equal(40, Game.levelController.Coins);
        Assert.False(coins[0].gameObject.activeSelf);
        Assert.True(coins[1].soundPitch > coins[0].soundPitch);

        CoinValueText text = Object.FindObjectOfType<CoinValueText>();
        Assert.Equal("+10", text.GetComponent<TextMesh>().text);
        Frames(5);
        Assert.True(text.transform.position.y > 0f);
        Frames(10);
        Assert.False(text);

        GameObject group = coins[0].transform.parent.gameObject;
        group.SetActive(false);
        group.SetActive(true);
        Assert.True(coins[0].gameObject.activeSelf);
    }

    [Fact]
    public void TheRoadStartsWithTheStartModuleAndThreeLevel1Modules()
    {
        Application.LoadLevel(Scenes.Level);
        Frames(1);
        PatternSystem road = Object.FindObjectOfType<PatternSystem>();

        Assert.True(road.startingModule.gameObject.activeSelf);
        Assert.Equal(new[] { 100f, 200f, 300f }, road.poolUsedModules.Select(m => m.position.x));
        Assert.All(road.poolUsedModules, m => Assert.Equal(Module.ModuleLevel.Level1, m.GetComponent<Module>().moduleLevel));
        Assert.Equal(road.startingModule.GetComponent<Module>().barricadePos.position, road.barricade.position);

        // The oldest (at 100, 80 wide) goes once the car is past 280.
        Transform oldest = road.poolUsedModules[0];
        // At exactly 280 nothing changes and one unit more recycles the module; the later tests
        // use this edge by placing the car 181 past the oldest module's position.
        Car.transform.position = new Vector3(280f, 0f, 0f);
        Frames(1);
        Assert.Same(oldest, road.poolUsedModules[0]);
        Car.transform.position = new Vector3(281f, 0f, 0f);
        Frames(1);
        Assert.DoesNotContain(oldest, road.poolUsedModules.Take(2));
        Assert.Equal(new[] { 200f, 300f, 400f }, road.poolUsedModules.Select(m => m.position.x));
        Assert.Equal(road.poolUsedModules[0].GetComponent<Module>().barricadePos.position, road.barricade.position);

        Module module = road.poolUsedModules[0].GetComponent<Module>();
        module.gameObject.SetActive(false);
        Assert.All(module.itemGroups, g => Assert.False(g.gameObject.activeSelf));
    }

    [Fact]
    public void TheRoadPlacesSpecialModulesAndRisesALevelAtItsCounts()
    {
        Application.LoadLevel(Scenes.Level);
        Frames(1);
        PatternSystem road = Object.FindObjectOfType<PatternSystem>();
        road.percentToPlaceNitro = 100;

        for (int reorder = 1; reorder <= 20; reorder++)
        {
            // 181 past the oldest module is one past that edge, so every frame of this loop
            // triggers a reorder.
            Car.transform.position = road.poolUsedModules[0].position + new Vector3(181f, 0f, 0f);
            Frames(1);
            Module newest = road.poolUsedModules.Last().GetComponent<Module>();
            // The count starts again at each level change (6 and 12), and not after Level3.
            int count = reorder <= 12 ? (reorder - 1) % 6 + 1 : reorder - 12;
            // Every fourth module since the count restarted is special: reorder 10 has count (9 %
            // 6) + 1 = 4 and is special, reorder 16 has 16 - 12 = 4, and reorder 12 has 6 and is
            // not.
            Assert.Equal(count % 4 == 0, newest.typeOfModule == Module.TypeOfModules.Special);
            Assert.All(Children<Nitro>(newest), n => Assert.True(n.gameObject.activeSelf));
            // The level index is reorder / 6 capped at 2: reorders 1 to 5 stay at Level1, 6 to 11
            // give the second level, and 12 onward the third.
            Assert.Equal((Module.ModuleLevel)System.Math.Min(reorder / 6, 2), road.currentLevelModules);
        }

        road.percentToPlaceNitro = 0;
        Car.transform.position = road.poolUsedModules[0].position + new Vector3(181f, 0f, 0f);
        Frames(1);
        Assert.All(Children<Nitro>(road.poolUsedModules.Last()), n => Assert.False(n.gameObject.activeSelf));
    }

    [Fact]
    public void LowFuelPlacesAFuelPackThatRefuelsTheCarAndEmptyEndsTheGame()
    {
        LevelController level = Play();
        PatternSystem road = Object.FindObjectOfType<PatternSystem>();
        int low = 0, high = 0;
        Car.onLowFuel += () => low++;
        Car.onHighFuel += () => high++;
        Frames(10);
        Assert.Equal(91.2f, Car.fuel, 3);

        for (int lowFuel = 0; lowFuel < 2; lowFuel++)
        {
            Assert.Empty(Object.FindObjectsOfType<FuelPack>());
            // Puts the fuel one unit under the low mark, which fires onLowFuel and makes the road
            // place a pack on a coming module.
            Car.AddFuel(Car.lowFuel - 1f - Car.fuel);
            for (int i = 0; i < 20 && Object.FindObjectsOfType<FuelPack>().Length == 0; i++)
            {
                Car.transform.position = road.poolUsedModules[0].position + new Vector3(181f, 0f, 0f);
                Frames(1);
            }
            FuelPack pack = Assert.Single(Object.FindObjectsOfType<FuelPack>());
            Assert.Same(road.poolUsedModules.Last(), pack.transform.parent);
            pack.OnTriggerEnter(Body);
            Assert.Equal(Car.maxFuel, Car.fuel);
            Assert.False(pack.gameObject.activeSelf);
        }

        // After each refuel the road's low-fuel watch is armed once again, beside this test's own.
        System.Delegate lowWatch = (System.Delegate)typeof(CarController).GetField("onLowFuel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Car);
        // Two entries and not one more per refuel: the road's watch does not pile up beside this
        // test's counter.
        Assert.Equal(2, lowWatch.GetInvocationList().Length);
        RunOutOfFuel();
        Assert.Equal(LevelController.LevelState.loseGame, level.currentLevelState);
        // Low fires three times, twice for the drops and once for the final draining; high fires
        // once for each refuel.
        Assert.Equal(3, low);
        Assert.Equal(2, high);
    }

    [Fact]
    public void ALossWithAContinueKeepsTheRunAndShowsTheContinueMenu()
    {
        LevelController level = Play();
        level.Coins = 30;
        Game.scoreController.Score = 40;
        // 30 frames get past the 3 s before the fuel watch is on, so the draining below ends the
        // run.
        Frames(30);
        RunOutOfFuel();
        Assert.Equal(CarController.currentCarState.broken, Car.carState);
        Assert.False(Game.guiController.hud.activeSelf);
        Host.SetAxis("Vertical", 1f);
        Frames(1);
        Assert.Equal(CarController.currentCarState.braking, Car.carState);
        // The continue menu appears between 1.9 s and 2.1 s after the loss; nothing is saved yet,
        // so IsFirstTimePlaying is still 1.
        Frames(18);
        Assert.False(Game.guiController.continueGameMenu.activeSelf);
        Frames(2);
        Assert.True(Game.guiController.continueGameMenu.activeSelf);
        Assert.Equal(1, Game.IsFirstTimePlaying);

        // Given up from the continue menu: results and the score menu at once.
        level.EndLoseLevel(true);
        Assert.True(Game.guiController.scoreMenu.activeSelf);
        Assert.Equal("40", Game.guiController.scoreLabel.text);
        Assert.Equal("30", Game.guiController.coinsLabel.text);
        Assert.Equal(30, Game.CoinsEarned);
        Assert.False(Game.checkPointController);
        Assert.False(Game.scoreController);
    }

    /// <summary>A run that ends without a continue: on a phone whose check-point ad is gone.</summary>
    static void Lose(int coins, int score, bool adSeen = false)
    {
        Play();
        Game.levelController.Coins = coins;
        Game.scoreController.Score = score;
        Game.checkPointController.IsADSeen = adSeen;
        AlleTro.Bridge.showHZIncentivizedAd("check-point");
        Frames(30);
        RunOutOfFuel();
    }

    [Fact]
    public void ALossWithoutAContinueSavesTheResults()
    {
        long Reported() => SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(AppEventHandler.LeaderboardId).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).score;
        // Signed in, the loss reports 750 to the leaderboard, while 500 coins and 750 points
        // unlock no achievement.
        Game.GameCenterAuth = true;
        AlleTro.Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => System.Console.WriteLine("interstitial " + tag + " " + state);
        AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.InterstitialAdDisplayListenerHeyzap);
        Lose(500, 750);
        Assert.Equal(0, PlayerPrefs.GetInt("IsFirstTimePlaying", 1));
        Assert.Equal(500, PlayerPrefs.GetInt("CoinsEarned"));
        Assert.Equal(750, PlayerPrefs.GetInt("BestScore"));
        Assert.False(Game.checkPointController);
        Assert.False(Game.scoreController);
        Assert.Empty(SA_Singleton<GooglePlayManager>.instance.unlockedAchievements);
        Assert.Equal(750, Reported());
        Frames(19);
        Assert.False(Game.guiController.scoreMenu.activeSelf);
        Frames(2);
        Assert.True(Game.guiController.scoreMenu.activeSelf);
        Assert.DoesNotContain("interstitial", log.ToString());

        // Signed out, 751 coins and 1251 points set all five achievement flags locally, yet
        // nothing is unlocked on Google Play and the reported score stays 750.
        Game.GameCenterAuth = false;
        Lose(751, 1251);
        Assert.Equal(new[] { true, true, true, true, true }, new[] { Game.Coins01Achieve, Game.Coins02Achieve, Game.Points01Achieve, Game.Points02Achieve, Game.Points03Achieve });
        Assert.Empty(SA_Singleton<GooglePlayManager>.instance.unlockedAchievements);
        Assert.Equal(750, Reported());
        Assert.Equal(1251, Game.BestScore);

        // From the third game on the interstitial shows, unless the check-point ad was seen.
        AlleTro.Bridge.fetchHZInterstitialAd("score-menu");
        Lose(0, 0, true);
        Frames(21);
        Assert.DoesNotContain("interstitial", log.ToString());
        // Fourth game: the interstitial fetched for score-menu shows, and the games-played count
        // goes back to 0.
        Lose(0, 0);
        Frames(21);
        Assert.Contains("interstitial score-menu show", log.ToString());
        Assert.Equal(0, Game.GamesPlayed);
    }

    [Fact]
    public void TheContinueReloadsTheLevelWithTheRunsCoinsAndScoreOnce()
    {
        Application.LoadLevel(Scenes.Menu);
        Frames(1);
        Game.indexSelectedLevel = Scenes.Level;
        Play();
        Game.levelController.Coins = 30;
        Game.scoreController.Score = 40;
        CheckPointController checkPoint = Game.checkPointController;
        ScoreController score = Game.scoreController;
        Frames(30);
        RunOutOfFuel();
        Frames(21);

        // Continuing marks the check-point ad as seen and reloads the level. After 1.1 s the same
        // check-point and score controllers are still in use, and the run's 30 coins and 40 points
        // are carried into the new level.
        checkPoint.ContinueGame();
        Assert.True(checkPoint.IsADSeen);
        Frames(11);
        Assert.Same(checkPoint, Game.checkPointController);
        Assert.Same(score, Game.scoreController);
        Assert.Equal(30, Game.levelController.Coins);
        Assert.Equal(40, score.Score);
        Car.gameObject.SendMessage("OnCollisionExit");
        Frames(10);
        Car.gameObject.SendMessage("OnCollisionEnter");
        Assert.Equal(140, score.Score);

        // The countdown is waited out again and the gas held for 3.1 s, past the start of the fuel
        // watch; with the ad seen, no second continue is offered.
        Frames(32);
        Host.SetAxis("Vertical", 1f);
        Frames(31);
        Assert.True(checkPoint.CanContinue() == false);
        RunOutOfFuel();
        Frames(21);
        Assert.False(Game.guiController.continueGameMenu.activeSelf);
        Assert.True(Game.guiController.scoreMenu.activeSelf);
        // The second loss goes straight to the score menu and counts the run's 30 coins once, not
        // once for each load.
        Assert.Equal(30, Game.CoinsEarned);
    }
}
