using System.Linq;
using UnityEngine;
using Xunit;
using static Stage;

// The lobby's options and popups, and its start after a stage, from the Player's start.
public class LobbyPopupTests
{
    // Cash, as a push reward pays it.
    static void Cash(int iCash)
    {
        AJavaPlugin.R().JavaCallBack("push_param|cash|" + iCash);
        AJavaPlugin.R().RewardPushAlarm();
        EngineHost.Seconds(1f);
    }

    [Fact]
    public void TheOptionsSetTheVolumesTheSoundsFollowTheSensitivityAndDamageNumbersAndOpenTheServiceCentre()
    {
        PlayInformation kInfo = Lobby();
        Tap("LobbyMain/BarBottom/btnOption");
        Assert.Equal(100, kInfo.SfxVolume);
        Tap("LobbyMain/GameOption/effectToggle");
        Tap("LobbyMain/GameOption/bgmToggle");
        Tap("LobbyMain/GameOption/damageToggle");
        EngineHost.Drag(GameObject.Find("LobbyMain/GameOption/mouseSlider"), new Vector2(-20f, 0f));     // 0.5 - 20 / 100
        Assert.Equal(new[] { 0, 0, 0, 30 }, new[] { kInfo.SfxVolume, kInfo.BgmVolume, kInfo.IsShowDamage, kInfo.MouseSensitive });
        AudioSource[] arAudio = AudioPlayer.Instance.GetComponents<AudioSource>();     // sfx, bgm
        Assert.Equal(0f, AudioPlayer.Instance.SfxVolume);
        Assert.Equal(0f, arAudio[1].volume);
        Tap("LobbyMain/GameOption/btnForum");
        Assert.Contains("/Help/Main.aspx", EngineHost.OpenedUrls.Last());
        Tap("LobbyMain/GameOption/btnClose");
        Assert.Null(LobbyMain.Instance.curPopup);

        kInfo.m_iMedalCount = 12;       // the star reward's cash shows the coin effect, whose sound is an effect's
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/PageModeSelect/m_kBtn_HellliftMode");
        Tap("LobbyMain/StarRewardUi/BtnEnable");
        AudioSourceManageVolume kEffect = Object.FindObjectOfType<AudioSourceManageVolume>();
        Assert.Equal(0f, kEffect.source.volume);
        Assert.Same(kEffect.GetComponent<AudioSourceEx>().clip, arAudio[0].lastOneShot);
        NoErrors();

        Stage.Game(0, true);
        EngineHost.Seconds(4f);
        Assert.Equal(30, PlayInformation.Instance.MouseSensitive);
    }

    [Fact]
    public void TheOptionsLoadTheCloudSaveAndLogOutToTheIntro()
    {
        PlayInformation kInfo = Lobby();
        int iGold = kInfo.gold;
        kInfo.Save(true);               // as a purchase saves: the data goes to the ranking server
        EngineHost.Seconds(1f);
        kInfo.UsedGold(1000);
        Tap("LobbyMain/BarBottom/btnOption");
        Tap("LobbyMain/GameOption/btnLoad");
        Assert.Equal(StringTable.Instance["UIL_Data_Road"].Convert(), Text("LobbyMain/PageEventNotice/labelDesc"));
        Tap("LobbyMain/PageEventNotice/btnOK");
        EngineHost.Seconds(1f);
        Assert.Equal(iGold, kInfo.gold);
        NoErrors();

        Tap("LobbyMain/BarBottom/btnOption");
        Tap("LobbyMain/GameOption/btnLogout");
        Tap("LobbyMain/PageEventNotice/btnOK");
        EngineHost.Seconds(3f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotNull(GameObject.Find("IntroMain/BtnGuest"));
        NoErrors();
    }

    [Fact]
    public void TheSalePackAndTheLuckyPackageGoToBillingBehindTheCashNoticeWhichShowsTheUnpaidResult()
    {
        PlayInformation kInfo = Lobby(null, true);
        Assert.Same(SaleEventPopup.Instance, LobbyMain.Instance.curPopup);
        Tap("LobbyMain/SaleEventPopup/m_kBtn_StartBuy");
        Assert.Same(PageCashNotice.Instance, LobbyMain.Instance.curPopup);
        EngineHost.Seconds(2f);
        Assert.Equal(StringTable.Instance["UIL_Buy_Fail"].Convert(), Text("LobbyMain/PageCashNotice/labelDesc"));
        Tap("LobbyMain/PageCashNotice/btnOK");
        Assert.Null(LobbyMain.Instance.curPopup);
        Assert.False(kInfo.HaveGun(TableIndex.Instance.tableShop[50000].RewardItem1));
        Tap("LobbyMain/BarTop/gridPack/btnPack0");      // the pack opened at the start, from its button
        Assert.Same(SaleEventPopup.Instance, LobbyMain.Instance.curPopup);
        Back();

        LobbyMain.Instance.PopupShow(PopupLuckyPackage.Instance);   // as BarTop.LuckyPackView (its button is hidden)
        Assert.Equal(TableIndex.Instance.tableShop[70001].DiscountRate + "%", Text("LobbyMain/PopupLuckyPackage/m_lebelOFF"));
        Tap("LobbyMain/PopupLuckyPackage/m_btnBuy");
        Assert.False(PopupLuckyPackage.Instance.IsShow);
        EngineHost.Seconds(2f);
        Assert.Equal(StringTable.Instance["UIL_Buy_Fail"].Convert(), Text("LobbyMain/PageCashNotice/labelDesc"));
        Assert.Equal(0, kInfo.cash);
        NoErrors();
    }

    [Fact]
    public void TheEnergyPopupLeadsToTheEnergyShopWhichRefusesEnergyWithoutCashAndSellsItForCash()
    {
        PlayInformation kInfo = Lobby();
        kInfo.MinusAp(kInfo.ap);
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/PageModeSelect/m_kBtn_InfiniteMode");
        Tap("LobbyMain/PageInfiniteMode/m_kBtn_Start");
        Tap("LobbyMain/EnergyChargePopup/m_kBtnShopMove");
        Assert.Same(PageShop.Instance, LobbyMain.Instance.curPage);
        Assert.Null(LobbyMain.Instance.curPopup);
        Tap("LobbyMain/PageShop/m_kGridEnergy/m_kItemEnergy0/BtnBuy");
        Assert.Equal(StringTable.Instance["UIL_NoCash"].Convert(), Text("LobbyMain/PageNotice/labelDesc"));
        Tap("LobbyMain/PageNotice/btnOK");
        Assert.Equal(0, kInfo.ap);

        Cash(50);
        Tap("LobbyMain/PageShop/m_kGridEnergy/m_kItemEnergy0/BtnBuy");
        Tap("LobbyMain/PageEventNotice/btnOK");
        EngineHost.Seconds(1f);
        ShopTable.ShopElement kRow = TableIndex.Instance.tableShop[30000];
        Assert.Equal(kRow.RewardEnergy, kInfo.ap);
        Assert.Equal(50 - kRow.PriceDiamond, kInfo.cash);
        NoErrors();
    }

    [Fact]
    public void APartEquippedOnAGunsSocketForCashTakesAnAbility()
    {
        PlayInformation kInfo = Lobby();
        Cash(50);
        Tap("LobbyMain/BarBottom/btnPageGun");
        Tap("LobbyMain/PageGun/listGunParts0");
        Assert.Same(GunPartsPopup.Instance, LobbyMain.Instance.curPopup);
        int iPrice = int.Parse(Text("LobbyMain/GunPartsPopup/labelEquipPrice"));
        Tap("LobbyMain/GunPartsPopup/btnEquip");
        Assert.Equal(StringTable.Instance["UIL_BuyCheck_PartsEquip"], Text("LobbyMain/PageEventNotice/labelDesc"));
        Tap("LobbyMain/PageEventNotice/btnOK");
        EngineHost.Seconds(1f);
        Assert.NotEqual(Ability.Kind.None, kInfo[kInfo.mainWeapon].m_kSocketSlot[0].abilityKind);
        Assert.Equal(50 - iPrice, kInfo.cash);
        Assert.NotNull(GameObject.Find("LobbyMain/GunPartsPopup/btnReSet"));
        NoErrors();
    }

    [Fact]
    public void ALobbyAfterAStageOpensThePageItNamesAndShowsTheLevelUpTheReviewPromptAndTheModeUnlock()
    {
        PlayInformation kInfo = Lobby();
        kInfo.CurrentMap(104);          // as a stage leaves it: the area's last stage, first cleared, back to the skills
        kInfo.CurrentMapEvent(4);
        kInfo.bStageFirstClear = false;
        kInfo.CheatExpUp(TableIndex.Instance.tableLevel[2].Experience);
        kInfo.AppraiseValue = 1;
        kInfo.iAppraiseCount = 4;
        Application.LoadLevel(1);
        EngineHost.Seconds(1f);
        Assert.Same(PageSkill.Instance, LobbyMain.Instance.curPage);
        Assert.Equal(-1, kInfo.currentmap);
        GameObject goMode = Stage.Field<GameObject>(LobbyMain.Instance, "kObjMode");
        Assert.Equal(StringTable.Instance["UIL_Review"].Convert(), Text("LobbyMain/PageNotice/labelDesc"));
        Assert.Equal(string.Format(StringTable.Instance["UIL_AreaName"], 1) + " " + StringTable.Instance["UIL_Stage_Difficulty_Nomal"], goMode.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.True(PageEffect.Instance.rootLevelup.gameObject.activeSelf);
        Assert.Equal("2", Text("LobbyMain/PageEffect/rootLevelup/labelLevel"));

        Back();
        Assert.False(PageEffect.Instance.rootLevelup.gameObject.activeSelf);
        EngineHost.Tap(goMode.transform.Find("BtnOk").gameObject);
        EngineHost.Frames(1);
        Assert.False(goMode);
        NoErrors();
    }

    [Fact]
    public void WithAdsOnSomeLobbyStartsOfferAnAdForCashWhichWithNoAdReadyOnlyCancelCloses()
    {
        // the platform's config with ads on, as the intro reads it; rated already: no review prompt
        Lobby("{\"LastVersion\":\"1\",\"MinVersion\":\"1\",\"UnityAD\":\"1\"}").AppraiseValue = 0;
        for (int i = 0; i < 40 && LobbyMain.Instance.curPopup != AddPlusCashPopup.Instance; ++i)
        {
            Application.LoadLevel(1);
            EngineHost.Frames(3);
        }
        Assert.Same(AddPlusCashPopup.Instance, LobbyMain.Instance.curPopup);
        Tap("LobbyMain/AddPlusCashPopup/m_kBtnAdd");
        Assert.True(AddPlusCashPopup.Instance.IsShow);
        Tap("LobbyMain/AddPlusCashPopup/m_kBtnCancle");
        Assert.Null(LobbyMain.Instance.curPopup);
        NoErrors();
    }

    // The launch event's quest popup, as GameResult shows it when the event's stage (102, the third) is cleared.
    [Fact]
    public void TheLaunchEventsQuestPopupShowsItsQuestAndPaysItOnce()
    {
        PlayInformation kInfo = Lobby();
        int iGold = kInfo.gold;
        EventQuestPopup.Instance.EventQuestShow(0);
        Assert.True(EventQuestPopup.Instance.IsShow);
        Assert.True(GameObject.Find("LobbyMain/EventQuestPopup/m_kQuestDesc0"));
        Assert.Equal(iGold + 10000, kInfo.gold);
        Assert.Equal(1, kInfo.lunchingEvent);
        Tap("LobbyMain/EventQuestPopup/m_kBtnOK");
        Assert.False(EventQuestPopup.Instance.IsShow);
        EventQuestPopup.Instance.EventQuestShow(0);
        Assert.False(EventQuestPopup.Instance.IsShow);
        Assert.Equal(iGold + 10000, kInfo.gold);
        NoErrors();
    }
}
