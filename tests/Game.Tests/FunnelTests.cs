/*
 * Checks how the level funnel saves progress: completing a level stores the next index and only
 * ever raises the highest completed, a failed run keeps the level, and LevelListData.Validate
 * rejects a null list or one without levels.
 */
using System;
using CoinRush.Data;
using CoinRush.Extensions;
using HyperCasual.PsdkSupport;
using UnityEngine;
using Xunit;

public class FunnelTests : SceneTest
{
    [Theory]
    [InlineData(2, 0, 2)]
    [InlineData(1, 3, 3)]
    public void CompletingALevelSavesTheNextAndOnlyRaisesTheHighest(int level, int highest, int expectedHighest)
    {
        PlayerPrefs.SetInt(GamePrefs.CurrentLevel, level);
        PlayerPrefs.SetInt(GamePrefs.HighestCompleted, highest);
        CompleteLevel();
        Assert.Equal(level + 1, S.Funnel.CurrentLevel);
        Assert.Equal(level + 1, PlayerPrefs.GetInt(GamePrefs.CurrentLevel));
        Assert.Equal(expectedHighest, S.Funnel.LevelList.HighestCompleted);
        Assert.Equal(expectedHighest, PlayerPrefs.GetInt(GamePrefs.HighestCompleted));
    }

    [Fact]
    public void AFailedRunLeavesTheLevel()
    {
        PlayerPrefs.SetInt(GamePrefs.CurrentLevel, 2);
        // With ads turned off the test expects the failed menu right after FallOff.
        PSDKWrapper.DebugDisableAds = true;
        StartRun();
        FallOff();
        Assert.True(Ui.LevelFailedMenu.activeSelf);
        Assert.Equal(2, S.Funnel.CurrentLevel);
        Assert.Equal(2, PlayerPrefs.GetInt(GamePrefs.CurrentLevel));
        Assert.Equal(0, S.Funnel.LevelList.HighestCompleted);
    }

    [Fact]
    public void ValidateRejectsAMissingListAndOneWithoutLevels()
    {
        // The custom message shows that Validate's body runs with a null receiver, so it is an
        // extension method that throws this exception itself.
        var missing = Assert.Throws<NullReferenceException>(() => ((LevelListData)null).Validate());
        Assert.Equal("given level list is null", missing.Message);

        var list = ScriptableObject.CreateInstance<LevelListData>();
        list.name = "NoLevels";
        Assert.Contains("NoLevels", Assert.Throws<NullReferenceException>(() => list.Validate()).Message);
        // An empty list and a null Levels are both rejected, and the message names the asset.
        list.Levels = null;
        Assert.Contains("NoLevels", Assert.Throws<NullReferenceException>(() => list.Validate()).Message);
        list.Levels = S.DefaultLevels.Levels;
        Assert.Same(list, list.Validate());
    }
}
