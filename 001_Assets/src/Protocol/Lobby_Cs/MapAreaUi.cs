/*
 * Groups the stage points of one map area. IsAllOpend reports whether every point is cleared on a
 * difficulty, and returns true for an empty list. Set walks the points in order along the map
 * table's NextIndex chain from a start index, links each one to the next through nextUI, and
 * returns the last one set up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MapAreaUi : MonoBehaviour
{
    [SerializeField]
    public string areaTitle;

    [SerializeField]
    public List<MapStageUi> listPoint = new List<MapStageUi>();

    public bool IsAllOpend(int iDifficulty)
    {
        foreach (MapStageUi ui in listPoint)
        {
            if (!MonoSingletone<PlayInformation>.Instance.IsClearedStage(iDifficulty, ui.pointindex))
                return false;
        }

        return true;
    }

    public MapStageUi Set(int iDifficulty, int index)
    {
        MapStageUi preUi = null;
        int tableindex = index;

        foreach (MapStageUi ui in listPoint)
        {
            // Once the chain reaches -1, the remaining points are skipped. For example, a start of
            // 5 with NextIndex 6 and then -1, across three points, sets up two points and returns
            // the second.
            if (tableindex == -1)
                continue;

            MapTable.Map mapInfo = MonoSingletone<TableIndex>.Instance.tableMap[tableindex];

            if (preUi != null)
            {
                preUi.nextUI = ui;
            }

            preUi = ui.Set(iDifficulty, tableindex);
			tableindex = mapInfo.NextIndex;
        }

        return preUi;
    }
}
