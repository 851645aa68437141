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

    // Steps 1-3 to 1-6 start the first stage, whose line's OK goes on with steps 2-1 to 2-6: the emptied clip waits for
    // the reload's explanation and the reload button, and the reload's end leads to the last step.
    [Fact]
    public void ANewPlayersTutorialGoesOnInTheFirstStageThroughTheReload()
    {
        Login();
        Tap("m_kBtnNextStep");
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/Prefab_Tutorial(Clone)/m_kFrontPanel/Stage1/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        EngineHost.Seconds(3f);
        Assert.Equal(106, TutorialManager.instance.m_iStep);
        Tap("PlayMain/Dialog/btonOk");
        EngineHost.Seconds(1.5f);
        Assert.Equal(201, TutorialManager.instance.m_iStep);
        Assert.Equal(StringTable.Instance["Tutorial_03"], Text("PlayMain/Prefab_Tutorial(Clone)/m_kObjDialog/m_kLabelText"));
        Tap("PlayMain/Prefab_Tutorial(Clone)/m_kObjDialog/m_kBtnNextStep");

        WeaponScript kGun = WeaponManager.Instance.SelectedWeapon;
        GameObject goFire = FpsUiProcess.Instance.btnFire.gameObject;
        goFire.SendMessage("OnPress", true);
        while (kGun.machineGun.bulletsLeft > 0) EngineHost.Step();
        goFire.SendMessage("OnPress", false);
        EngineHost.Seconds(2f);
        Assert.Equal(203, TutorialManager.instance.m_iStep);
        Assert.Equal(0, kGun.machineGun.bulletsLeft);       // no reload of its own
        Tap("PlayMain/Prefab_Tutorial(Clone)/m_kObjDialog/m_kBtnNextStep");
        Assert.Equal(204, TutorialManager.instance.m_iStep);
        EngineHost.Tap(FpsUiProcess.Instance.btnReload.gameObject);
        EngineHost.Seconds(1.5f);
        Assert.Equal(205, TutorialManager.instance.m_iStep);
        Assert.Equal(kGun.machineGun.bulletsPerClip, kGun.machineGun.bulletsLeft);
        Assert.Equal(StringTable.Instance["Tutorial_05"], Text("PlayMain/Prefab_Tutorial(Clone)/m_kObjDialog/m_kLabelText"));
        Tap("PlayMain/Prefab_Tutorial(Clone)/m_kObjDialog/m_kBtnNextStep");
        Assert.Equal(206, TutorialManager.instance.m_iStep);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    // Back at step 3 (after the first stage), the tutorial leads into stage 101, whose line's OK goes on with 3-19; its
    // clear gives the M4A1, which steps 4-6 to 4-11 equip as the sub weapon.
    [Fact]
    public void TheTutorialsBossStageGoesOnFromItsLineAndGivesTheGunThatTheGunStepsEquip()
    {
        Login();
        PlayInformation.Instance.ClearStage(100);
        PlayInformation.Instance.IncSkill(SkillKind.A3);       // as steps 3-7 to 3-11 learn it
        PlayInformation.Instance.TutorialStep = 3;
        PlayInformation.Instance.Save(false);
        Stage.Game(0, true);
        EngineHost.Seconds(4f);
        Assert.Equal(314, TutorialManager.instance.m_iStep);
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/Prefab_Tutorial(Clone)/m_kFrontPanel/Stage2/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        EngineHost.Seconds(3f);
        Assert.Equal(318, TutorialManager.instance.m_iStep);
        Tap("PlayMain/Dialog/btonOk");
        EngineHost.Seconds(6f);
        Assert.Equal(319, TutorialManager.instance.m_iStep);

        Tap("m_kBtnNextStep");
        Tap("PlayMain/Prefab_Tutorial(Clone)/m_kFrontPanel/BtnSkill1");     // 3-21
        EngineHost.PressKey(KeyCode.X);
        EngineHost.Seconds(4f);
        Tap("PlayMain/GameResult/btnPageArea");
        EngineHost.Seconds(3f);
        Assert.True(PlayInformation.Instance.HaveGun(2));
        Assert.Equal(403, TutorialManager.instance.m_iStep);
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/BarBottom/btnPageGun");
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/Prefab_Tutorial(Clone)/m_kFrontPanel/0001");
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/Prefab_Tutorial(Clone)/m_kFrontPanel/btnEquip");
        Tap("m_kBtnNextStep");
        Tap("LobbyMain/GunEquipMenu/btnSlot1");
        Assert.Equal(411, TutorialManager.instance.m_iStep);
        Assert.Equal(2, PlayInformation.Instance.subWeapon);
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
