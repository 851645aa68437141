using UnityEngine;
using Xunit;
using static Stage;

// The modes played from the lobby: Hell Lift's floors, the infinite rounds and the launch event's quest on a story
// stage.
public class ModeTests
{
    // The player shoots every monster up (a head shot that kills), each second until the result shows.
    static void Fight(float fSeconds)
    {
        for (float f = 0f; f < fSeconds && !UISingletone<GameResult>.Instance.IsShow; f += 1f)
        {
            EngineHost.Seconds(1f);
            Kill();
        }
    }

    static void Kill()
    {
        ZombieSpawnManager.Instance.GetZombieList().FindAll(z => !z.IsDieState).ForEach(z => z.GetDamage(HitPoint.eHitPoint.Head, new DamageInfo { Damage = 10000, Team = -1 }));
    }

    // A part of the result, by its field.
    static GameObject Find(string field)
    {
        object o = Stage.Field<object>(UISingletone<GameResult>.Instance, field);
        return o as GameObject ?? ((Component)o).gameObject;
    }

    static PlayInformation HellLift()
    {
        PlayInformation kInfo = Lobby();
        for (int i = 100; i <= 104; ++i) kInfo.ClearStage(i);
        LobbyFlowTests.Mode("m_kBtn_HellliftMode");
        Tap("LobbyMain/PageHellLiftMode/m_AreaSlot0/m_kBtn_Start");
        EngineHost.Seconds(1f);
        return kInfo;
    }

    // Each cleared floor loads the next at once, marked on the HUD's floor list; the last one's result saves the
    // area's time, the floors' times summed.
    [Fact]
    public void HellLiftsClearedFloorsLeadToTheNextAndTheLastSavesTheAreasTime()
    {
        PlayInformation kInfo = HellLift();
        int iFloor = 100, iSum = 0, iLast = 0, iFrame = 0;
        while (!UISingletone<GameResult>.Instance.IsShow && Time.time < 200f)
        {
            if (kInfo.currentmap != iFloor)
            {
                Assert.Equal(++iFloor, kInfo.currentmap);
                iSum += iLast;
                EngineHost.Frames(2);
                FpsUiProcess kUi = MonoSingletone<FpsUiProcess>.Instance;
                Assert.True(kUi.m_kSprite_ClearStage[iFloor - 100].gameObject.activeSelf);
                Assert.Equal(Color.gray, kUi.m_kSprite_Stage[iFloor - 101].color);
            }
            iLast = UISingletone<GameTopTime>.Instance.ElapsedTime;
            EngineHost.Seconds(0.1f);     // the floor's time, read each tenth of a second; a shot each second
            if (++iFrame % 10 == 0) Kill();
        }
        Assert.Equal(104, iFloor);
        Assert.True(Find("m_kObjHellLiftResult").activeSelf);
        Assert.True(Find("m_kTexture_Success").activeSelf);
        Assert.InRange(kInfo.GetHellLiftSecond(1), iSum + iLast, iSum + iLast + 5);    // a floor's last second may tick
        NoErrors();

        EngineHost.Seconds(3f);       // OK shows after two seconds
        Tap("PlayMain/GameResult/BtnOk");
        EngineHost.Seconds(2f);
        Assert.Same(PageHellLiftMode.Instance, LobbyMain.Instance.curPage);
        NoErrors();

        Tap("LobbyMain/PageHellLiftMode/m_AreaSlot0/m_kBtn_Rank");     // the server's ranking has the time saved
        LobbyFlowTests.Answers();
        int iSecond = kInfo.GetHellLiftSecond(1);
        RankingSlotUi kMine = System.Array.Find(PopupHellLiftRanking.Instance.m_kGrid_ActiveTrue.GetComponentsInChildren<RankingSlotUi>(), r => r.m_kLblNicName.text == AObsanorPlatform.R().GetNickName());
        Assert.Equal(string.Format("{0:D2} : {1:D2} : {2:D2}", iSecond / 3600, (iSecond / 60) % 60, iSecond % 60), kMine.m_kLblScore.text);
        NoErrors();
    }

    // A floor lost: the failure's result, no floor marked cleared and no area time saved.
    [Fact]
    public void ALostHellLiftFloorShowsTheFailureWithoutSavingTheTime()
    {
        PlayInformation kInfo = HellLift();
        for (int i = 0; i < 90 && !UISingletone<GameResult>.Instance.IsShow; ++i) EngineHost.Seconds(1f);     // the player falls
        Assert.True(Find("m_kTexture_Fail").activeSelf);
        Assert.False(Find("m_kTexture_Success").activeSelf);
        Assert.DoesNotContain(Stage.Field<UISprite[]>(UISingletone<GameResult>.Instance, "m_kSprite_ClearStage"), k => k.gameObject.activeSelf);
        Assert.Equal(0, kInfo.GetHellLiftSecond(1));
        NoErrors();
    }

    // Rounds go on as their monsters die; the player's death shows the round reached, a revive goes on with the run,
    // and quitting pays the run's reward once and draws one of EndlessDungeonReward's rewards, its count grown by the
    // round.
    [Fact]
    public void InfiniteRoundsAdvanceAsMonstersDieAndTheResultPaysARewardForTheRoundReached()
    {
        PlayInformation kInfo = Lobby();
        AJavaPlugin.R().JavaCallBack("push_param|cash|10");     // the revive's price
        AJavaPlugin.R().RewardPushAlarm();
        EngineHost.Seconds(1f);
        int iGold = kInfo.gold;
        LobbyFlowTests.Mode("m_kBtn_InfiniteMode");
        LobbyFlowTests.Answers();
        Tap("LobbyMain/PageInfiniteMode/m_kBtn_Start");
        for (int i = 0; i < 60 && AEndlessDungeon.R().Round == 1; ++i) Fight(1f);
        Assert.Equal(2, AEndlessDungeon.R().Round);
        Assert.False(UISingletone<GameResult>.Instance.IsShow);
        for (int i = 0; i < 120 && !UISingletone<GameResult>.Instance.IsShow; ++i) EngineHost.Seconds(1f);     // the player falls
        Assert.Equal("ROUND 2", Find("m_kLabel_Infi_Round").GetComponent<UILabel>().text);
        Assert.Equal(2, kInfo.InfinityModeRound);
        Tap("PlayMain/GameResult/m_btn_Revive");
        Assert.False(UISingletone<GameResult>.Instance.IsShow);
        for (int i = 0; i < 120 && !UISingletone<GameResult>.Instance.IsShow; ++i) EngineHost.Seconds(1f);     // it falls again

        Tap("PlayMain/GameResult/m_btn_Quit");
        Assert.Equal(iGold + int.Parse(Find("m_kLabel_Infi_RewardGold").GetComponent<UILabel>().text.Replace(",", "")), kInfo.gold);
        EngineHost.Seconds(1.5f);
        GameObject[] arReward = Stage.Field<GameObject[]>(UISingletone<GameResult>.Instance, "m_objReward");
        int iRank = System.Array.FindIndex(arReward, go => go.activeSelf);
        if (iRank == 4) iRank += arReward[4].GetComponent<UISprite>().spriteName[6] - '0';     // "Icon_I" + armor
        EndlessDungeonReward.RoundData kReward = MonoSingletone<TableIndex>.Instance.tableEndlessDungeonReward[iRank];
        Assert.Equal(((int)(kReward.MinCount + kReward.Round)).ToString(), Find("m_labelReward").GetComponent<UILabel>().text);
        Assert.True(UISingletone<GameResult>.Instance.BtnOk.gameObject.activeSelf);
        NoErrors();
    }

    // The launch event's first quest: clearing stage 102 shows it over the result and pays it.
    [Fact]
    public void ClearingTheLaunchEventsStageShowsItsQuestOverTheResult()
    {
        PlayInformation kInfo = Lobby("{\"LastVersion\":\"1\",\"MinVersion\":\"1\",\"UnityAD\":\"1\",\"LunchingEvent\":\"1\"}");
        kInfo.ClearStage(100);
        kInfo.ClearStage(101);
        int iGold = kInfo.gold;
        LobbyFlowTests.Mode("m_kBtn_StoryMode");
        Tap("LobbyMain/PageAreaSelect/Area1/Stage3/btnSelect");
        Tap("LobbyMain/StageStart/btnStart");
        Fight(60f);
        Assert.True(UISingletone<GameResult>.Instance.bisSuccess);
        Assert.True(EventQuestPopup.Instance.IsShow);
        Assert.True(GameObject.Find("PlayMain/EventQuestPopup/m_kQuestDesc0").activeSelf);
        Assert.Equal(1, kInfo.lunchingEvent);
        Assert.Equal(iGold + 10000 + kInfo.StageRecord.gold, kInfo.gold);
        NoErrors();
    }
}
