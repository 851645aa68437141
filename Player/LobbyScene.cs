// Scene 1, the lobby: LobbyMain with its pages and popups as children (every UISingletone the lobby's files look up),
// the character, the audio player and the ranking client; and the lobby's prefabs.
using UnityEngine;

public static partial class Scenes
{
    static void Lobby()
    {
        Common();
        if (PlayInformation.Instance == null) Root<PlayInformation>("PlayInformation");
        if (ANetwork.R() == null) Root<ANetwork>("ANetwork");
        Root<AudioPlayer>("AudioPlayer");
        Root<ATapjoy>("ATapjoy");                           // the shop's offerwall,
        Root<TapjoyUnity.TapjoyComponent>("TapjoyUnity");   // and the Tapjoy plug-in's object, which connects it
        LobbyMain kLobby = Root<LobbyMain>("LobbyMain");
        Child<UiCharacterObject>(kLobby, "UiCharacterObject");
        Child<Ui3DObject>(kLobby, "Ui3DObject");

        Page<PageMain>(kLobby, "PageMain");
        Page<PageModeSelect>(kLobby, "PageModeSelect");
        AreaSelect(Page<PageAreaSelect>(kLobby, "PageAreaSelect"));
        PageGun kGun = Page<PageGun>(kLobby, "PageGun");
        Set(kGun, "WrapGrid", Child<WrapContentMax>(kGun, "WrapGrid"));
        Fill(Page<PageSkill>(kLobby, "PageSkill"), "m_kSprite_Check", 3);
        Page<PageShop>(kLobby, "PageShop");
        PageRanking kRanking = Page<PageRanking>(kLobby, "PageRanking");
        kRanking.m_kMyRanking = Child<RankingSlotUi>(kRanking, "m_kMyRanking");
        foreach (string st in new[] { "m_kTogWouldRanking", "m_kTogAreaRanking", "m_kTogCountryRanking" })
        {
            UIToggle kTab = Child<UIToggle>(kRanking, st);
            kTab.group = 1;
            Set(kRanking, st, kTab);
        }
        kRanking.m_kTogWouldRanking.startsActive = true;
        PageMission kMission = Page<PageMission>(kLobby, "PageMission");
        UIPanel kMissionView = Child<UIPanel>(kMission, "scrollView");
        Set(kMission, "scrollView", kMissionView.gameObject.AddComponent<UIScrollView>());
        Set(kMission, "WrapGrid", Child<WrapContentMax>(kMissionView, "WrapGrid"));
        Fill(Page<PageHellLiftMode>(kLobby, "PageHellLiftMode"), "m_AreaSlot", 2);    // MapTable's two areas
        PageInfiniteMode kInfinite = Page<PageInfiniteMode>(kLobby, "PageInfiniteMode");
        kInfinite.m_kMyRanking = Child<RankingSlotUi>(kInfinite, "m_kMyRanking");
        kInfinite.m_kScroll_ActiveTrue = Child<UIPanel>(kInfinite, "m_kScroll_ActiveTrue").gameObject.AddComponent<UIScrollView>();
        kInfinite.m_kScroll_KingActiveTrue = Child<UIPanel>(kInfinite, "m_kScroll_KingActiveTrue").gameObject.AddComponent<UIScrollView>();

        Popup<PageNotice>(kLobby, "PageNotice");
        Popup<PageEventNotice>(kLobby, "PageEventNotice");
        Popup<PageCashNotice>(kLobby, "PageCashNotice");
        GameOption kOption = Popup<GameOption>(kLobby, "GameOption");
        UIButton kLogout = Child<UIButton>(kOption, "btnLogout");
        Set(kOption, "btnLogout", kLogout);
        Label(kLogout, "labelLogout", "UIL_Option_Logout");
        GameObject kLanguages = new GameObject("LanguageSelect");
        kLanguages.transform.parent = kOption.transform;
        Set(kOption, "LanguageSelect", kLanguages);
        Fill(kLanguages.AddComponent<UIGrid>(), kOption, "listLanguage", 6);
        SaleEventPopup kSale = Popup<SaleEventPopup>(kLobby, "SaleEventPopup");
        foreach (string st in new[] { "m_kBtnBuy", "m_kBtn_StartBuy" })
        {
            UIButton kBuy = Child<UIButton>(kSale, st);
            Child<UISprite>(Child<UISprite>(kBuy, "Sprite"), "Lock");
            Set(kSale, st, kBuy);
        }
        Popup<PopupLuckyPackage>(kLobby, "PopupLuckyPackage");
        Popup<AddPlusCashPopup>(kLobby, "AddPlusCashPopup");
        Popup<EnergyChargePopup>(kLobby, "EnergyChargePopup");
        Popup<StartRankingPopup>(kLobby, "StartRankingPopup");
        PopupHellLiftRanking kHellRanking = Popup<PopupHellLiftRanking>(kLobby, "PopupHellLiftRanking");
        Set(kHellRanking, "m_kMyRanking", Child<RankingSlotUi>(kHellRanking, "m_kMyRanking"));
        Popup<EventQuestPopup>(kLobby, "EventQuestPopup");
        Popup<CommonPopup>(kLobby, "CommonPopup");
        GunEquipMenu kEquip = Popup<GunEquipMenu>(kLobby, "GunEquipMenu");
        kEquip.gameObject.AddComponent<UIPanel>();      // the tutorials raise its depth over their own
        foreach (string st in new[] { "btnSlot", "spriteWeapon", "LabelName", "LabelDamage", "spriteType" }) Fill(kEquip, st, 2);
        Popup<GunPartsPopup>(kLobby, "GunPartsPopup");
        Popup<GunBuyMenu>(kLobby, "GunBuyMenu");
        Popup<GunUpgradeMenu>(kLobby, "GunUpgradeMenu");
        Popup<PopupBuyArmor>(kLobby, "PopupBuyArmor");
        Popup<PopupQuestion>(kLobby, "PopupQuestion");
        LimitControl kLimit = Popup<LimitControl>(kLobby, "LimitControl");
        Fill(kLimit, "labelLimits", 2);
        Fill(kLimit, "toggleLimits", 2);

        PageEffect kEffect = Child<PageEffect>(kLobby, "PageEffect");
        kEffect.rootLevelup = Child<Transform>(kEffect, "rootLevelup");     // the level-up's labels show with it
        foreach (string st in new[] { "labelLevel", "labelLevelMsg", "labelRewardCash", "labelRewardEnergy", "labelCurHP" })
            Set(kEffect, st, Child<UILabel>(kEffect.rootLevelup, st));
        BarTop kTop = Child<BarTop>(kLobby, "BarTop");
        UIGrid kPacks = Child<UIGrid>(kTop, "gridPack");     // the sale packs' buttons, each with its time left
        Set(kTop, "gridPack", kPacks);
        UIButton[] arPack = new UIButton[5];
        UILabel[] arPackTime = new UILabel[5];
        for (int i = 0; i < 5; ++i)
        {
            arPack[i] = Button(kPacks, "btnPack" + i, kTop, "EventPack" + i);
            arPackTime[i] = Child<UILabel>(arPack[i], "labelPackTime" + i);
        }
        Set(kTop, "btnPack", arPack);
        Set(kTop, "labelPackTime", arPackTime);
        BarBottom kBottom = Child<BarBottom>(kLobby, "BarBottom");
        kBottom.gameObject.AddComponent<UIPanel>();
        Set(kBottom, "labelMissionCount", Child<UILabel>(Child<UISprite>(kBottom, "MissionMark"), "labelMissionCount"));
        Child<StarRewardUi>(kLobby, "StarRewardUi").gameObject.SetActive(false);
        StageStart kStart = Child<StageStart>(kLobby, "StageStart");
        for (int i = 0; i < 3; ++i) kStart.listMissoin.Add(Child<StageMissionUi>(kStart, "Mission" + (i + 1)));
        kStart.gameObject.SetActive(false);
        Child<ProductCallBack>(kLobby, "ProductCallBack");
        Child<LoadingUi>(kLobby, "LoadingUi").gameObject.SetActive(false);
        MyWeaponInfo kWeapons = Child<MyWeaponInfo>(kLobby, "MyWeaponInfo");
        Set(kWeapons, "MainWeapon", Child<PlayerWeapon>(kWeapons, "MainWeapon"));
        Set(kWeapons, "SubWeapon", Child<PlayerWeapon>(kWeapons, "SubWeapon"));
        LobbyPages(kLobby);
        LobbyPopups(kLobby);
    }

    // A page or popup of the lobby: NGUI's panel, hidden until LobbyMain shows it, of the menu type LobbyMain checks.
    static T Page<T>(Component parent, string name, UISingletoneBase.eMenuType eType = UISingletoneBase.eMenuType.Page) where T : UISingletoneBase
    {
        T kPage = Child<T>(parent, name);
        typeof(UISingletoneBase).GetField("groupType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(kPage, eType);
        kPage.gameObject.SetActive(false);
        return kPage;
    }

    static T Popup<T>(Component parent, string name) where T : UISingletoneBase
    {
        return Page<T>(parent, name, UISingletoneBase.eMenuType.Popup);
    }

    // The story map: MapTable's areas 1 (stages 100..104 from Config.OpenMap) and 2 (200..205), each stage a button
    // that selects it; the difficulty list (normal, hard, hell) and the stage box colour of each.
    static void AreaSelect(PageAreaSelect kPage)
    {
        kPage.Stage_BoxColor = new[] { Color.white, Color.yellow, Color.red };
        UIPopupList kMode = Child<UIPopupList>(kPage, "poplistGameMode");
        kMode.items.AddRange(new[] { "Normal", "Hard", "Hell" });
        Set(kPage, "poplistGameMode", kMode);
        int[] arStages = { 5, 6 };
        for (int a = 0; a < arStages.Length; ++a)
        {
            MapAreaUi kArea = Child<MapAreaUi>(kPage, "Area" + (a + 1));
            kPage.listArea.Add(kArea);
            for (int i = 0; i < arStages[a]; ++i)
            {
                MapStageUi kPoint = Child<MapStageUi>(kArea, "Stage" + (i + 1));
                Set(kPoint, "btnSelect", Button(kPoint, "btnSelect", kPoint, "OnClickSelect"));
                Fill(kPoint, "spriteClearModeOn", 2);
                Fill(kPoint, "listlevel", 3);
                kArea.listPoint.Add(kPoint);
            }
        }
    }

    // The lobby's prefabs.
    public static void LobbyPrefabs()
    {
        // A tutorial's dialog holds its text and its next button: a tutorial that hides its dialog hides its button too.
        EngineHost.RegisterPrefab("SystemPrefab/Prefab_Tutorial", () =>
        {
            TutorialText kTutorial = Root<TutorialText>("Prefab_Tutorial");
            kTutorial.m_kObjDialog = Child<Transform>(kTutorial, "m_kObjDialog").gameObject;
            kTutorial.m_kLabelText = Child<UILabel>(kTutorial.m_kObjDialog.transform, "m_kLabelText");
            kTutorial.m_kBtnNextStep = Child<UIButton>(kTutorial.m_kObjDialog.transform, "m_kBtnNextStep");
            return kTutorial.gameObject;
        });
        // A ranking row (PageRanking, PageInfiniteMode, PopupHellLiftRanking make 100 each), dragged in its list.
        EngineHost.RegisterPrefab("Ui/Item/Item_Ranking", () =>
        {
            RankingSlotUi kSlot = Root<RankingSlotUi>("Item_Ranking");
            kSlot.gameObject.AddComponent<UIDragScrollView>();
            return kSlot.gameObject;
        });
        // The notice of a mode opened by an area's last stage (LobbyMain.CheckOpenMode).
        foreach (string st in new[] { "Modeeffect_Hard", "Modeeffect_Hell" })
        {
            string stName = st;
            EngineHost.RegisterPrefab("SystemPrefab/" + stName, () =>
            {
                GameObject go = new GameObject(stName);
                Child<UILabel>(go.transform, "Label");
                Child<UIButton>(go.transform, "BtnOk");
                return go;
            });
        }
    }

    // A label that UiLabelLanguageOption relabels from the StringTable's key (its texts per language not yet loaded).
    static UILabel Label(Component parent, string name, string key)
    {
        UILabel kLabel = Child<UILabel>(parent, name);
        UiLabelLanguageOption kOption = kLabel.gameObject.AddComponent<UiLabelLanguageOption>();
        kOption.key = key;
        foreach (UiLabelLanguageOption.LanguageOption option in kOption.listOption) option.text = "";
        return kLabel;
    }

    // A serialized array or list of widgets that the scene fills: count children named after the field.
    static void Fill(Component target, string field, int count)
    {
        Fill(target, target, field, count);
    }

    static void Fill(Component parent, Component target, string field, int count)
    {
        System.Reflection.FieldInfo f = target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        System.Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
        System.Collections.IList list = f.FieldType.IsArray ? (System.Collections.IList)System.Array.CreateInstance(t, count) : (System.Collections.IList)System.Activator.CreateInstance(f.FieldType);
        for (int i = 0; i < count; ++i)
        {
            GameObject go = new GameObject(field + i);
            go.transform.parent = parent.transform;
            Component c = t == typeof(GameObject) ? null : go.AddComponent(t);
            if (f.FieldType.IsArray) list[i] = (object)c ?? go; else list.Add((object)c ?? go);
        }
        f.SetValue(target, list);
    }

    // A serialized reference the scene sets, where the engine's loading cannot pick the one object of its class.
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}

// The lobby's gun, skill, shop, mission and star pages: the lists and items that their scripts fill.
public static partial class Scenes
{
    static void LobbyPages(LobbyMain kLobby)
    {
        PageGun kGun = UISingleton<PageGun>(kLobby);
        UIScrollView kView = Child<UIPanel>(kGun, "scrollView").gameObject.AddComponent<UIScrollView>();
        Set(kGun, "scrollView", kView);
        WrapContentMax kWrap = kGun.GetComponentInChildren<WrapContentMax>(true);
        kWrap.transform.parent = kView.transform;
        for (int i = 0; i < 6; ++i)
        {
            GunSlotUi kSlot = Child<GunSlotUi>(kWrap, "Slot" + i);
            EventDelegate.Add(kSlot.gameObject.AddComponent<UIButton>().onClick, new EventDelegate(kSlot, "OnClickSelect"));
            kSlot.gameObject.AddComponent<UIDragScrollView>();
            kGun.listObject.Add(kSlot);
        }
        GunAbilityKind[] arKind = { GunAbilityKind.Damage, GunAbilityKind.Critical, GunAbilityKind.FireRate, GunAbilityKind.Reload };
        for (int i = 0; i < 4; ++i)
        {
            GunAblilitySlotUi kSlot = Child<GunAblilitySlotUi>(kGun, "Ability" + i);
            kSlot.kind = arKind[i];
            kSlot.Name = "UIL_GunAbility_" + arKind[i];
            kGun.listAbility.Add(kSlot);
        }
        Fill(kGun, "listGunParts", 4);
        GameObject goLimit = Child<Transform>(kGun, "ObjNotHaveGunLimit").gameObject;     // a gun's limits show while it is not owned
        Set(kGun, "ObjNotHaveGunLimit", goLimit);
        Fill(goLimit.transform, kGun, "labelLimits", 3);
        Fill(goLimit.transform, kGun, "toggleLimits", 3);
        UIButton kBuygold = Child<UIButton>(kGun, "btnBuygold");     // the price shows with its button
        Set(kGun, "btnBuygold", kBuygold);
        Set(kGun, "labelBuygold", Child<UILabel>(kBuygold, "labelBuygold"));
        GameObject goMax = new GameObject("spriteMax");
        goMax.transform.parent = kGun.transform;
        Child<UISprite>(goMax.transform, "BG");
        Set(kGun, "spriteMax", goMax);
        Set(kGun, "btnUpgrade", Child<UIButton>(kGun, "btnUpgrade"));
        kGun.btnUpgrade.gameObject.AddComponent<UISprite>();
        Fill(UISingleton<GunBuyMenu>(kLobby), "spritePrice", 2);

        PageSkill kSkill = UISingleton<PageSkill>(kLobby);
        for (int i = 0; i < 6; ++i)
        {
            SkillIconBtn kIcon = Child<SkillIconBtn>(kSkill, "Skill" + i);
            EventDelegate.Add(kIcon.gameObject.AddComponent<UIButton>().onClick, new EventDelegate(kIcon, "OnClickSelect"));
            kSkill.listSkills.Add(kIcon);
        }
        EngineHost.RegisterPrefab("Effect/skilllevel", () => new GameObject("skilllevel"));
        Transform kArmor = Child<Transform>(kSkill, "m_objArmor");     // the armor material shop, hidden on the skill tabs
        Set(kSkill, "m_objArmor", kArmor.gameObject);
        foreach (string st in new[] { "btnBuyArmorNormal", "btnBuyArmorSpecial" }) Set(kSkill, st, Child<UIButton>(kArmor, st));
        foreach (string st in new[] { "labelBuyArmorGold", "labelBuyArmorCash", "labelBuyArmorGoldDesc", "labelBuyArmorCashDesc" }) Set(kSkill, st, Child<UILabel>(kArmor, st));

        PageShop kShop = UISingleton<PageShop>(kLobby);
        string[] arGrid = { "m_kGridEnergy", "m_kGridGold", "m_kGridCash", "m_kGridSetItem" };      // a tab's grid holds its items
        string[] arItems = { "m_kItemEnergy", "m_kItemGold", "m_kItemCash", "m_kItemSet" };
        for (int i = 0; i < 4; ++i)
        {
            Transform kGrid = Child<Transform>(kShop, arGrid[i]);
            Set(kShop, arGrid[i], kGrid.gameObject);
            Fill(kGrid, kShop, arItems[i], i == 3 ? 2 : 4);
            foreach (ShopItemUi kItem in (System.Collections.Generic.List<ShopItemUi>)kShop.GetType().GetField(arItems[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(kShop))
                kItem.BtnBuy = Button(kItem, "BtnBuy", kItem, "BuyItem");
        }
        for (int i = 0; i < 2; ++i)     // the sets' guns: ShopTable 40000 names 3, 40001 names 6
        {
            Fill(kShop.m_kItemSet[i], "labelWeapon", 3 * (i + 1));
            Fill(kShop.m_kItemSet[i], "spriteWeapon", 3 * (i + 1));
        }

        PageMission kMission = UISingleton<PageMission>(kLobby);
        WrapContentMax kMissionWrap = kMission.GetComponentInChildren<WrapContentMax>(true);
        for (int i = 0; i < 6; ++i)
        {
            MissionSlotUi kSlot = Child<MissionSlotUi>(kMissionWrap, "Slot" + i);
            Set(kSlot, "btnReward", Button(kSlot, "btnReward", kSlot, "OnReward"));
            kMission.listObject.Add(kSlot);
        }
    }

    static T UISingleton<T>(LobbyMain kLobby) where T : Component
    {
        return kLobby.transform.Find(typeof(T).Name).GetComponent<T>();
    }
}

// The options' sensitivity slider, the launch event's quest texts, and the coin effect whose sound plays at the
// options' volume.
public static partial class Scenes
{
    static void LobbyPopups(LobbyMain kMain)
    {
        GameOption kOption = UISingleton<GameOption>(kMain);
        UISlider kSlider = Child<UISlider>(kOption, "mouseSlider");
        kSlider.foregroundWidget = Child<UISprite>(kSlider, "Foreground");
        EventDelegate.Add(kSlider.onChange, new EventDelegate(kOption, "MouseSensitive"));
        Set(kOption, "mouseSlider", kSlider);
        Fill(UISingleton<EventQuestPopup>(kMain), "m_kQuestDesc", 6);     // the launch event's six quest texts
        EngineHost.RegisterPrefab("Effect/MoneyGetEffect", () =>
        {
            AudioSourceManageVolume kVolume = Root<AudioSourceManageVolume>("MoneyGetEffect");
            kVolume.source = kVolume.gameObject.AddComponent<AudioSource>();
            kVolume.gameObject.AddComponent<AudioSourceEx>().volume = 1f;
            return kVolume.gameObject;
        });
    }
}
