using UnityEngine;
using Xunit;
using static Stage;

// The lobby's modes, from the Player's start: story stages, rankings, Hell Lift and the infinite mode.
public class LobbyFlowTests
{
    internal static void Mode(string button)
    {
        Tap("LobbyMain/BarBottom/btnPageAreaSelect");
        Tap("LobbyMain/PageModeSelect/" + button);
    }

    // The ranking server's answers to the page's requests, which the page shows (its reply handlers read the page,
    // so the page must not be left before they come).
    internal static void Answers()
    {
        for (int i = 0; i < 30; ++i)
        {
            System.Threading.Thread.Sleep(10);
            EngineHost.Frames(1);
        }
    }

    [Fact]
    public void AStoryStageStartedFromTheMapSpendsItsEnergyLoadsTheStageAndTheResultLeadsBackToTheMap()
    {
        PlayInformation kInfo = Lobby();
        int iAp = kInfo.ap;
        Mode("m_kBtn_StoryMode");
        NoErrors();
        Assert.Same(PageAreaSelect.Instance, LobbyMain.Instance.curPage);
        Assert.True(GameObject.Find("LobbyMain/PageAreaSelect/Area1/Stage1").GetComponent<MapStageUi>().IsOpend);
        Assert.False(GameObject.Find("LobbyMain/PageAreaSelect/Area1/Stage2").GetComponent<MapStageUi>().IsOpend);

        Tap("LobbyMain/PageAreaSelect/Area1/Stage1/btnSelect");
        Assert.True(StageStart.Instance.IsShow);
        Assert.Equal(StringTable.Instance["MAP_Name_100"], GameObject.Find("LobbyMain/StageStart/labelMapName").GetComponent<UILabel>().text);
        Tap("LobbyMain/StageStart/btnStart");
        EngineHost.Seconds(1f);
        NoErrors();
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(iAp - 1, kInfo.ap);
        Assert.Equal(100, kInfo.currentmap);

        Tap("PlayMain/MapMenu/btnPause");           // the pause's Options opens over the frozen stage; closing it resumes
        Tap("PlayMain/GamePause/btnOption");
        Assert.True(GameOption.Instance.IsShow);
        Assert.True(Time.timeScale < 0.01f);
        Tap("PlayMain/GameOption/btnClose");
        Assert.False(GameOption.Instance.IsShow);
        Assert.Equal(1f, Time.timeScale);

        for (int i = 0; i < 90 && !UISingletone<GameResult>.Instance.IsShow; ++i) EngineHost.Seconds(1f);    // the player falls
        Tap("PlayMain/GameResult/btnPageArea");
        EngineHost.Seconds(1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Same(PageAreaSelect.Instance, LobbyMain.Instance.curPage);
        NoErrors();
    }

    // The map's difficulty list opens on a tap and a tap on an item picks it: Hard is refused until Normal's last stage is cleared.
    [Fact]
    public void HardIsPickedFromTheMapsListOnlyAfterNormalIsCleared()
    {
        PlayInformation kInfo = Lobby();
        Mode("m_kBtn_StoryMode");
        Tap("LobbyMain/PageAreaSelect/poplistGameMode");
        Tap("LobbyMain/PageAreaSelect/poplistGameMode/Drop-down List/Hard");
        Assert.Equal(StringTable.Instance["UIL_ModeMoveFail_NormalClear"], Text("LobbyMain/PageNotice/labelDesc"));
        Assert.Equal(0, kInfo.Diffculty);
        Tap("LobbyMain/PageNotice/btnOK");

        kInfo.ClearStage(104);
        Tap("LobbyMain/PageAreaSelect/poplistGameMode");
        Tap("LobbyMain/PageAreaSelect/poplistGameMode/Drop-down List/Hard");
        Assert.Equal(1, kInfo.Diffculty);
        Assert.Equal("Hard", Text("LobbyMain/PageAreaSelect/labelGameMode"));
        NoErrors();
    }

    // The first area cleared, the map shows the second (MapTable 200..205), whose stage loads its scene (3) with its
    // gunners; a stage of it lost, the return to the lobby offers the first sale pack.
    [Fact]
    public void TheFirstAreaClearedTheMapOpensTheSecondWhoseStagePlaysInItsScene()
    {
        PlayInformation kInfo = Lobby();
        for (int i = 100; i <= 104; ++i) kInfo.ClearStage(i);
        Mode("m_kBtn_StoryMode");
        Assert.Equal(1, PageAreaSelect.Instance.currentArea);
        Assert.True(GameObject.Find("LobbyMain/PageAreaSelect/Area2/Stage1").GetComponent<MapStageUi>().IsOpend);
        Assert.False(GameObject.Find("LobbyMain/PageAreaSelect/Area2/Stage2").GetComponent<MapStageUi>().IsOpend);
        Tap("LobbyMain/PageAreaSelect/Area2/Stage1/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        EngineHost.Seconds(5f);
        Assert.Equal(3, Application.loadedLevel);
        Assert.Equal(200, kInfo.currentmap);
        Assert.Equal(2, System.Linq.Enumerable.Count(ZombieSpawnManager.Instance.GetZombieList(), z => z is ZombieGunAttacker));

        for (int i = 0; i < 90 && !UISingletone<GameResult>.Instance.IsShow; ++i) EngineHost.Seconds(1f);    // the player falls
        Tap("PlayMain/GameResult/btnPageArea");
        EngineHost.Seconds(1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(SaleEventPopup.Instance.IsShow);
        NoErrors();
    }

    [Fact]
    public void AStageTheMapHasNotOpenedOrWhoseStarsAreShortIsNotStarted()
    {
        PlayInformation kInfo = Lobby();
        int iAp = kInfo.ap;
        Mode("m_kBtn_StoryMode");
        Tap("LobbyMain/PageAreaSelect/Area1/Stage2/btnSelect");
        Assert.False(StageStart.Instance.IsShow);

        for (int i = 100; i < 104; ++i) kInfo.ClearStage(i);   // 104 opens, but asks for one stage star
        Back();
        Tap("LobbyMain/PageModeSelect/m_kBtn_StoryMode");
        Tap("LobbyMain/PageAreaSelect/Area1/Stage5/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        Assert.Same(LimitControl.Instance, LobbyMain.Instance.curPopup);
        Assert.Equal(string.Format(StringTable.Instance["UIL_LimitPopup_OpenRate"], 1), GameObject.Find("LobbyMain/LimitControl/labelLimits0").GetComponent<UILabel>().text);
        EngineHost.Seconds(1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(iAp, kInfo.ap);
        NoErrors();
    }

    [Fact]
    public void WithoutEnoughEnergyTheInfiniteAndTheStoryStartsOfferTheEnergyShop()
    {
        PlayInformation kInfo = Lobby();
        kInfo.MinusAp(kInfo.ap);
        Mode("m_kBtn_InfiniteMode");
        Tap("LobbyMain/PageInfiniteMode/m_kBtn_Start");
        Assert.Same(EnergyChargePopup.Instance, LobbyMain.Instance.curPopup);
        Tap("LobbyMain/EnergyChargePopup/m_kBtnCancle");

        Back();
        Tap("LobbyMain/PageModeSelect/m_kBtn_StoryMode");
        Tap("LobbyMain/PageAreaSelect/Area1/Stage1/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        Assert.Same(EnergyChargePopup.Instance, LobbyMain.Instance.curPopup);
        EngineHost.Seconds(1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(0, kInfo.ap);
        NoErrors();
    }

    // The server keeps every player of the test run: the player's own row says where it stands in the list.
    [Fact]
    public void TheRankingPageListsTheServersWorldRankingAndTheNextStartShowsTheRank()
    {
        Lobby();
        Tap("LobbyMain/BarBottom/btnPageRanking");
        EngineHost.Seconds(1f);
        Assert.Same(PageRanking.Instance, LobbyMain.Instance.curPage);
        RankingSlotUi[] arRow = PageRanking.Instance.m_kGrid.GetComponentsInChildren<RankingSlotUi>();
        Assert.NotEmpty(arRow);
        Assert.Equal("icon_rank0", arRow[0].m_kSptRank.spriteName);
        RankingSlotUi kMine = PageRanking.Instance.m_kMyRanking;      // ranks 1..3 show a medal sprite
        int iRank = kMine.m_kLblRank.gameObject.activeSelf ? int.Parse(kMine.m_kLblRank.text) : kMine.m_kSptRank.spriteName[9] - '0' + 1;
        Assert.InRange(iRank, 1, arRow.Length);
        Assert.Equal(PlayInformation.Instance.xp.ToString(), arRow[iRank - 1].m_kLblScore.text);
        NoErrors();

        Stage.Game(0, true);
        EngineHost.Seconds(4f);
        Assert.True(StartRankingPopup.Instance.IsShow);
        Assert.Matches("^[0-9]+" + StringTable.Instance["UIL_Ranking_cha"], GameObject.Find("LobbyMain/StartRankingPopup/m_kLabelWorldRanking").GetComponent<UILabel>().text);
        NoErrors();
    }

    // Two medal requests of different kinds at once (the lobby's check and a reward): each is sent until its own
    // answer comes, so the reward is paid once.
    [Fact]
    public void TwoMedalRequestsAtOnceAreEachSentUntilTheirOwnAnswerAndPaidOnce()
    {
        PlayInformation kInfo = Lobby();
        EngineHost.Seconds(6f);
        Answers();
        int iMedals = kInfo.GoldMedal;
        ANetwork.R().MedalRequest(0, 0);
        ANetwork.R().MedalRequest(1, 5);
        for (int i = 0; i < 3; ++i)
        {
            Answers();
            EngineHost.Seconds(5f);
        }
        Answers();
        Assert.Equal(iMedals + 5, kInfo.GoldMedal);
        NoErrors();
    }

    // Offline, the ranking server's name does not resolve: the lobby still opens, and the ranking page, empty.
    [Fact]
    public void TheLobbyAndItsRankingPageOpenWhenTheRankingServersNameDoesNotResolve()
    {
        string stHost = System.Environment.GetEnvironmentVariable("RANKING_SERVER_HOST");
        System.Environment.SetEnvironmentVariable("RANKING_SERVER_HOST", "ranking-server.invalid");
        try
        {
            Lobby();
            Tap("LobbyMain/BarBottom/btnPageRanking");
            EngineHost.Seconds(1f);
            Assert.Same(PageRanking.Instance, LobbyMain.Instance.curPage);
            Assert.Empty(PageRanking.Instance.m_kGrid.GetComponentsInChildren<RankingSlotUi>());
            NoErrors();
        }
        finally { System.Environment.SetEnvironmentVariable("RANKING_SERVER_HOST", stHost); }
    }

    [Fact]
    public void HellLiftOpensWithTheAreaClearedAndStartsItsFirstStageForThreeEnergy()
    {
        PlayInformation kInfo = Lobby();
        Mode("m_kBtn_HellliftMode");
        Tap("LobbyMain/PageHellLiftMode/m_kBtn_Question");
        Assert.Equal("< " + StringTable.Instance["UIL_Mod_Helllift"] + " >", GameObject.Find("LobbyMain/PopupQuestion/labelTitle").GetComponent<UILabel>().text);
        Tap("LobbyMain/PopupQuestion/btnOK");
        Tap("LobbyMain/PageHellLiftMode/m_AreaSlot0/m_kBtn_Start");
        Assert.Equal(StringTable.Instance["UIL_ModeMoveFail_NormalClear"], GameObject.Find("LobbyMain/PageNotice/labelDesc").GetComponent<UILabel>().text);
        Assert.Equal(1, Application.loadedLevel);

        for (int i = 100; i <= 104; ++i) kInfo.ClearStage(i);
        int iAp = kInfo.ap;
        Tap("LobbyMain/PageNotice/btnOK");
        Back();
        Tap("LobbyMain/PageModeSelect/m_kBtn_HellliftMode");
        NoErrors();
        Tap("LobbyMain/PageHellLiftMode/m_AreaSlot0/m_kBtn_Start");
        EngineHost.Seconds(1f);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(iAp - 3, kInfo.ap);
        Assert.Equal(PlayInformation.eGamePlayMode.eHELL_LIFT, kInfo.GetPlayMode());
        Assert.Equal(100, kInfo.currentmap);
        NoErrors();
    }

    [Fact]
    public void TheInfiniteModeStartsTheEndlessSceneForThreeEnergy()
    {
        PlayInformation kInfo = Lobby();
        int iAp = kInfo.ap;
        Mode("m_kBtn_InfiniteMode");
        Answers();
        Tap("LobbyMain/PageInfiniteMode/m_kBtn_Start");
        EngineHost.Seconds(1f);
        NoErrors();
        Assert.Equal(9, Application.loadedLevel);
        Assert.Equal(iAp - 3, kInfo.ap);
        Assert.Equal(PlayInformation.eGamePlayMode.eINFINITE_RUSH, kInfo.GetPlayMode());
        Assert.Equal(1, AEndlessDungeon.R().Round);
    }
}
