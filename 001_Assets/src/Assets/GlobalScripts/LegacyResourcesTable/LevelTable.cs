/*
 * Maps experience totals to levels using an XML list of level rows. GetLevelExperience scans
 * adjacent rows to find the band that contains a given experience. GetLevel wraps it when the band
 * edges are not needed. The indexer looks rows up by Level through a dictionary built on first
 * access. The scan assumes datas is sorted by ascending Experience.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using AdvancedInspector;
using UnityEngine;


[AdvancedInspector(true)]
public class LevelTable : ScriptableObject, ILoadXml
{
    [SerializeField]
    [Inspect]
    private LevelAbilityContainer container;

    private Dictionary<int, LevelAbility> table;

    public LevelAbility this[int key]
    {
        get 
        {
            if (null == table)
                ToDictionary();

            if (table.ContainsKey(key))
                return table[key];

            return null;
        }
    }

    /// <summary>
    /// Returns the first pair of adjacent rows whose range [curExp, nextExp) holds exp, and reports
    /// both edges. Example: rows at 0, 100 and 250 for levels 1 to 3 with exp 120 give level 2,
    /// expPrev 100 and expNext 250. If no pair matches, the last row's level is returned with
    /// expNext int.MaxValue, so exp 300 gives level 3.
    /// </summary>
    public int GetLevelExperience(int exp, out int expPrev, out int expNext)
    {
        // Last index that still has a following row. With one row it is -1, so the loop is skipped
        // and that row is returned; an empty list throws ArgumentOutOfRangeException.
        int lastCount = container.datas.Count - 2;

        for (int i = 0; i <= lastCount; ++i)
        {
            int curExp = container.datas[i].Experience;
            int nextExp = container.datas[i + 1].Experience;

            if (exp >= curExp && exp < nextExp)
            {
                expPrev = curExp;
                expNext = nextExp;
                return container.datas[i].Level;
            }
        }

        // Reached when exp is at or above the last row's Experience, and also when exp is below
        // the first row's.
        expPrev = container.datas[lastCount + 1].Experience;
        expNext = int.MaxValue;

        return container.datas[lastCount + 1].Level;
    }

    public int GetLevel(int exp)
    {
        int unuse;
        int unuse2;

        return GetLevelExperience(exp, out unuse, out unuse2);
    }

    public void ToDictionary()
    {
        table = new Dictionary<int, LevelAbility>();

        foreach (LevelAbility element in container.datas)
        {
            // Duplicate Level values make Add throw ArgumentException.
            table.Add(element.Level, element);
        }
    }


    public void LoadXml(string pathXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelAbilityContainer));

        using (FileStream file = new FileStream(pathXml, FileMode.Open))
        {
            container = serializer.Deserialize(file) as LevelAbilityContainer;
        }
    }


    [Serializable]
    [Expandable]
    public class LevelAbility
    {

        [Inspect]
        public int Level;

        [Inspect]
        public int Experience;

        [Inspect]
        public int Parameter1;

        [Inspect]
        public int Parameter2;

        [Inspect]
        public int Parameter3;

        [Inspect]
        public int RewardEnergy;

        [Inspect]
        public int RewardCash;

        [Inspect]
        public int IncreaseHP;

        public override string ToString()
        {
            return string.Format("{0}:{1} ", Level, Experience);
        }
    }

    [Serializable]
    [Expandable]
    [XmlRoot("LevelAbilityCollection")]
    public class LevelAbilityContainer
    {

        [Inspect]
        [XmlArray("LevelAbilitys")]
        [XmlArrayItem("LevelAbility")]
        public List<LevelAbility> datas = new List<LevelAbility>();


        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }
}
