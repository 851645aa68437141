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

    class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.001f; }
        public int GetHashCode(Vector3 v) { return 0; }
    }
}
