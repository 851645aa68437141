using System.Linq;
using UnityEngine;
using Xunit;
using static Stage;

public class LobbyPageTests
{
    static GameObject Slot(int iGun)
    {
        return PageGun.Instance.listObject.First(s => s.InfoWeapon.indexId == iGun).gameObject;
    }

    static void TapGo(GameObject go)
    {
        EngineHost.Tap(go);
        EngineHost.Frames(2);
    }

    [Fact]
    public void AGunIsBoughtWithGoldEquippedAndUpgradedOnTheGunPage()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        TapGo(Field<PlayerWeapon>(MyWeaponInfo.Instance, "SubWeapon").btnGun.gameObject);    // the empty sub slot: the main gun
        Assert.Same(PageGun.Instance, LobbyMain.Instance.curPage);
        Assert.Equal(kInfo.mainWeapon, PageGun.Instance.currentGunInfo.indexId);
        Assert.Equal(StringTable.Instance["UIL_GunAbility_FireRate"], Text("LobbyMain/PageGun/Ability2/lavelName"));

        TapGo(Slot(2));
        Tap("LobbyMain/PageGun/btnBuygold");
        Assert.Same(GunBuyMenu.Instance, LobbyMain.Instance.curPopup);
        Assert.Equal("3,000", Text("LobbyMain/GunBuyMenu/labelGold"));
        Tap("LobbyMain/GunBuyMenu/btnBuy");
        Assert.True(kInfo.HaveGun(2));
        Assert.Equal(2000, kInfo.gold);

        Tap("LobbyMain/PageGun/btnEquip");
        Tap("LobbyMain/GunEquipMenu/btnSlot1");
        Assert.Equal(2, kInfo.subWeapon);

        Tap("LobbyMain/PageGun/btnUpgrade");
        int iPrice = PageGun.Instance.Upgradegold;
        Assert.Equal(string.Format("{0:N0}", iPrice), Text("LobbyMain/PageGun/labelPrice"));
        Tap("LobbyMain/PageGun/btnSureYes");
        Assert.Equal(1, kInfo.GetGunLevel(2, GunAbilityKind.Damage));
        Assert.Equal(2000 - iPrice, kInfo.gold);
        Assert.Equal("Lv.2", Text("LobbyMain/PageGun/labelGunLevel"));

        Tap("LobbyMain/PageGun/btnUpgrade");
        Assert.True(PageGun.Instance.Upgradegold > kInfo.gold);
        Assert.Equal(Color.red, GameObject.Find("LobbyMain/PageGun/labelPrice").GetComponent<UILabel>().color);
        Tap("LobbyMain/PageGun/btnSureYes");
        Assert.Equal(1, kInfo.GetGunLevel(2, GunAbilityKind.Damage));
        Assert.Equal(2000 - iPrice, kInfo.gold);
        NoErrors();
    }

    // Six slots hold the seven guns: a drag up the list brings the seventh into the slot that left the top, and back.
    [Fact]
    public void ADragScrollsTheGunPageToItsSeventhGunAndBack()
    {
        Lobby();
        Tap("LobbyMain/BarBottom/btnPageGun");
        Assert.Null(GameObject.Find("LobbyMain/PageGun/scrollView/WrapGrid/0006"));
        EngineHost.Drag(GameObject.Find("LobbyMain/PageGun/scrollView/WrapGrid/0002"), new Vector2(0f, 450f));
        Tap("LobbyMain/PageGun/scrollView/WrapGrid/0006");
        Assert.Equal(12, PageGun.Instance.currentGunInfo.indexId);     // the AK-47 Gold
        Assert.Equal(StringTable.Instance["W_Name_12"], Text("LobbyMain/PageGun/labelGunTitle"));
        EngineHost.Drag(GameObject.Find("LobbyMain/PageGun/scrollView/WrapGrid/0002"), new Vector2(0f, -450f));
        Assert.NotNull(GameObject.Find("LobbyMain/PageGun/scrollView/WrapGrid/0000"));
        Assert.Null(GameObject.Find("LobbyMain/PageGun/scrollView/WrapGrid/0006"));
        NoErrors();
    }

    [Fact]
    public void AGunStopsAtItsMaxUpgradeLevelAndThePageShowsMax()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        int iGun = kInfo.mainWeapon, iLevels = 0;
        while (kInfo.GunAbilityInc(iGun, GunAbilityKind.Damage)) ++iLevels;
        Assert.Equal(TableIndex.Instance.tableWeapon[iGun].MaxUpgradeLevel - 1, iLevels);
        Tap("LobbyMain/BarBottom/btnPageGun");
        Assert.True(GameObject.Find("LobbyMain/PageGun/spriteMax"));
        Assert.False(GameObject.Find("LobbyMain/PageGun/btnUpgrade"));
        NoErrors();
    }

    [Fact]
    public void ASkillIsLearnedAndArmorMaterialBoughtWithGoldOnTheSkillPage()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        Tap("LobbyMain/BarBottom/btnPageSkill");
        Assert.Same(PageSkill.Instance, LobbyMain.Instance.curPage);
        Tap("LobbyMain/PageSkill/Skill0");
        Assert.Equal(SkillKind.A3, PageSkill.Instance.current.type);
        Assert.False(GameObject.Find("LobbyMain/PageSkill/m_objArmor"));
        Tap("LobbyMain/PageSkill/btnUpgrade");
        Assert.Equal(StringTable.Instance["UIL_Skill_Upgrade"], Text("LobbyMain/PageEventNotice/labelDesc"));
        Tap("LobbyMain/PageEventNotice/btnOK");
        Assert.Equal(1, kInfo[SkillKind.A3]);
        NoErrors();
        int iGold = kInfo.gold;
        Assert.True(iGold < 5000);
        Assert.Equal("Lv.1", Text("LobbyMain/PageSkill/Skill0/labellevel"));

        Tap("LobbyMain/PageSkill/btnBuyArmor");
        Tap("LobbyMain/PageSkill/m_objArmor/btnBuyArmorNormal");
        Tap("LobbyMain/PageEventNotice/btnOK");
        Assert.Equal(iGold - 1000, kInfo.gold);
        Assert.Same(PopupBuyArmor.Instance, LobbyMain.Instance.curPopup);
        int iCount = int.Parse(Text("LobbyMain/PopupBuyArmor/m_labelArmorCount").Substring(1));
        Assert.Equal(iCount, System.Enum.GetValues(typeof(ArmorKind)).Cast<ArmorKind>().Sum(e => kInfo.GetArmorCount(e)));
        Tap("LobbyMain/PopupBuyArmor/m_btnClosed");
        Assert.False(PopupBuyArmor.Instance.IsShow);
        NoErrors();
    }

    [Fact]
    public void TheShopRefusesGoldWithoutCashPaysGoldForCashAndAnUnpaidCashPurchasePaysNothing()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        Tap("LobbyMain/BarTop/btnGold");
        Assert.Same(PageShop.Instance, LobbyMain.Instance.curPage);
        Tap("LobbyMain/PageShop/m_kGridGold/m_kItemGold0/BtnBuy");
        Assert.Equal(StringTable.Instance["UIL_NoCash"].Convert(), Text("LobbyMain/PageNotice/labelDesc"));
        Assert.Equal(5000, kInfo.gold);
        Tap("LobbyMain/PageNotice/btnOK");

        AJavaPlugin.R().JavaCallBack("push_param|cash|50");
        AJavaPlugin.R().RewardPushAlarm();
        EngineHost.Seconds(1f);
        Assert.Equal(50, kInfo.cash);
        Tap("LobbyMain/PageShop/m_kGridGold/m_kItemGold0/BtnBuy");
        Assert.Equal(StringTable.Instance["UIL_BuyCheck_Gold"], Text("LobbyMain/PageEventNotice/labelDesc"));
        Tap("LobbyMain/PageEventNotice/btnOK");
        EngineHost.Seconds(1f);
        ShopTable.ShopElement kRow = TableIndex.Instance.tableShop[20000];
        Assert.Equal(5000 + int.Parse(Text("LobbyMain/PageShop/m_kGridGold/m_kItemGold0/labelProduct").Replace(",", "")), kInfo.gold);
        Assert.Equal(50 - kRow.PriceDiamond, kInfo.cash);

        Tap("LobbyMain/BarTop/btnCash");
        Tap("LobbyMain/PageShop/m_kGridCash/m_kItemCash0/BtnBuy");
        EngineHost.Seconds(2f);
        Assert.Equal(StringTable.Instance["UIL_Buy_Fail"].Convert(), Text("LobbyMain/PageCashNotice/labelDesc"));
        Assert.Equal(50 - kRow.PriceDiamond, kInfo.cash);

        Tap("LobbyMain/PageCashNotice/btnOK");
        Tap("LobbyMain/PageNotice/btnOK");      // the gold bought
        Back();
        Tap("LobbyMain/BarTop/btnSetItem");
        Assert.False(GameObject.Find("LobbyMain/PageShop/m_kGridCash"));
        int iGun = TableIndex.Instance.tableShop[40000].RewardItem1;
        Assert.Equal(StringTable.Instance[TableIndex.Instance.tableWeapon[iGun].nameId], Text("LobbyMain/PageShop/m_kGridSetItem/m_kItemSet0/labelWeapon0"));
        Field<RecordEnumDataInt<globalGamedata>>(kInfo, "m_kGlobalData")[globalGamedata.WP] = 1;  // a bought set: no purchase path sets it
        PageShop.Instance.Show("SetItem");
        Assert.Equal("Sold Out", Text("LobbyMain/PageShop/m_kGridSetItem/m_kItemSet0/labelPrice"));
        NoErrors();
    }

    [Fact]
    public void AFilledAchievementIsClaimedOnceFromTheMissionPage()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        for (int i = 0; i < 10; ++i) kInfo.WeaponKill(WeaponScript.WeaponType.Barrel, HitPoint.eHitPoint.UpperBody);
        kInfo.ApplyToCharacterData();
        kInfo.CheckGlobalAchievement();
        Tap("LobbyMain/BarBottom/btnPageMission");
        Assert.Same(PageMission.Instance, LobbyMain.Instance.curPage);
        Tap("LobbyMain/PageMission/toggleAchievement");
        MissionSlotUi kSlot = PageMission.Instance.listObject.First(s => s.index == 3002);
        Assert.Equal("1", Text("LobbyMain/PageMission/AchieveCount"));
        int iGold = kInfo.gold;
        GameObject goReward = kSlot.transform.Find("btnReward").gameObject;
        Assert.True(goReward.activeSelf);
        TapGo(goReward);
        TapGo(goReward);
        Assert.Equal(iGold + TableIndex.Instance.tableAchievements[3002].RewardGold, kInfo.gold);
        Assert.False(goReward.activeSelf);
        Assert.False(kInfo.IsRewardActive(3002));
        NoErrors();
    }

    [Fact]
    public void AStarStepPaysItsCashForItsStarsAndMovesToTheNextStep()
    {
        Lobby();
        PlayInformation kInfo = PlayInformation.Instance;
        kInfo.m_iMedalCount = 12;
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/PageModeSelect/m_kBtn_HellliftMode");
        Assert.True(StarRewardUi.Instance.IsShow);
        Assert.Equal("12/10", Text("LobbyMain/StarRewardUi/labelStar"));
        Tap("LobbyMain/StarRewardUi/BtnEnable");
        EngineHost.Seconds(2f);
        Assert.Equal(2, kInfo.m_iMedalCount);
        Assert.Equal(2, kInfo.RewardStarStep);
        Assert.Equal(10, kInfo.cash);
        Assert.Equal("2/20", Text("LobbyMain/StarRewardUi/labelStar"));
        Assert.False(GameObject.Find("LobbyMain/StarRewardUi/BtnEnable"));
        NoErrors();
    }

}
