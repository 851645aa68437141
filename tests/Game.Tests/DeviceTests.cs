using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using static Stage;

// Job 29: the device helpers: AJavaPlugin (locale, country table, online check, push rewards, start time), ATapjoy's
// offerwall and AMoviePlayer.
public class DeviceTests
{
    static int Cash()
    {
        AObsanorPlatform.R().BillingBonus(0, "", "B1", true);
        EngineHost.Seconds(1f);
        return AObsanorPlatform.R().GetTotalCash();
    }

    [Fact]
    public void TheIntroReadsTheDeviceLocaleTheCountryTableAndAStartTime()
    {
        CultureInfo kCulture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ko-KR");   // as LANG=ko_KR.UTF-8
        try
        {
            Stage.Game(0);
            EngineHost.Seconds(1f);
        }
        finally { CultureInfo.CurrentCulture = kCulture; }
        AJavaPlugin kJava = AJavaPlugin.R();
        Assert.Equal("ko", kJava.GetLanguage());
        Assert.Equal(410, kJava.GetCountryCode());
        Assert.Equal(eLanguageType.Korea, PlayInformation.Instance.language);
        Assert.Equal("ko", Stage.Field<string>(GardeVio.Client.instance, "language"));   // the SDK's Korean terms page
        Assert.Equal("KR", kJava.GetCountrycode(410));
        Assert.Equal("Korea", kJava.GetCountryName(410));
        Assert.Equal("un", kJava.GetCountrycode(1));
        Assert.Equal("UN", kJava.GetCountryName("ZZ"));
        Assert.Equal(0, kJava.GetCountryCode("Code"));
        Assert.True(kJava.IsOnline());
        Assert.InRange((DateTime.Now - kJava.GetStarTime()).TotalMinutes, 0, 1);
    }

    [Fact]
    public void APushRewardPaysItsCashGoldAndEnergyOnce()
    {
        Login();
        PlayInformation kInfo = PlayInformation.Instance;
        int iGold = kInfo.gold, iAp = kInfo.ap;
        Program.Send("AJavaPlugin JavaCallBack push_param|cash|5|gold|100|energy|2");   // the device's message, as typed
        for (int i = 0; i < 2; ++i)
        {
            AJavaPlugin.R().RewardPushAlarm();
            EngineHost.Seconds(1f);
        }
        Assert.Equal(iGold + 100, kInfo.gold);
        Assert.Equal(iAp + 2, kInfo.ap);
        Assert.Equal(5, Cash());
    }

    [Fact]
    public void TheShopsTapjoyTabOpensTheOfferwallOnceTheLobbyConnectsItAndItsEarningsBecomeCash()
    {
        Lobby();
        try
        {
            TapjoyUnity.Tapjoy.earnForTest(7);
            Tap("LobbyMain/BarTop/btnGold");
            Tap("LobbyMain/PageShop/m_kBtnTabJoy");
            EngineHost.Seconds(1f);
            Assert.Equal(7, Cash());
            Tap("LobbyMain/PageShop/m_kBtnTabJoy");
            Assert.Equal(7, Cash());
            Assert.False(Stage.Field<bool>(ATapjoy.instance, "m_bOfferTransition"));
        }
        finally { TapjoyUnity.Tapjoy.earnForTest(0); }
    }

    [Fact]
    public void AStageMoviePlaysThenLetsTheGamePauseAgain()
    {
        Stage.Load(() =>
        {
            Stage.Add<AMoviePlayer>("AMoviePlayer");
            Stage.Add<FpsUiProcess>("FpsUiProcess");
        });
        FpsUiProcess kUi = MonoSingletone<FpsUiProcess>.Instance;
        kUi.bAndroidPause = false;
        AMoviePlayer.R().Play("https://movies.example/movie/Sidonai.mp4");
        EngineHost.Step();
        Assert.True(AMoviePlayer.R().IsPlaying());
        EngineHost.Seconds(0.6f);
        Assert.False(AMoviePlayer.R().IsPlaying());
        Assert.True(kUi.bAndroidPause);
    }
}
