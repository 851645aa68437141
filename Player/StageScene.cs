// Scenes 2, 3 and 9, a stage: PlayMain with the HUD and popups under it (it wakes every UISingletone below it), the
// player (FPScontroller, PlayerDamageSingle, the main camera, WeaponManager), the spawners of the first area's stages
// (ZombieSpawnManager's gen data, by MapTable's StageIndex), in scene 3 also the second area's, and, in scene 9,
// AEndlessDungeon with the endless rounds' spawns instead; and the prefabs the stage loads: monsters of MonsterTable,
// drop items, skill effects.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void Stage()
    {
        bool bInfinite = Application.loadedLevel == 9;
        EngineHost.SetNavMesh(new Rect(-15f, -5f, 30f, 30f));     // the baked NavMesh: the stage's ground, within a gunner's range (30) of the player
        Root<TableIndex>("TableIndex");
        if (AJavaPlugin.R() == null) Root<AJavaPlugin>("AJavaPlugin");
        if (PlayInformation.Instance == null) Root<PlayInformation>("PlayInformation");
        if (AMoviePlayer.R() == null) Root<AMoviePlayer>("AMoviePlayer");
        Root<AudioPlayer>("AudioPlayer");
        Root<GamePlay>("GamePlay");
        Root<ZombieSpawnChapter>("ZombieSpawnChapter");
        Root<FPSMouseInputValue>("FPSMouseInputValue");
        if (bInfinite) Root<AEndlessDungeon>("AEndlessDungeon");
        // The ranking client lives from the lobby on (DontDestroyOnLoad); GameResult sends to it unchecked.
        if (ANetwork.R() == null) Root<ANetwork>("ANetwork");

        // The player: zombies aim at it and send it ApplyDamage; the camera is where the guns aim from.
        FPScontroller kPlayer = Root<FPScontroller>("Player");
        kPlayer.gameObject.AddComponent<PlayerDamageSingle>();
        Camera kCamera = Child<Camera>(kPlayer, "Main Camera");
        kCamera.tag = "MainCamera";
        kCamera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        Child<WeaponManager>(kCamera, "WeaponManager");

        ZombieSpawnManager kSpawn = Root<ZombieSpawnManager>("ZombieSpawnManager");
        List<Transform> listPoint = new List<Transform>();
        for (int i = 0; i < 3; ++i)
        {
            Transform kPoint = Child<Transform>(kSpawn, "SpawnPoint" + i);
            kPoint.position = new Vector3(-4f + 4f * i, 0f, 15f);
            listPoint.Add(kPoint);
        }
        // The boss markers (the bosses' Positions: [0] where a boss starts) and the boss stage's projectile spawners.
        List<Transform> listBoss = new List<Transform>();
        listBoss.Add(Marker(kSpawn, "BossStart", DummyPosition.DmyTag.BossStart, new Vector3(0f, 0f, 20f)));
        listBoss.Add(Marker(kSpawn, "BossSet", DummyPosition.DmyTag.BossSet, new Vector3(0f, 0f, 19.5f)));
        for (int i = 0; i < 2; ++i)
        {
            listBoss.Add(Marker(kSpawn, "BossRange" + i, DummyPosition.DmyTag.BossRange, new Vector3(-6f + 12f * i, 0f, 18f)));
            listBoss.Add(Marker(kSpawn, "BossMelee" + i, DummyPosition.DmyTag.BossMelee, new Vector3(-1f + 2f * i, 0f, 4f)));
            listBoss.Add(Marker(kSpawn, "BabySpawn" + i, DummyPosition.DmyTag.BabySpawn, new Vector3(-4f + 8f * i, 0f, 14f)));
        }
        Transform kBarrel = Marker(kSpawn, "SpawnBarrel", DummyPosition.DmyTag.SpawnObject, new Vector3(0f, 4f, 20f));
        Transform kMissile = Marker(kSpawn, "SpawnMissile", DummyPosition.DmyTag.SpawnObjectB, new Vector3(0f, 6f, 20f));
        Transform kCenter = Child<Transform>(kSpawn, "BarrelCenter").gameObject.transform;     // the barrels land where the boss charges
        kCenter.position = new Vector3(0f, 0f, 6f);
        Spawner(kBarrel, SpawnTargetProjectile.TargetType.Object, "Barrel", 6f).center = kCenter;
        Spawner(kMissile, SpawnTargetProjectile.TargetType.PlayerObject, "Missile", 1f);
        listBoss.Add(kBarrel);
        listBoss.Add(kMissile);
        kSpawn.BossPositionList.AddRange(listBoss);

        if (bInfinite)
        {
            // The endless rounds: ZombieSpawnManager takes a normal round's data by the round from all but the last
            // entry (keyed from MapTable 10000 on), a boss round's from the last; each spawns RoundData.MonsterCount.
            kSpawn.listGenDatas.Add(Rounds(10000, new[] { 1, 2, 3, 4 }, listPoint, null));
            kSpawn.listGenDatas.Add(Rounds(10001, new[] { 10 }, listPoint, listBoss));
        }
        // Stages 100..104 (MapTable StageIndex): the table's monsters, then the result when they are all dead.
        int[][] arMonsters = { new[] { 1, 1, 1 }, new[] { 1, 2, 1, 2 }, new[] { 2, 3, 1, 4 }, new[] { 3, 4, 5, 2 }, new[] { 1, 2, 10 } };
        // The stages of a new player's tutorial (a line's OK goes on with it, Dialog.OkMethod: steps 106, 318, 417) and
        // the boss stage open with a line of the story.
        string[] arLines = { "The outskirts are overrun. Hold your ground, soldier.", "They are coming in numbers. Your skill will help.",
            "More of them at the highway. Keep your guns ready.", null, "You will not leave this place alive." };
        for (int i = 0; i < (bInfinite ? 0 : arMonsters.Length); ++i)
        {
            TimeZombieGenerate kTime = new TimeZombieGenerate();
            for (int j = 0; j < arMonsters[i].Length; ++j)
            {
                bool bBoss = arMonsters[i][j] >= 10;     // MonsterTable 10..13: the bosses
                kTime.spawnList.Add(new TimeZombieGenerate.SpawnData { zombieIndex = arMonsters[i][j], tiemDelay = j == 0 ? 0f : 1f, zombePosition = bBoss ? listBoss[0] : listPoint[j % 3], isBoss = bBoss, bossPositions = bBoss ? listBoss : null });
            }
            EventZombieGenerate kResult = new EventZombieGenerate();
            kResult.eventList.Add(new EventZombieGenerate.EventData { eventKind = EventZombieGenerate.Event.ResultShow, isSuccess = true, delayStart = 1f });
            kSpawn.listGenDatas.Add(new ZombieSpawnManager.ZombieGenData { index = 100 + i, listZombieGen = new List<BaseZombieGenerate> { kTime, kResult } });
            if (arLines[i] != null)
            {
                EventZombieGenerate kDialog = new EventZombieGenerate();
                kDialog.eventList.Add(i < arMonsters.Length - 1
                    ? new EventZombieGenerate.EventData { eventKind = EventZombieGenerate.Event.Dialog, imgPortrait = Dialog.ePortraitKind.Commander_Murphy, textName = "Murphy", textDialog = arLines[i], duration = 4f }
                    : new EventZombieGenerate.EventData { eventKind = EventZombieGenerate.Event.Dialog, textName = "Eaat", textDialog = arLines[i], duration = 4f });
                kSpawn.listGenDatas[kSpawn.listGenDatas.Count - 1].listZombieGen.Insert(0, kDialog);
            }
        }

        if (Application.loadedLevel == 3) Area2(kSpawn, listPoint, listBoss);

        PlayMain kMain = Root<PlayMain>("PlayMain");
        Child<Camera>(kMain, "UiCamera").gameObject.AddComponent<UICamera>();
        InGameTouch kTouch = Child<InGameTouch>(kMain, "InGameTouch");     // the touch area: a press starts the view's turn
        EventDelegate.Add(kTouch.gameObject.AddComponent<UIEventTrigger>().onPress, kTouch.TouchStart);

        FpsUiProcess kUi = Child<FpsUiProcess>(kMain, "FpsUiProcess");
        kUi.ZombieGenIndex = Application.loadedLevel == 3 ? 200 : 100;     // the scene's first stage, for its direct start
        Child<UiCommission>(kUi, "LabelBulletCount").gameObject.AddComponent<UILabel>();
        Child<UiCommission>(kUi, "LabelRemainCount").gameObject.AddComponent<UILabel>();
        for (int i = 0; i < 6; ++i)
        {
            BtnSkill kSkill = Child<BtnSkill>(kUi, "BtnSkill" + (i + 1));
            kSkill.gameObject.AddComponent<UIButton>();
            kSkill.gameObject.AddComponent<BoxCollider>();
            kUi.btnSkills.Add(kSkill);
        }
        Fill(kUi, "rewardList", 3);
        kUi.m_objGunList = Child<Transform>(kUi, "GunList").gameObject;
        kUi.m_objGunList.SetActive(false);
        // Hell Lift's floors (RefreshMode): six floor sprites with their labels, and a clear mark on each.
        kUi.StageList = Child<Transform>(kUi, "StageList").gameObject;
        kUi.m_kObj_Stage = Child<Transform>(kUi.StageList.transform, "Stage").gameObject;
        Fill(kUi.m_kObj_Stage.transform, kUi, "m_kSprite_Stage", 6);
        foreach (UISprite kFloor in kUi.m_kSprite_Stage) Child<UILabel>(kFloor, "Label");
        Fill(kUi.m_kObj_Stage.transform, kUi, "m_kSprite_ClearStage", 6);

        MapMenu kMenu = Child<MapMenu>(kMain, "MapMenu");
        Fill(kMenu, "listSpriteHeadShot", 3);
        List<UISprite> listBuff = new List<UISprite>();
        for (int i = 0; i < 2; ++i) listBuff.Add(Child<UISprite>(Child<Transform>(kMenu, "Buff" + i), "Icon"));
        Set(kMenu, "listSpriteBuffs", listBuff);

        Child<GameTopTime>(kMain, "GameTopTime");
        Child<GameHealth>(kMain, "GameHealth");
        Child<GameMessage>(kMain, "GameMessage");
        Child<FadeUi>(kMain, "FadeUi");
        SniperAimUi kAim = Child<SniperAimUi>(kMain, "SniperAimUi");
        kAim.AimSprites.Add(new SniperAimUi.AimSpritePair { name = "Sniper", sprite = Child<UITexture>(kAim, "Sniper") });
        UiCrosshair kCross = Child<UiCrosshair>(kMain, "UiCrosshair");
        kCross.m_kCrosshairAuto = Child<AUICrossHairAuto>(kCross, "CrosshairAuto");

        // The damage number and the zombie's HP bar fade by their tweens (a head shot's number by group 1); each hides a
        // second after it plays.
        DamageShow kShow = Child<DamageShow>(kMain, "DamageShow");
        kShow.DamageObject = Child<DamageUi>(kMain, "DamageUi");
        Transform kNumbers = Child<Transform>(kShow.DamageObject, "rootNumbers");
        Set(kShow.DamageObject, "rootNumbers", kNumbers.gameObject);
        Fill(kNumbers, kShow.DamageObject, "spriteDamage", 4);
        kNumbers.gameObject.AddComponent<TweenAlpha>();
        kNumbers.gameObject.AddComponent<TweenScale>().tweenGroup = 1;
        kShow.HpObject = Child<HpProcess>(kMain, "HpProcess");
        UISprite kBar = Child<UISprite>(kShow.HpObject, "spriteForward");
        kBar.gameObject.AddComponent<TweenAlpha>();
        Set(kShow.HpObject, "spriteForward", kBar);

        Dialog kDialogUi = Child<Dialog>(kMain, "Dialog");
        kDialogUi.gameObject.AddComponent<UIPanel>();
        kDialogUi.gameObject.SetActive(false);
        Popup<GameOption>(kMain, "GameOption");     // GamePause's Options shows it as LobbyMain's popup
        EventQuestPopup kQuest = Child<EventQuestPopup>(kMain, "EventQuestPopup");
        Fill(kQuest, "m_kQuestDesc", 6);     // the launch event's six quest texts
        kQuest.gameObject.SetActive(false);

        GamePause kPause = Child<GamePause>(kMain, "GamePause");
        Fill(kPause, "rewardList", 3);
        Fill(kPause, "m_kLabel_Info", 2);
        Fill(kPause, "m_kLabel_InfiniteInfo", 2);
        kPause.gameObject.SetActive(false);

        GameResult kResultUi = Child<GameResult>(kMain, "GameResult");
        kResultUi.gameObject.AddComponent<UIPanel>();
        Set(kResultUi, "btnOk", Child<UIButton>(kResultUi, "BtnOk"));
        kResultUi.BtnOk.gameObject.SetActive(false);
        Fill(kResultUi, "listRewards", 3);
        Fill(kResultUi, "listItems", 3);
        Fill(kResultUi, "listStars", 3);
        Fill(kResultUi, "labelMissionReward", 2);
        Fill(kResultUi, "objList", 4);
        Fill(kResultUi, "m_kLabel_Infi_Info", 2);
        Fill(kResultUi, "m_objReward", 5);      // the endless reward drawn: cash, gold, energy, medal, an armor box
        for (int i = 0; i < 5; ++i) kResultUi.transform.Find("m_objReward" + i).gameObject.SetActive(false);
        kResultUi.transform.Find("m_objReward4").gameObject.AddComponent<UISprite>();
        // Hell Lift's result: the floors cleared, kills and head shots, and the six armor boxes it pays.
        Transform kHell = Child<Transform>(kResultUi, "HellLiftResult");
        Set(kResultUi, "m_kObjHellLiftResult", kHell.gameObject);
        Fill(kHell, kResultUi, "m_kSprite_Stage", 6);
        Fill(kHell, kResultUi, "m_kSprite_ClearStage", 6);
        Fill(kHell, kResultUi, "m_kLabel_Info", 2);
        Fill(kHell, kResultUi, "m_kList_ArmorItems", 6);
        foreach (ResultItem kBox in kHell.GetComponentsInChildren<ResultItem>(true)) { Child<UISprite>(kBox, "IconItem"); Child<UILabel>(kBox, "Label"); }
        kResultUi.gameObject.SetActive(false);
    }

    // Scene 3, stages 200..205 (MapTable's area 2): the gunners, the sentry, Belzebub's caster, Belzebub, Aracrotos with a
    // tanker of the player's side (a set spawn, after a pause) and Sydonai, the sentry, the caster and the bosses at the
    // boss markers; then the result. A bar over the spawn faces the player.
    static void Area2(ZombieSpawnManager kSpawn, List<Transform> listPoint, List<Transform> listBoss)
    {
        int[][] arMonsters = { new[] { 5, 1, 5, 2 }, new[] { 6 }, new[] { 9 }, new[] { 11 }, new[] { 7, 12 }, new[] { 13 } };
        for (int i = 0; i < arMonsters.Length; ++i)
        {
            TimeZombieGenerate kTime = new TimeZombieGenerate();
            SetZombieGenerate kSet = new SetZombieGenerate();
            for (int j = 0; j < arMonsters[i].Length; ++j)
            {
                int iMonster = arMonsters[i][j];
                bool bBoss = iMonster == 6 || iMonster >= 9;
                Transform kAt = bBoss ? listBoss[0] : listPoint[j % 3];
                if (i == 4) kSet.stageList.Add(new SetZombieGenerate.SpawnStageData { zombieIndex = iMonster, zombePosition = kAt, isBoss = bBoss, isOurTeam = iMonster == 7, bossPositions = bBoss ? listBoss : null });
                else kTime.spawnList.Add(new TimeZombieGenerate.SpawnData { zombieIndex = iMonster, tiemDelay = j == 0 ? 0f : 1f, zombePosition = kAt, isBoss = bBoss, bossPositions = bBoss ? listBoss : null });
            }
            // (the time spawner starts the clock and waits for the monsters' deaths)
            List<BaseZombieGenerate> listGen = i == 4 ? new List<BaseZombieGenerate> { new UnitZombieGenerate(), kSet, kTime } : new List<BaseZombieGenerate> { kTime };
            EventZombieGenerate kResult = new EventZombieGenerate();
            kResult.eventList.Add(new EventZombieGenerate.EventData { eventKind = EventZombieGenerate.Event.ResultShow, isSuccess = true, delayStart = 1f });
            listGen.Add(kResult);
            kSpawn.listGenDatas.Add(new ZombieSpawnManager.ZombieGenData { index = 200 + i, listZombieGen = listGen });
        }
        ProgressBarObject kBar = Root<ProgressBarObject>("ProgressBarObject");
        kBar.transform.position = new Vector3(0f, 3f, 15f);
        kBar.spriteBk = Child<UISprite>(kBar, "spriteBk");
        kBar.spriteBar = Child<UISprite>(kBar, "spriteBar");
    }

    // An endless round's spawns: the monsters in turn at the spawn points (a boss at its start marker), each after
    // the round's delay.
    static ZombieSpawnManager.ZombieGenData Rounds(int index, int[] arMonsters, List<Transform> listPoint, List<Transform> listBoss)
    {
        TimeZombieGenerate kTime = new TimeZombieGenerate();
        for (int j = 0; j < arMonsters.Length; ++j)
            kTime.spawnList.Add(new TimeZombieGenerate.SpawnData { zombieIndex = arMonsters[j], zombePosition = listBoss != null ? listBoss[0] : listPoint[j % 3], isBoss = listBoss != null, bossPositions = listBoss });
        return new ZombieSpawnManager.ZombieGenData { index = index, listZombieGen = new List<BaseZombieGenerate> { kTime } };
    }

    static void Prefabs()
    {
        // PlayerAbility's prefab holds one Ability of each kind (base 0), which its indexer and the damage rules read.
        EngineHost.RegisterPrefab("SystemPrefab/PlayerAbility", () =>
        {
            PlayerAbility kAbility = Root<PlayerAbility>("PlayerAbility");
            for (Ability.Kind e = Ability.Kind.HealthPoint; e < Ability.Kind.Max; ++e) kAbility.listAbility.Add(new Ability { kind = e });
            return kAbility.gameObject;
        });
        // The sniper looks through its scope when it aims.
        EngineHost.RegisterPrefab("Guns/Sniper_M82", () =>
        {
            WeaponScript kGun = Root<WeaponScript>("Sniper_M82");
            kGun.WeaponKind = WeaponScript.WeaponType.Sniper;
            kGun.useAim = true;
            kGun.gameObject.AddComponent<SniperScope>();
            return kGun.gameObject;
        });
        // The monsters' projectiles: a shot that flies to its target and hurts it there, a missile that does the same
        // on a curve, and a barrel that lands by the player and bursts when shot, hurting the monsters around it.
        EngineHost.RegisterPrefab("Effect/Projectile", () =>
        {
            TargetProjectile kShot = Root<TargetProjectile>("Projectile");
            kShot.gameObject.AddComponent<ASelfDestroyer>();
            return kShot.gameObject;
        });
        EngineHost.RegisterPrefab("Effect/Missile", () => Curve("Missile", TargetProjectileCurve.TargetReachKind.ReachDamage).gameObject);
        EngineHost.RegisterPrefab("Effect/Barrel", () =>
        {
            TargetProjectileCurve kBarrel = Curve("Barrel", TargetProjectileCurve.TargetReachKind.ReachHit);
            CollProjectile kColl = Child<CollProjectile>(kBarrel, "Coll");
            kColl.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
            kColl.health = 10;
            kColl.radius = 5f;
            kColl.damage = 200;
            kColl.effectExplosion = (GameObject)Resources.Load("Effect/explosion");
            return kBarrel.gameObject;
        });
        // The burst of a barrel or a bomb toad: who loads it sets its damage (the barrel hurts by itself).
        EngineHost.RegisterPrefab("Effect/explosion", () => Root<ExplosionAround>("explosion").gameObject);
        // MonsterTable's prefabs, and the allies of the active skills A0 and A1.
        // Each sets its ZombieKind, which the stage record counts its kills by (none for the gunners and the caster).
        Monster<ZombieScript>("Zombie", ZombieBase.ZombieType.Zombie);
        Monster<ZombieScript>("Imp", ZombieBase.ZombieType.Imp);
        Monster<ZombieScript>("Savage", ZombieBase.ZombieType.Savage);
        Monster<ZombieScript>("Toad_bomb", ZombieBase.ZombieType.Toad_bomb);
        Monster<ZombieScript>("Skill_defense");
        Monster<ZombieGunAttacker>("ZombieGunAttacker");
        Monster<ZombieGunAttacker>("Playernpc_gunattck");
        Monster<ZombieGunAttackerSentry>("ZombieGunAttackerSentry");
        Monster<ZombieGunTanker>("ZombieGunTanker");
        Monster<ZombieAracrotosBaby>("ZombieAracrotosBaby", ZombieBase.ZombieType.Aracrotos_baby);
        Monster<ZombieBelzebubCaster>("ZombieBelzebubCaster");
        Monster<ZombieEaat>("ZombieEaat", ZombieBase.ZombieType.Eaat);
        Monster<ZombieBelzebub>("ZombieBelzebub", ZombieBase.ZombieType.Belzebub);
        Monster<ZombieAracrotos>("ZombieAracrotos", ZombieBase.ZombieType.Aracrotos);
        Monster<ZombieSydonai>("ZombieSydonai", ZombieBase.ZombieType.Sydonai);

        // A drop item is shot to be used: the collider is on the child that holds DropItem.
        foreach (MapTable.DropItemType eType in System.Enum.GetValues(typeof(MapTable.DropItemType)))
        {
            MapTable.DropItemType eItem = eType;
            EngineHost.RegisterPrefab("DropItem/" + eItem, () =>
            {
                DropItemBilboard kItem = Root<DropItemBilboard>(eItem.ToString());
                Child<DropItem>(kItem, "Item").type = eItem;
                kItem.GetComponentInChildren<DropItem>().gameObject.AddComponent<SphereCollider>();
                return kItem.gameObject;
            });
        }
        EngineHost.RegisterPrefab("Ui/Item/GunChange", () =>
        {
            UIButton kButton = Root<UIButton>("GunChange");
            Child<UISprite>(kButton, "WeaponIcon");
            Child<UILabel>(kButton, "Label_Name");
            Child<UILabel>(kButton, "Label_Count");
            return kButton.gameObject;
        });
        EngineHost.RegisterPrefab("SkillEffect/Spear", () =>
        {
            Projectile kSpear = Root<Projectile>("Spear");
            kSpear.gameObject.AddComponent<Rigidbody>();
            return kSpear.gameObject;
        });
        EngineHost.RegisterPrefab("SkillEffect/RingLight", () => Root<DamageAround>("RingLight").gameObject);
        EngineHost.RegisterPrefab("SkillEffect/Skill6", () => Root<DamageAround>("Skill6").gameObject);
    }

    // A monster prefab: its class, an Animation holding a clip for each clip field (one second long), a NavMeshAgent,
    // and HitPoint colliders on the head, the upper body and the legs with their damage ratios (set from the table).
    static void Monster<T>(string stPrefab, ZombieBase.ZombieType eKind = ZombieBase.ZombieType.None) where T : ZombieBase
    {
        EngineHost.RegisterPrefab("Monsters/Prefabs/" + stPrefab, () =>
        {
            T kZombie = Root<T>(stPrefab);
            SetIf(kZombie, "ZombieKind", eKind);
            Animation kAnimation = kZombie.gameObject.AddComponent<Animation>();
            kZombie.gameObject.AddComponent<NavMeshAgent>();
            foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
            {
                if (f.FieldType != typeof(AnimationClip)) continue;
                AnimationClip kClip = new AnimationClip { name = f.Name, length = 1f };
                kAnimation.AddClip(kClip, f.Name);
                f.SetValue(kZombie, kClip);
            }
            SetIf(kZombie, "MotionSpeed", 1f);
            SetIf(kZombie, "TurnSpeed", 120f);
            List<ZombieBase.eleHitRatio> listRatio = new List<ZombieBase.eleHitRatio>();
            HitBone(kZombie, "Bip01 Head", HitPoint.eHitPoint.Head, new Vector3(0f, 1.65f, 0f), new Vector3(0.3f, 0.3f, 0.3f), listRatio);
            HitBone(kZombie, "Bip01 Spine1", HitPoint.eHitPoint.UpperBody, new Vector3(0f, 1.2f, 0f), new Vector3(0.6f, 0.6f, 0.4f), listRatio);
            HitBone(kZombie, "Bip01 L Calf", HitPoint.eHitPoint.LowerBody, new Vector3(-0.15f, 0.45f, 0f), new Vector3(0.25f, 0.9f, 0.25f), listRatio);
            HitBone(kZombie, "Bip01 R Calf", HitPoint.eHitPoint.LowerBody, new Vector3(0.15f, 0.45f, 0f), new Vector3(0.25f, 0.9f, 0.25f), null);
            SetIf(kZombie, "damageRatio", listRatio);
            GameObject goShot = (GameObject)Resources.Load("Effect/Projectile");
            SetIf(kZombie, "RangeEffect", goShot);
            SetIf(kZombie, "RangeEffect2", goShot);
            if (kZombie is ZombieAracrotosBaby) kZombie.Health = 60;     // MonsterTable's Aracrotos_baby: CreateBaby applies no row
            if (kZombie is ZombieAracrotos) (kZombie as ZombieAracrotos).babyObject = ((GameObject)Resources.Load("Monsters/Prefabs/ZombieAracrotosBaby")).GetComponent<ZombieAracrotosBaby>();
            // The sentry shoots what comes within its range (a squared length), a few shots at a time; the gunners close to within theirs.
            if (kZombie is ZombieGunAttackerSentry) { (kZombie as ZombieGunAttackerSentry).RangeAttackLength = 900f; (kZombie as ZombieGunAttackerSentry).AttackCount = 3; }
            if (kZombie is ZombieGunAttacker) (kZombie as ZombieGunAttacker).RangeAttackLength = 30f;
            // Sydonai calls zombies and imps below 60 % and below 20 % of its health.
            if (kZombie is ZombieSydonai) (kZombie as ZombieSydonai).spawnList = new List<int> { 1, 2 };
            // Belzebub's caster heals the hurt around it (else it shoots) or calls two zombies.
            if (kZombie is ZombieBelzebubCaster) (kZombie as ZombieBelzebubCaster).Skills = new List<ZombieBelzebubCaster.SkillData> {
                new ZombieBelzebubCaster.SkillData { kind = ZombieBelzebubCaster.CastAttackKind.HealRange, damage = 50, speed = 20 },
                new ZombieBelzebubCaster.SkillData { kind = ZombieBelzebubCaster.CastAttackKind.Summon, lists = new List<int> { 1, 2 } } };
            if (kZombie is ZombieEaat)
            {
                // Eaat calls its babies in three groups.
                ZombieBabySpawn kBaby = kZombie.gameObject.AddComponent<ZombieBabySpawn>();
                for (int i = 0; i < 3; ++i) kBaby.genList.Add(new ZombieBabySpawn.ZombieGroup { index = i, zombieList = new List<int> { 1, 2 } });
                (kZombie as ZombieEaat).babySpawn = kBaby;
            }
            return kZombie.gameObject;
        });
    }

    static TargetProjectileCurve Curve(string stName, TargetProjectileCurve.TargetReachKind eKind)
    {
        TargetProjectileCurve kCurve = Root<TargetProjectileCurve>(stName);
        kCurve.kind = eKind;
        kCurve.curveTarget = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        kCurve.LimitTime = 30f;
        return kCurve;
    }

    static void HitBone(ZombieBase kZombie, string stBone, HitPoint.eHitPoint eHit, Vector3 vtPos, Vector3 vtSize, List<ZombieBase.eleHitRatio> listRatio)
    {
        HitPoint kHit = Child<HitPoint>(kZombie, stBone);
        kHit.transform.localPosition = vtPos;
        kHit.objectZombie = kZombie;
        kHit.typeHit = eHit;
        kHit.gameObject.AddComponent<BoxCollider>().size = vtSize;
        if (listRatio != null) listRatio.Add(new ZombieBase.eleHitRatio { positionHit = eHit, damageRatio = 1f });
    }

    static Transform Marker(Component parent, string name, DummyPosition.DmyTag eTag, Vector3 vtPos)
    {
        DummyPosition kMarker = Child<DummyPosition>(parent, name);
        kMarker.Tag = eTag;
        kMarker.transform.position = vtPos;
        return kMarker.transform;
    }

    // A boss's projectile spawner: it throws its prefab (a curve toward the target) every few seconds while enabled.
    static SpawnTargetProjectile Spawner(Transform kMarker, SpawnTargetProjectile.TargetType eType, string stPrefab, float fTime)
    {
        SpawnTargetProjectile kSpawner = kMarker.gameObject.AddComponent<SpawnTargetProjectile>();
        kSpawner.type = eType;
        kSpawner.spwanObject = ((GameObject)Resources.Load("Effect/" + stPrefab)).GetComponent<TargetProjectileCurve>();
        kSpawner.timeMin = kSpawner.timeMax = fTime;
        kSpawner.speedMin = kSpawner.speedMax = 2f;
        kSpawner.Radius = 1f;
        return kSpawner;
    }

    // A value the prefab tunes, on the classes that have the field.
    static void SetIf(object target, string field, object value)
    {
        System.Reflection.FieldInfo f = target.GetType().GetField(field);
        if (f != null && f.FieldType == value.GetType()) f.SetValue(target, value);
    }
}
