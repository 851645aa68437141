using UnityEngine;
using Xunit;
using static Stage;

public class IntroTests
{
    [Fact]
    public void GuestLoginReachesTheLobbyAndASecondStartLogsInAgainFromTheSavedLogin()
    {
        Login();
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("ObsanorAggrement"));   // the terms page, agreed to on the first start
        string stUser = AObsanorPlatform.R().GetUserID();
        Assert.StartsWith("guest", stUser);
        Assert.True(PlayInformation.Instance.bLogin);

        Stage.Game(0, true);
        EngineHost.Seconds(4f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(stUser, AObsanorPlatform.R().GetUserID());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ARefusedLoginGivesTheLoginButtonsBack()
    {
        PlatformServer.Server.SetReply("/Member/Check", "11|Invalid user or auth token||||");
        try { Login(); }
        finally { PlatformServer.Server.SetReply("/Member/Check", null); }
        Assert.Equal(0, Application.loadedLevel);

        Tap("IntroMain/BtnGuest");
        EngineHost.Seconds(3f);
        Assert.Equal(1, Application.loadedLevel);
    }

    // The platform's own data: maintenance until a time, a newer least version (the market button), a server error code.
    [Theory]
    [InlineData("{\"RunningMode\":1,\"InspectFinishTime\":\"209912312359\"}", "~ 2099.12.31 23:59 (GMT)", false)]
    [InlineData("{\"Config\":{\"MinVersion\":\"2\"}}", "", true)]
    [InlineData("{\"RunningMode\":-99}", "Server Error Code : 99", false)]
    public void ThePlatformsDataHoldsTheIntroOnItsNotice(string stData, string stNotice, bool bMarket)
    {
        Platform(stData);
        try
        {
            Stage.Game(0);
            EngineHost.Seconds(3f);
        }
        finally { Platform(null); }
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(PagaIntroNotice.ms_kSelf.gameObject.activeSelf);
        Assert.EndsWith(stNotice, GameObject.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal(bMarket, GameObject.Find("Btn_Ok") != null);
        Assert.Null(GameObject.Find("IntroMain/BtnGuest"));
    }

    [Fact]
    public void APurchaseThroughBillingComesBackUnpaid()
    {
        Login();
        int iCash = AObsanorPlatform.R().GetTotalCash();

        AObsanorPlatform.R().Purchase("10000", "1");
        EngineHost.Seconds(2f);
        Assert.Equal(iCash, AObsanorPlatform.R().GetTotalCash());
    }
}
