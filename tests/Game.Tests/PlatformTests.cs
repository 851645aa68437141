using System;
using GardeVio;
using UnityEngine;
using Xunit;

// Jobs 27 and 28: the platform SDK (GardeVio Client, Facebook, T3WWW) and billing (BillingClient, IAPPurchase) over the
// platform server stand-in, from the intro scene's login buttons.
public class PlatformTests
{
    static void Login(string stButton, string stLink = null)
    {
        if (stLink != null) LoginPageLink(stLink);
        EngineHost.Seconds(3f);
        EngineHost.Tap(GameObject.Find("IntroMain/" + stButton));
        EngineHost.Seconds(3f);
    }

    // The platform's login page answers with a web-view link (what the user taps there).
    static void LoginPageLink(string stLink)
    {
        PlatformServer.Server.SetReply("/Default.aspx", stLink == null ? null : "<html><body><a href=\"uniwebview://" + stLink + "\">OK</a></body></html>");
    }

    static string Message() { return Stage.Field<string>(AObsanorPlatform.R(), "m_stDebugMessage"); }

    [Fact]
    public void MemberLoginThroughTheWebViewReachesTheLobbyAndARefusedAutoLoginForgetsTheMember()
    {
        Stage.Game(0);
        Login("BtnObsanor");
        Assert.Equal(1, Application.loadedLevel);
        Assert.StartsWith("member", AObsanorPlatform.R().GetUserID());
        Assert.Equal(2, AObsanorPlatform.R().GetLoggedinMode());
        Assert.Equal("GardeVioMember", PlayerPrefs.GetString("GardeVioLastLogin"));

        PlatformServer.Server.SetReply("/Member/Check", "11|Invalid user or auth token||||");
        try
        {
            Stage.Game(0, true);
            EngineHost.Seconds(4f);
        }
        finally { PlatformServer.Server.SetReply("/Member/Check", null); }
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(-1, AObsanorPlatform.R().GetLoggedinMode());
        Assert.False(PlayerPrefs.HasKey("GardeVioMember"));
        Assert.True(GameObject.Find("IntroMain/BtnObsanor").activeInHierarchy);
    }

    [Fact]
    public void GooglePlusSignInRegistersAMemberThatTheNextStartLogsInAgainAndASignedOutAccountCancels()
    {
        const string LINK = "loginSnsAuth?loginSnsInfo=googleplus";
        try
        {
            GooglePlus.signInForTest("player@gmail.example");
            Stage.Game(0);
            Login("BtnObsanor", LINK);
            Assert.Equal(1, Application.loadedLevel);
            string stUser = AObsanorPlatform.R().GetUserID();
            Assert.True(PlayerPrefs.HasKey("GardeVioGooglePlusLoginInfo"));

            Stage.Game(0, true);
            EngineHost.Seconds(4f);
            Assert.Equal(1, Application.loadedLevel);
            Assert.Equal(stUser, AObsanorPlatform.R().GetUserID());

            GooglePlus.signInForTest(null);
            Stage.Game(0);
            Login("BtnObsanor", LINK);
            Assert.Equal(0, Application.loadedLevel);
            Assert.Equal("Login : -100 User Canceled", Message());
        }
        finally { LoginPageLink(null); GooglePlus.signInForTest(null); }
    }

    [Fact]
    public void FacebookLoginRegistersTheProfileOnceAndASignedOutProfileCancels()
    {
        const string LINK = "loginSnsAuth?loginSnsInfo=facebook";
        try
        {
            Prime31.FacebookCombo.signInForTest("{\"email\":\"fan@fb.example\",\"name\":\"Kim Fan\",\"gender\":\"female\",\"id\":\"777\"}");
            Stage.Game(0);
            Login("BtnObsanor", LINK);
            Assert.Equal(1, Application.loadedLevel);
            string stUser = AObsanorPlatform.R().GetUserID();
            Assert.StartsWith("member", stUser);

            Stage.Game(0);
            Login("BtnObsanor", LINK);
            Assert.Equal(stUser, AObsanorPlatform.R().GetUserID());

            Prime31.FacebookCombo.signInForTest(null);
            Stage.Game(0);
            Login("BtnObsanor", LINK);
            Assert.Equal(0, Application.loadedLevel);
            Assert.Equal(-1, AObsanorPlatform.R().GetLoggedinMode());
            Assert.Equal("Login : -100 User Canceled", Message());
        }
        finally { LoginPageLink(null); Prime31.FacebookCombo.signInForTest(null); }
    }

    [Fact]
    public void ServerTimePushAndEventBannersAnswerAndTheirErrorsReachTheFailCallbacks()
    {
        Stage.Game(0);
        Login("BtnGuest");
        Client kClient = Client.instance;
        SPGResult kOk = null, kFail = null;
        Client.DelegateSuccess ok = r => kOk = r;
        Client.DelegateFail fail = r => kFail = r;

        kClient.CurrentUTCTime(ok, fail);
        EngineHost.Seconds(1f);
        Assert.InRange((DateTime.ParseExact(kOk.ExtraValue, "yyyyMMddHHmmss", null) - DateTime.UtcNow).TotalMinutes, -2, 2);
        PlatformServer.Server.SetReply("/Game/CurrentUTCTime", "-1|Busy||||");
        try { kClient.CurrentUTCTime(ok, fail); EngineHost.Seconds(1f); }
        finally { PlatformServer.Server.SetReply("/Game/CurrentUTCTime", null); }
        Assert.Equal("-99", kFail.Result);

        kOk = null;
        kClient.DevicePushSetUp("push-token", ok, fail);
        EngineHost.Seconds(1f);
        Assert.StartsWith("0|OK", kOk.ExtraValue);
        kOk = null;
        kClient.DevicePushCancel(ok, fail);
        EngineHost.Seconds(1f);
        Assert.StartsWith("0|OK", kOk.ExtraValue);

        kFail = null;
        kClient.GetEventBanner(ok, fail);
        EngineHost.Seconds(1f);
        Assert.Equal("-99", kFail.Result);
        kOk = null;
        Stage.Platform("{\"Events\":[\"E1\",\"E2\"]}");
        try { kClient.GetEventBanner(ok, fail); EngineHost.Seconds(2f); }
        finally { Stage.Platform(null); }
        Assert.Equal("0", kOk.Result);

        kOk = null;     // a profile image picked for upload goes up, and the server's answer comes back
        kClient.UploadMediaFile(ok, fail);
        string stImage = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllBytes(stImage, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
        AObsanorPlatform.R().StartCoroutine(kClient.FileUpload(stImage));
        EngineHost.Seconds(1f);
        Assert.StartsWith("0|OK", kOk.ExtraValue);

        kClient.LoadAchievements(ok);
        Assert.Equal("-1", kOk.Result);
        kOk = null;
        kClient.Agreement(ok, fail);    // the app's terms page, agreed to
        EngineHost.Seconds(1f);
        Assert.Equal("0", kOk.Result);
    }

    [Fact]
    public void TheCashShopListsTheServersGoodsAndBonusAndApplyMoveTheCash()
    {
        Stage.Game(0);
        Login("BtnGuest");
        AObsanorPlatform kPlatform = AObsanorPlatform.R();
        kPlatform.RequestBillingItemList();
        EngineHost.Seconds(1f);
        Assert.Equal(PlatformServer.Server.Goods.Length, kPlatform.GetCashItemList().Count);
        Assert.True(kPlatform.IsPackage("70001"));
        Assert.False(kPlatform.IsPackage("99999"));

        kPlatform.BillingBonus(50, "2015-01-01 00:00:00", "B1", true);
        EngineHost.Seconds(1f);
        Assert.Equal(50, kPlatform.GetTotalCash());
        kPlatform.BillingApply("10000", "Gun", "-20", true);
        EngineHost.Seconds(1f);
        Assert.Equal(30, kPlatform.GetTotalCash());
        kPlatform.BillingApply("10000", "Gun", "-100", true);
        EngineHost.Seconds(1f);
        Assert.Equal(30, kPlatform.GetTotalCash());
        Assert.StartsWith("Billing : 4", Message());
    }

    [Fact]
    public void AStorePaidPurchaseTheServerCannotVerifyIsNotCreditedStaysUnconsumedAndFailsAgainOnTheNextList()
    {
        try
        {
            IAP.payForTest(true);
            Stage.Game(0);
            Login("BtnGuest");
            AObsanorPlatform.R().Purchase("10000", "1");
            EngineHost.Seconds(2f);
            Assert.StartsWith("Purchase : 2", Message());
            Assert.Equal(0, AObsanorPlatform.R().GetTotalCash());
            Assert.Single(IAP.androidPurchasedItems);

            Stage.Game(0, true);
            EngineHost.Seconds(4f);
            AObsanorPlatform.R().RequestBillingItemList();
            EngineHost.Seconds(2f);
            Assert.StartsWith("Purchase : 2", Message());
            Assert.Single(IAP.androidPurchasedItems);
            Assert.DoesNotContain(EngineHost.Errors, e => e.StackTrace.Contains("GardeVio"));

            AObsanorPlatform.R().Purchase("99999", "1");
            EngineHost.Seconds(2f);
            Assert.StartsWith("Purchase : 5", Message());
        }
        finally { IAP.payForTest(false); IAP.androidPurchasedItems.Clear(); }
    }
}
