using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameTopTimeRunsInitWhenWokenAndCountsWithTheFrames()
    {
        Stage.Load(() => Stage.Add<GameTopTime>("GameTopTime"));
        GameTopTime kTime = UISingletone<GameTopTime>.Instance;
        Assert.NotNull(kTime);
        Assert.Equal("00:00", kTime.TimeString);

        kTime.StartTimer();
        EngineHost.Seconds(2.6f);
        Assert.Equal("00:02", kTime.TimeString);

        kTime.PauseTimer(true);
        EngineHost.Seconds(3f);
        Assert.Equal("00:02", kTime.TimeString);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FadeOutTweensAlphaDownThenHidesTheSprite()
    {
        Stage.Load(() => Stage.Add<FadeUi>("FadeUi"));
        FadeUi kFade = UISingletone<FadeUi>.Instance;

        kFade.Fade(false, 1f);
        EngineHost.Seconds(0.5f);
        Assert.InRange(kFade.tweenAlpha.tweenFactor, 0.3f, 0.7f);
        Assert.True(kFade.Sprite.enabled);

        EngineHost.Seconds(1.2f);
        Assert.Equal(1f, kFade.tweenAlpha.tweenFactor);
        Assert.False(kFade.tweenAlpha.enabled);
        Assert.False(kFade.Sprite.enabled);
    }

    [Fact]
    public void CitySampleHidesItsPanelOnStartThroughCameraNavi()
    {
        Stage.Load(() =>
        {
            Stage.Add<CameraNavi>("CameraNavi");
            Stage.Add<UISample>("UISample");
        });
        Assert.NotNull(MonoSingletone<UISample>.Instance);
        MonoSingletone<CameraNavi>.Instance.UiShow = true;

        EngineHost.Step();
        Assert.False(MonoSingletone<CameraNavi>.Instance.UiShow);
        Assert.False(MonoSingletone<UISample>.Instance.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }
}
