using System.Linq;
using Assets.Scripts.Lightning;
using UnityEngine;
using Xunit;

// Jobs 30-32: the city/squad prototype, the lightning effect and the effect helpers, in small scenes holding what a
// scene of theirs would hold.
public class PrototypeTests
{
    static void Set(object target, string name, object value)
    {
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    [Fact]
    public void ASquadTargetOffersTheFreePointsAroundItNearestFirstAndAWallClosesOne()
    {
        TargetAroundPosition kAround = null;
        Stage.Load(() =>
        {
            kAround = Stage.Add<TargetAroundPosition>("Guy");
            kAround.RadiousStep = 90;
            kAround.LengthTarget = 2f;
            BoxCollider kWall = Stage.Add<BoxCollider>("Wall");
            kWall.transform.position = new Vector3(0f, 0f, 1.5f);
        });
        EngineHost.Step();
        Assert.Equal(4, kAround.AssignPoint.Count);
        Assert.False(kAround.IsEnable(0));
        Assert.True(kAround.IsEnable(1));

        int iIndex = kAround.GetEnableIndex(new Vector3(5f, 0f, 0f));
        Assert.Equal(1, iIndex);
        Assert.Equal(new Vector3(2f, 0f, 0f), kAround.Position(iIndex), new Vector3Comparer());
        GameObject goMate = new GameObject("Mate");
        goMate.SetActive(false);
        kAround.AssingPlayerPoint(iIndex, goMate.AddComponent<SampleNavagation>());
        Assert.NotEqual(1, kAround.GetEnableIndex(new Vector3(5f, 0f, 0f)));
        kAround.EmptyPlayerPoint(kAround.AssignPoint[1]);
        Assert.Equal(1, kAround.GetEnableIndex(new Vector3(5f, 0f, 0f)));
    }

    [Fact]
    public void ALightningControllerStrikesABoltFromItsSourceToEachTarget()
    {
        LightningController kLightning = null;
        Stage.Load(() =>
        {
            GameObject goBolt = new GameObject("BoltPrefab");
            goBolt.AddComponent<LineRenderer>();
            kLightning = Stage.Add<LightningController>("Lightning");
            Set(kLightning, "_lightningBoltPrefab", goBolt);
            Set(kLightning, "_lightningBoltMaterial", new Material(Shader.Find("Lightning")));
            Set(kLightning, "_from", kLightning.transform);
            Transform kTarget = new GameObject("Target").transform;
            kTarget.position = new Vector3(10f, 0f, 0f);
            kLightning.AddTarget(kTarget);
        });
        EngineHost.Seconds(0.6f);
        LineRenderer kBolt = Object.FindObjectsOfType<LineRenderer>().First(r => r.positionCount > 0);
        Assert.InRange(kBolt.positionCount, 3, 32);
        Assert.Equal(Vector3.zero, kBolt.GetPosition(0));
        Assert.Equal(new Vector3(10f, 0f, 0f), kBolt.GetPosition(kBolt.positionCount - 1));
        Assert.Equal(kBolt.positionCount * 0.25f, kBolt.material.mainTextureScale.x);   // the texture spans this bolt's segments
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AlphaControlFadesItsMaterialAndLightAnimationLoopsItsLight()
    {
        Renderer kRenderer = null;
        Light kLight = null;
        Stage.Load(() =>
        {
            kRenderer = Stage.Add<MeshRenderer>("Fade");
            AlphaControl kAlpha = kRenderer.gameObject.AddComponent<AlphaControl>();
            kAlpha.alphaCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            kAlpha.colorProperty = "_TintColor";
            kLight = Stage.Add<Light>("Lamp");
            LightAnimation kAnim = kLight.gameObject.AddComponent<LightAnimation>();
            kAnim.MaxRange = 10f;
            kAnim.curveRange = kAnim.curveIntensity = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        });
        EngineHost.Seconds(0.5f);
        Assert.InRange(kRenderer.material.GetColor("_TintColor").a, 0.4f, 0.6f);
        Assert.InRange(kLight.range, 4f, 6f);
        EngineHost.Seconds(1f);
        Assert.InRange(kRenderer.material.GetColor("_TintColor").a, 0f, 0.1f);
        Assert.InRange(kLight.range, 4f, 6f);
        Assert.Empty(EngineHost.Errors);
    }

    // A squad member as GuyManager's template prefab holds it: clips in its Animation, an agent, a ring of slots.
    static GameObject Guy()
    {
        SampleNavagation kGuy = Stage.Add<SampleNavagation>("Guy");
        Animation kAnim = kGuy.gameObject.AddComponent<Animation>();
        foreach (string stClip in new[] { "Walk", "Run", "Idle", "Attack1", "Strucked", "Stuned", "Die", "Avoid", "Down" })
        {
            AnimationClip kClip = new AnimationClip { name = stClip };
            kAnim.AddClip(kClip, stClip);
            Set(kGuy, stClip, kClip);
        }
        kGuy.gameObject.AddComponent<NavMeshAgent>();
        TargetAroundPosition kAround = kGuy.gameObject.AddComponent<TargetAroundPosition>();
        kAround.RadiousStep = 90;
        kAround.LengthTarget = 1f;
        kGuy.maxhealth = 30f;
        kGuy.normalAttack = new SpecialAttackArg { specialDamage = 10f, motion = kAnim.GetClip("Attack1"), hitTime = 0.3f };
        return kGuy.gameObject;
    }

    [Fact]
    public void GuyManagerSpawnsAGuyOfEachTeamWhereTheFloorIsClickedAndTheyWalkUpAndFightToADeath()
    {
        GuyManager kManager = null;
        Stage.Load(() =>
        {
            EngineHost.RegisterPrefab("Guy", Guy);
            EngineHost.RegisterPrefab("HpBar", () => Stage.Add<UIProgressBar>("HpBar").gameObject);
            kManager = Stage.Add<GuyManager>("GuyManager");
            kManager.templateMans.Add(Resources.Load<GameObject>("Guy").GetComponent<NaviMan>());
            kManager.guyCount.Add(2);
            kManager.nametagTeam0 = kManager.nametagTeam1 = Resources.Load<GameObject>("HpBar");
            kManager.GameCamera = Stage.Add<Camera>("GameCamera");
            kManager.GameCamera.transform.position = new Vector3(0f, 20f, 0f);
            kManager.GameCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            kManager.UiCamera = Stage.Add<Camera>("UiCamera");
            kManager.UiCamera.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            BoxCollider kFloor = Stage.Add<BoxCollider>("Floor");
            kFloor.size = new Vector3(40f, 1f, 40f);
            kFloor.transform.position = new Vector3(0f, -0.5f, 0f);
            kFloor.gameObject.layer = LayerMask.NameToLayer("Floor");
        });
        foreach (KeyCode eButton in new[] { KeyCode.Mouse0, KeyCode.Mouse1 })
        {
            Input.mousePosition = kManager.GameCamera.WorldToScreenPoint(new Vector3(eButton == KeyCode.Mouse0 ? -4f : 4f, 0f, 0f));
            EngineHost.PressKey(eButton);
            EngineHost.Frames(3);
        }
        NaviMan[] arrGuys = kManager.GetComponentsInChildren<NaviMan>();
        Assert.Equal(new[] { 1, 0 }, arrGuys.Select(g => g.TeamNumber));
        Assert.Equal(new Vector3(-4f, 2f, 0f), arrGuys[0].transform.position, new Vector3Comparer());
        Assert.Equal(0, kManager.guyCount[0]);

        EngineHost.Seconds(12f);
        NaviMan kDead = arrGuys.Single(g => g.state == NaviMan.NaviState.Die), kWinner = arrGuys.Single(g => g != kDead);
        Assert.Equal(0f, kDead.health);
        Assert.InRange(kWinner.health, 1f, 30f);
        Assert.InRange(Vector3.Distance(kDead.transform.position, kWinner.transform.position), 0f, 2f);
        Assert.Empty(kManager.FindShortRangeGuy(kDead.transform.position, kDead.TeamNumber, 100f));
        Assert.Equal(NaviMan.NaviState.Patrol, kWinner.state);
        Assert.Empty(EngineHost.Errors);
    }

    // A box made at run time: five planes tiled with its atlas's sprite (top width x height, front and back width x
    // depth, sides depth x height), each with its collider.
    [Fact]
    public void AnExternalBoxBuildsItsFivePlanesFromItsAtlasSprite()
    {
        Stage.Load(() => { });
        UIAtlas kAtlas = Stage.Add<UIAtlas>("Atlas");
        Set(kAtlas, "mTexture", new Texture2D(64, 64));
        Stage.Field<System.Collections.Generic.List<UISpriteData>>(kAtlas, "mSprites").Add(new UISpriteData { name = "Tile", width = 32, height = 32 });
        ExternalBox kBox = Stage.Add<ExternalBox>("Box");
        kBox.CreateBox(2, 3, 1, kAtlas, new Material(Shader.Find("Diffuse")), "Tile");
        Assert.Equal(new[] { "top", "front", "back", "right", "left" }, kBox.plans.Select(p => p.name));
        Assert.Equal(new[] { 6, 2, 2, 3, 3 }, kBox.plans.Select(p => p.SharedMesh.vertices.Length / 20));   // 20 vertices a tile
        Assert.All(kBox.plans, p => Assert.NotNull(p.GetComponent<BoxCollider>()));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void StreetManManagerSendsItsPedestriansAlongTheFloorsWays()
    {
        StreetManManager kManager = null;
        Stage.Load(() =>
        {
            ExternalSprite kFloor = Stage.Add<ExternalSprite>("Floor");
            kFloor.transform.position = new Vector3(10f, 0f, 0f);
            for (int i = 0; i < 3; ++i)
                kFloor.dummyPoints.Add(new ExternalSprite.DummyPoint { type = ExternalSprite.eDummyType.HumanMove, index = i, position = new Vector3(i == 0 ? 0f : 2f, 0f, i == 2 ? 2f : 0f) });
            kFloor.dummyWays.Add(new ExternalSprite.DummyWay { Lists = { 0, 1, 2 } });
            kManager = Stage.Add<StreetManManager>("StreetMen");
            kManager.naviMan = Stage.Add<StreetNavigation>("Walker");
            kManager.naviMan.gameObject.AddComponent<Animation>();
            kManager.naviMan.Speed = kManager.naviMan.TurnSpeed = 1f;
            kManager.Count = 2;
        });
        EngineHost.Step();
        System.Collections.Generic.List<StreetNavigation> listMen = Stage.Field<System.Collections.Generic.List<StreetNavigation>>(kManager, "lists");
        Assert.Equal(2, listMen.Count);
        bool bMidway = false, bArrived = false;
        for (int i = 0; i < 90 && !bArrived; ++i)
        {
            EngineHost.Step();
            foreach (StreetNavigation kMan in listMen.Where(m => m.IsMoving))
            {
                bMidway |= kMan.transform.position.x > 10.5f && kMan.transform.position.x < 11.5f;
                bArrived |= (kMan.transform.position - new Vector3(12f, 0f, 2f)).magnitude < 0.1f;
            }
        }
        Assert.True(bMidway && bArrived);
        Assert.Equal(Vector3.zero, kManager.naviMan.transform.position);
        Assert.Empty(EngineHost.Errors);
    }

    // Its OnGUI's buttons add a target from its prefab and remove the last; a slider sets the bolts on a target.
    [Fact]
    public void ExampleControllerDragsATargetWithTheMouseAndTheBoltsFollowIt()
    {
        LightningController kLightning = null;
        Transform kTarget = null;
        Stage.Load(() =>
        {
            Camera kCamera = Stage.Add<Camera>("Main Camera");
            kCamera.orthographic = true;
            kCamera.transform.position = new Vector3(0f, 0f, -10f);
            kLightning = Stage.Add<LightningController>("Lightning");
            GameObject goBolt = new GameObject("BoltPrefab");
            goBolt.AddComponent<LineRenderer>();
            Set(kLightning, "_lightningBoltPrefab", goBolt);
            Set(kLightning, "_from", kLightning.transform);
            kTarget = Stage.Add<BoxCollider>("Target").transform;
            kTarget.position = new Vector3(3f, 0f, 0f);
            kLightning.AddTarget(kTarget);
            Set(Stage.Add<Assets.Scripts.Example.ExampleController>("Example"), "_targetPrefab", kTarget.gameObject);
        });
        Camera kMain = Camera.main;
        Input.mousePosition = kMain.WorldToScreenPoint(kTarget.position);
        EngineHost.PressKey(KeyCode.Mouse0, 3);
        EngineHost.Step();
        Input.mousePosition = kMain.WorldToScreenPoint(new Vector3(3f, 2f, 0f));
        EngineHost.Step();
        Assert.Equal(new Vector3(3f, 2f, 0f), kTarget.position, new Vector3Comparer());
        EngineHost.Step();
        Input.mousePosition = kMain.WorldToScreenPoint(Vector3.zero);
        EngineHost.Step();
        Assert.Equal(new Vector3(3f, 2f, 0f), kTarget.position, new Vector3Comparer());

        EngineHost.Seconds(0.6f);
        Assert.Contains(Object.FindObjectsOfType<LineRenderer>(), r => r.positionCount > 0 && (r.GetPosition(r.positionCount - 1) - new Vector3(3f, 2f, 0f)).magnitude < 0.001f);
        Assert.Equal(1, kLightning.GetBoltsOnTarget().Min);
        Assert.Equal(0.5f, kLightning.GetStrikeCooldownPair().Max);
        Assert.Equal(1f, kLightning.GetColor().b);
        Assert.Empty(EngineHost.Errors);

        EngineHost.PressGUIButton("Add new target");
        EngineHost.SetGUISlider(0, 7f);     // bolts on target, min
        EngineHost.Step();
        Transform kNew = kLightning.GetTargets().Last();
        Assert.Equal(2, kLightning.GetTargets().Count);
        Assert.Same(kLightning.transform, kNew.parent);
        Assert.Equal(5f, kNew.localPosition.magnitude, 3);
        Assert.Equal(7, kLightning.GetBoltsOnTarget().Min);
        EngineHost.PressGUIButton("Remove target");
        EngineHost.Step();
        Assert.Same(kTarget, kLightning.GetTargets().Single());
        Assert.False(kNew);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ALightningBulletToldWhereToStrikeDrawsItsBoltsThereAndTheyFadeAndGo()
    {
        LightningBullet kBullet = null;
        Stage.Load(() =>
        {
            kBullet = Stage.Add<LightningBullet>("Bullet");
            GameObject goBolt = new GameObject("BoltPrefab");
            goBolt.AddComponent<LineRenderer>();
            Set(kBullet, "_lightningBoltPrefab", goBolt);
        });
        kBullet.SendMessage("SetPosition", new Vector3(0f, 1f, 0f));
        kBullet.SendMessage("StartLighting", new Vector3(0f, 1f, 6f));
        EngineHost.Step();
        LineRenderer[] arrBolts = GameObject.Find("Lightning bolts").GetComponentsInChildren<LineRenderer>();
        Assert.Equal(3, arrBolts.Length);
        Assert.All(arrBolts, r => Assert.Equal(new Vector3(0f, 1f, 6f), r.GetPosition(r.positionCount - 1)));
        Assert.All(arrBolts, r => Assert.Equal(new Vector3(0f, 1f, 0f), r.GetPosition(0)));
        Assert.All(arrBolts, r => Assert.Equal(r.positionCount * 0.25f, r.material.mainTextureScale.x));
        EngineHost.Seconds(2.1f);
        Assert.Empty(GameObject.Find("Lightning bolts").GetComponentsInChildren<LineRenderer>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void UIParticleDrawsInItsPanelsQueueAndTheSceneHelpersLoadQuietly()
    {
        ParticleSystemRenderer kParticle = null;
        Stage.Load(() =>
        {
            UIPanel kPanel = Stage.Add<UIPanel>("Panel");
            kPanel.startingRenderQueue = 3100;
            kParticle = Scenes.Child<ParticleSystemRenderer>(kPanel, "Effect");
            kParticle.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            kParticle.gameObject.AddComponent<UIParticle>();
            foreach (System.Type t in new[] { typeof(Zombe), typeof(NGLine), typeof(Gun3dObject), typeof(SkinCloshTest), typeof(TileSystemInfo),
                typeof(PopupMyInfo), typeof(MessageBridge), typeof(Architecture), typeof(DummyPosition), typeof(SceneEnvironmentValue) })
                new GameObject(t.Name).AddComponent(t);
        });
        Assert.Equal(3100, kParticle.sharedMaterial.renderQueue);
        EngineHost.Seconds(1f);
        Assert.NotNull(MonoSingletone<TileSystemInfo>.Instance);
        Assert.NotNull(UISingletone<PopupMyInfo>.Instance);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheIntroQuitPopupOpensAndClosesOnEscapeAndOnNo()
    {
        Stage.Game(0);
        EngineHost.Seconds(3f);
        GameObject goFire = IntroMain.Instance.m_kFireEffect;
        foreach (bool bNo in new[] { false, true })
        {
            Stage.Back();
            Assert.True(CommonPopup.Instance.IsShow);
            Assert.False(goFire.activeSelf);
            if (bNo) Stage.Tap("CommonPopup/btnNo");
            else Stage.Back();
            Assert.False(CommonPopup.Instance.IsShow);
            Assert.True(goFire.activeSelf);
        }
        Assert.Empty(EngineHost.Errors);
    }

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.001f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
