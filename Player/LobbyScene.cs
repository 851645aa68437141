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
        LobbyMain kLobby = Root<LobbyMain>("LobbyMain");
        Child<UiCharacterObject>(kLobby, "UiCharacterObject");
        Child<Ui3DObject>(kLobby, "Ui3DObject");

        Page<PageMain>(kLobby, "PageMain");
        Page<PageModeSelect>(kLobby, "PageModeSelect");
        Page<PageAreaSelect>(kLobby, "PageAreaSelect");
        PageGun kGun = Page<PageGun>(kLobby, "PageGun");
        Set(kGun, "WrapGrid", Child<WrapContentMax>(kGun, "WrapGrid"));
        Fill(Page<PageSkill>(kLobby, "PageSkill"), "m_kSprite_Check", 3);
        Page<PageShop>(kLobby, "PageShop");
        PageRanking kRanking = Page<PageRanking>(kLobby, "PageRanking");
        kRanking.m_kMyRanking = Child<RankingSlotUi>(kRanking, "m_kMyRanking");
        PageMission kMission = Page<PageMission>(kLobby, "PageMission");
        UIPanel kMissionView = Child<UIPanel>(kMission, "scrollView");
        Set(kMission, "scrollView", kMissionView.gameObject.AddComponent<UIScrollView>());
        Set(kMission, "WrapGrid", Child<WrapContentMax>(kMissionView, "WrapGrid"));
        Page<PageHellLiftMode>(kLobby, "PageHellLiftMode");
        PageInfiniteMode kInfinite = Page<PageInfiniteMode>(kLobby, "PageInfiniteMode");
        kInfinite.m_kMyRanking = Child<RankingSlotUi>(kInfinite, "m_kMyRanking");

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
        Popup<PopupHellLiftRanking>(kLobby, "PopupHellLiftRanking");
        Popup<EventQuestPopup>(kLobby, "EventQuestPopup");
        Popup<CommonPopup>(kLobby, "CommonPopup");
        GunEquipMenu kEquip = Popup<GunEquipMenu>(kLobby, "GunEquipMenu");
        foreach (string st in new[] { "btnSlot", "spriteWeapon", "LabelName", "LabelDamage", "spriteType" }) Fill(kEquip, st, 2);
        Popup<GunPartsPopup>(kLobby, "GunPartsPopup");
        Popup<GunBuyMenu>(kLobby, "GunBuyMenu");
        Popup<GunUpgradeMenu>(kLobby, "GunUpgradeMenu");
        Popup<PopupBuyArmor>(kLobby, "PopupBuyArmor");
        Popup<PopupQuestion>(kLobby, "PopupQuestion");
        Popup<LimitControl>(kLobby, "LimitControl");

        Child<PageEffect>(kLobby, "PageEffect");
        BarTop kTop = Child<BarTop>(kLobby, "BarTop");
        Fill(kTop, "btnPack", 5);
        Fill(kTop, "labelPackTime", 5);
        BarBottom kBottom = Child<BarBottom>(kLobby, "BarBottom");
        kBottom.gameObject.AddComponent<UIPanel>();
        Set(kBottom, "labelMissionCount", Child<UILabel>(Child<UISprite>(kBottom, "MissionMark"), "labelMissionCount"));
        Child<StarRewardUi>(kLobby, "StarRewardUi").gameObject.SetActive(false);
        Child<StageStart>(kLobby, "StageStart").gameObject.SetActive(false);
        Child<ProductCallBack>(kLobby, "ProductCallBack");
        Child<LoadingUi>(kLobby, "LoadingUi").gameObject.SetActive(false);
        MyWeaponInfo kWeapons = Child<MyWeaponInfo>(kLobby, "MyWeaponInfo");
        Set(kWeapons, "MainWeapon", Child<PlayerWeapon>(kWeapons, "MainWeapon"));
        Set(kWeapons, "SubWeapon", Child<PlayerWeapon>(kWeapons, "SubWeapon"));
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

    // The lobby's prefabs.
    public static void LobbyPrefabs()
    {
        EngineHost.RegisterPrefab("SystemPrefab/Prefab_Tutorial", () => Root<TutorialText>("Prefab_Tutorial").gameObject);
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
