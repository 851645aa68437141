/*
 * Holds reward rows loaded from XML. Each row has an integer Type, a MinCount and a float Round.
 * The indexer looks rows up by Type through a dictionary it builds on first access. LoadXml
 * replaces container but leaves any built table untouched, so call ToDictionary again to see
 * reloaded rows.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector(true)]
public class EndlessDungeonReward : ScriptableObject, ILoadXml
{
    /// <summary>
    /// Reward kinds numbered from 0. RoundData.Type is stored as a plain int rather than as this
    /// enum.
    /// </summary>
    public enum RewardType
    {
        Cash = 0,
        Gold,
        Energy,
        GoldMedal,
        Armor0,
        Armor1,
        Armor2,
        Armor3,
        Armor4,
        Armor5,
        eMax,
    }

    [SerializeField]
    [Inspect]
    private RoundDataContainer container;

    private Dictionary<int, RoundData> table;

    /// <summary>
    /// Returns null for a Type that has no row.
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
            // Keyed by Type, so each Type may appear only once; a duplicate makes Add throw
            // ArgumentException.
            table.Add(element.Type, element);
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
        public int Type;

        [XmlElement]
        [Inspect]
        public int MinCount;

        [Inspect]
        [XmlElement]
        public float Round;

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2} ", Type.ToString(), MinCount, Round);
        }
    }

    [Serializable]
    [Expandable]
    [XmlRoot("EndlessReward")]
    public class RoundDataContainer
    {
        /// <summary>
        /// Read from a Reward element whose children are Material elements.
        /// </summary>
        [XmlArray("Reward")]
        [XmlArrayItem("Material")]
        [Inspect]
        public List<RoundData> datas = new List<RoundData>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }
}
