using UnityEngine;
using Xunit;
using static Stage;

public class LobbyTests
{
    static void SkipTutorial()
    {
        Tap("m_kBtn_Skip");
        Tap("LobbyMain/PageEventNotice/btnOK");
    }

    [Fact]
    public void ANewPlayerIsLedThroughTheTutorialAndTheSkipNoticeCancelsOrConfirms()
    {
        Login();
        NoErrors();
        Assert.Equal(101, TutorialManager.instance.m_iStep);
        Assert.Equal(1, PlayInformation.Instance.TutorialStep);
        Tap("m_kBtnNextStep");
        Assert.Equal(102, TutorialManager.instance.m_iStep);
        Tap("m_kBtnNextStep");
        Assert.Equal(103, TutorialManager.instance.m_iStep);
        Assert.False(BarBottom.Instance.btnPageGun.isEnabled);

        Tap("m_kBtn_Skip");
        Assert.Equal(StringTable.Instance["Tutorial_Skip"], GameObject.Find("LobbyMain/PageEventNotice/labelDesc").GetComponent<UILabel>().text);
        Tap("LobbyMain/PageEventNotice/btnNO");
        Assert.False(PageEventNotice.Instance.IsShow);
        Assert.Null(LobbyMain.Instance.curPopup);
        Assert.Equal(103, TutorialManager.instance.m_iStep);

        SkipTutorial();
        Assert.Null(TutorialManager.instance);
        Assert.Equal(6, PlayInformation.Instance.TutorialStep);
        Assert.Null(GameObject.Find("m_kBtnNextStep"));
        Assert.Same(SaleEventPopup.Instance, LobbyMain.Instance.curPopup);
        NoErrors();
    }

    [Fact]
    public void TheBackKeyWalksBackThePagesAndOnTheMainPageOpensAndClosesTheQuitPopup()
    {
        Login();
        SkipTutorial();
        Back();
        Assert.False(SaleEventPopup.Instance.IsShow);
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Assert.Same(PageModeSelect.Instance, LobbyMain.Instance.curPage);
        Tap("LobbyMain/PageModeSelect/m_kBtn_HellliftMode");
        Assert.Same(PageHellLiftMode.Instance, LobbyMain.Instance.curPage);

        Back();
        Assert.Same(PageModeSelect.Instance, LobbyMain.Instance.curPage);
        Assert.False(PageHellLiftMode.Instance.IsShow);
        Back();
        Assert.Same(PageMain.Instance, LobbyMain.Instance.curPage);
        Assert.True(PageMain.Instance.IsShow && BarBottom.Instance.IsShow);
        Back();
        Assert.True(CommonPopup.Instance.IsShow);
        Back();
        Assert.False(CommonPopup.Instance.IsShow);
        Assert.True(PageMain.Instance.IsShow);
        Assert.False(EngineHost.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void ALanguagePickedInTheOptionsRelabelsTheLobby()
    {
        Login();
        SkipTutorial();
        Tap("LobbyMain/BarBottom/btnOption");
        Assert.Same(GameOption.Instance, LobbyMain.Instance.curPopup);
        Tap("LobbyMain/GameOption/btnLanguage");
        Tap("LobbyMain/GameOption/LanguageSelect/listLanguage0/btnArea");
        Assert.Equal(eLanguageType.Korea, PlayInformation.Instance.language);
        Assert.Equal("로그아웃 하시겠습니까?", GameObject.Find("LobbyMain/GameOption/btnLogout/labelLogout").GetComponent<UILabel>().text);
        Tap("LobbyMain/GameOption/btnLogout");      // the question comes from the one string table every scene shares
        Assert.Equal("로그아웃 하시겠습니까?", Text("LobbyMain/PageEventNotice/labelDesc"));
        Back();

        // every language offered has its texts: the lobby starts again in Spanish
        Tap("LobbyMain/GameOption/btnLanguage");
        Tap("LobbyMain/GameOption/LanguageSelect/listLanguage2/btnArea");
        Stage.Game(0, true);
        EngineHost.Seconds(4f);
        Assert.True(BarBottom.Instance.IsShow);
        Assert.Equal("¿Cerrar sesión?", StringTable.Instance["UIL_Option_Logout"]);
        NoErrors();
    }

    [Fact]
    public void TheTopBarFollowsGoldAndEnergyWithItsRechargeTimeAndTheBottomBarCountsMissionRewards()
    {
        PlayInformation kInfo = Lobby();
        Assert.True(kInfo.UsedGold(1000));
        Assert.True(kInfo.MinusAp(1));
        EngineHost.Seconds(2f);
        Assert.Equal("4,000", Text("LobbyMain/BarTop/labelGold"));
        Assert.Equal("4/5", Text("LobbyMain/BarTop/labelEnergy"));
        Assert.StartsWith("09:5", Text("LobbyMain/BarTop/labelEnergyTime"));

        for (int i = 0; i < 10; ++i) kInfo.WeaponKill(WeaponScript.WeaponType.Barrel, HitPoint.eHitPoint.UpperBody);
        kInfo.ApplyToCharacterData();
        kInfo.CheckGlobalAchievement();
        BarBottom.Instance.Refresh();
        UILabel kCount = Stage.Field<UILabel>(BarBottom.Instance, "labelMissionCount");
        Assert.True(kCount.transform.parent.gameObject.activeInHierarchy);
        Assert.Equal("1", kCount.text);
        NoErrors();
    }
}
