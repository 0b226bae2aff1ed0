/*
 * Checks which levels count as rate-us satisfaction points, and when RateUsService shows its
 * popup. Each test starts from the fresh first-launch scene that SceneTest builds.
 */
using CoinRush.Data;
using HyperCasual.RateUs;
using UnityEngine;
using Xunit;

public class RateUsTests : SceneTest
{
    [Theory]
    [InlineData(5, true, true)]
    [InlineData(10, true, false)]
    [InlineData(7, false, false)]
    [InlineData(0, false, false)]
    public void SatisfactionPointsAreTheListedLevels(int level, bool point, bool first)
    {
        // A newly created RateUsData uses its defaults. The rows show 5 and 10 as points, with
        // only 5 as the first one.
        var data = ScriptableObject.CreateInstance<RateUsData>();
        Assert.Equal(point, data.IsSatisfactionPoint(level));
        Assert.Equal(first, data.IsFirstStasifactionPoint(level));
    }

    [Fact]
    public void PopupShowsAtTheCurrentLevelOncePerProcessUnlessOnIPhone()
    {
        PlayerPrefs.SetInt(GamePrefs.CurrentLevel, 5);
        Runner.Wait(0.5f);
        var service = S.RateUsService;
        Assert.False(service.ReachedSatisfactionPoint(10));
        Assert.True(service.WillShowRateUsPopup());

        // With this static flag set, RequestRateUs shows the hud. After that, the popup is not
        // offered again in the same process, except when the platform is IPhonePlayer.
        RateUsService.ShouldShowRateusPopup = true;
        service.RequestRateUs();
        Assert.True(Ui.RateUsHud.activeSelf);
        Assert.False(service.WillShowRateUsPopup());

        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.True(service.WillShowRateUsPopup());
    }

    [Fact]
    public void NeverStopsThePopup()
    {
        PlayerPrefs.SetInt(GamePrefs.CurrentLevel, 5);
        Runner.Wait(0.5f);
        S.RateUsService.RateUsClicked();
        Runner.Step();
        // Choosing Never hides the hud and clears DidSeePopup, yet the popup stays off.
        Assert.True(Runner.Click("Never"));
        Assert.False(Ui.RateUsHud.activeSelf);
        Assert.False(RateUsService.DidSeePopup);
        Assert.False(S.RateUsService.WillShowRateUsPopup());
    }
}
