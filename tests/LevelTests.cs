using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void AFreshRunSpawnsTheCarAndCountsDownToStarting()
    {
        Game.indexSelectedCar = 1;
        Application.LoadLevel(Scenes.Level);
        LevelController level = Game.levelController;

        Assert.Equal("car", Game.carController.name);
        Assert.Equal(50f, Game.carController.speed);
        Assert.True(Game.checkPointController);
        Frames(1);
        Assert.True(Game.scoreController);
        Assert.Equal(LevelController.LevelState.countDown, level.currentLevelState);
        Assert.Equal(1, Game.GamesPlayed);
        Assert.True(Game.PlayerHasPlayed);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerHasPlayed"));
        Assert.True(AlleTro.Bridge.isAvailableHZIncentivizedAd("check-point"));

        // The fade-in takes 1 s: then the countdown plays; the particles' 3 s end it.
        Assert.False(level.countDownPSystem.isPlaying);
        Frames(11);
        Assert.True(level.countDownPSystem.isPlaying);
        Assert.Equal(LevelController.LevelState.countDown, level.currentLevelState);
        Frames(21);
        Assert.Equal(LevelController.LevelState.starting, level.currentLevelState);
    }
}
