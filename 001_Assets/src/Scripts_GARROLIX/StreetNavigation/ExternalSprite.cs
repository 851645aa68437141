using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

/// <summary>
/// 타일 바닥 (ExternalSpriteBlock) + 행인이 걷는 더미 위치와 경로
/// </summary>
[AdvancedInspector]
public class ExternalSprite : ExternalSpriteBlock
{
    public enum eDummyType
    {
        HumanMove,
    }

    [System.Serializable, Expandable]
    public class DummyPoint
    {
        [Inspect] public eDummyType type;
        [Inspect] public int index;
        [Inspect] public Vector3 position;
    }

    [System.Serializable, Expandable]
    public class DummyWay
    {
        [Inspect] public List<int> Lists = new List<int>();
    }

    [Inspect]
    public List<DummyPoint> dummyPoints = new List<DummyPoint>();
    [Inspect]
    public List<DummyWay> dummyWays = new List<DummyWay>();

    public DummyPoint GetDummyPoint(eDummyType type, int index)
    {
        return dummyPoints.Find(data => data.type == type && data.index == index);
    }

    public void CreateTiles(int x, int y, string spritename, int rotation)
    {
        rotaion = rotation;
        CreateTiles(x, y, spritename);
    }

    public void CreateTiles(ExternalSprite copy)
    {
        atlas = copy.atlas;
        thickness = copy.thickness;
        CreateTiles(copy.width, copy.heght, copy.spriteName[0], copy.rotaion);
    }
}
