/*
 * Holds per-round rows loaded from XML, each with HP, damage, monster count, monster type, delay
 * time and point values. The indexer serves rows by round number through a dictionary it builds on
 * first access. LoadXml only replaces container, so call ToDictionary afterwards to refresh
 * lookups.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector(true)]
public class EndlessDungeonTable : ScriptableObject, ILoadXml
{

    public enum MonsterType
    {
        /// <summary>
        /// The XML text Nomal is what maps to Normal, so files must use that spelling. The numeric
        /// values are fixed at 0 and 1.
        /// </summary>
        [XmlEnum(Name = "Nomal")]
        Normal = 0, // 몬스터
        [XmlEnum(Name = "Boss")]
        Boss = 1, // 보스
    }


    [SerializeField]
    [Inspect]
    private RoundDataContainer container;

    /// <summary>
    /// Unity does not serialize this field, so the indexer fills it lazily.
    /// </summary>
    private Dictionary<int, RoundData> table;

    /// <summary>
    /// Returns null for a round with no row.
    /// </summary>
    public RoundData this[int key]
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

    public void ToDictionary()
    {
        table = new Dictionary<int, RoundData>();

        foreach (RoundData element in container.datas)
        {
            // Each Round value must be unique, or Add throws ArgumentException.
            table.Add(element.Round, element);
        }
    }


    public void LoadXml(string pathXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(RoundDataContainer));

        using (FileStream file = new FileStream(pathXml, FileMode.Open))
        {
            container = serializer.Deserialize(file) as RoundDataContainer;
        }
    }


    [Serializable]
    [Expandable]
    public class RoundData
    {
        [XmlElement]
        [Inspect]
        public int Round;

        [XmlElement]
        [Inspect]
        public float Multiple;

        [XmlElement]
        [Inspect]
        public int HP;

        [XmlElement]
        [Inspect]
        public int Damage;

        [XmlElement]
        [Inspect]
        public int MonsterCount;

        /// <summary>
        /// Parsed through the XmlEnum names above, so any other text makes deserialization fail.
        /// </summary>
        [XmlElement]
        [Inspect]
        public MonsterType Type;

        [XmlElement]
        [Inspect]
        public float DelayTime;

        [XmlElement]
        [Inspect]
        public int Point;

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2} ", Round, Multiple, MonsterCount);
        }
    }

    [Serializable]
    [Expandable]
    [XmlRoot("DungeonCollection")]
    public class RoundDataContainer
    {

        /// <summary>
        /// Read from an EndlessDungeon element with Dungeon children.
        /// </summary>
        [XmlArray("EndlessDungeon")]
        [XmlArrayItem("Dungeon")]
        [Inspect]
        public List<RoundData> datas = new List<RoundData>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }

}
