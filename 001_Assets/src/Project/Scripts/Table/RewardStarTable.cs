/*
 * Loads reward-star rows from an XML file into a serialized container and looks them up by each
 * row's Index through a dictionary built lazily on first access. LoadXml replaces the container
 * but leaves any existing dictionary in place. Lookups made after a reload keep returning the old
 * rows until ToDictionary is called again.
 */
using AdvancedInspector;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[AdvancedInspector]
public class RewardStarTable : ScriptableObject, ILoadXml
{
    [Inspect]
    [SerializeField]
    RewardStarContainer container;
    /// <summary>
    /// Not serialized. It stays null until ToDictionary runs, and the indexer checks that null to
    /// build it on demand.
    /// </summary>
    Dictionary<int, RewardStar> table;

    public RewardStarTable()
    {
    }

  
    [System.Serializable]
    [Expandable]
    public class RewardStar
    {
        [Inspect, XmlElement]
        public int Index = 0;
        [Inspect, XmlElement]
        public int GroupIndex = 0;
        [XmlElement, Inspect]
        public int StarVlaue = 0;
        [XmlElement, Inspect]
        public int ReawrdCash = 0;
        [XmlElement, Inspect]
        public int NextStep = 0;
        public override string ToString()
        {
            return string.Format("{0}:{1} {2} {3} {4}", Index, GroupIndex, StarVlaue, ReawrdCash, NextStep);
        }
    }
    [System.Serializable]
    [XmlRoot("Stars")]
    [Expandable]
    public class RewardStarContainer
    {
        [XmlArray("StartsCol")]
        [XmlArrayItem("Star")]
        [Inspect]
        [SerializeField]
        public List<RewardStar> datas = new List<RewardStar>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }

    /// <summary>
    /// Returns null instead of throwing when no row has the given Index.
    /// </summary>
    public RewardStar this[int key]
    {
        get
        {
            if (table == null)
            {
                ToDictionary();
            }
            if (table.ContainsKey(key))
            {
                return table[key];
            }
            return null;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated Index. A second row sharing an Index stops the build
    /// partway, and table is left holding only the rows added before it.
    /// </summary>
    public void ToDictionary()
    {
        table = new Dictionary<int, RewardStar>();
        foreach (RewardStar data in container.datas)
        {
            table.Add(data.Index, data);
        }
    }

    /// <summary>
    /// The file must already exist, because FileMode.Open throws otherwise. The using block closes
    /// the stream even if deserialization throws.
    /// </summary>
    public void LoadXml(string pathXml)
    {
        XmlSerializer ser = new XmlSerializer(typeof(RewardStarContainer));
        using (FileStream stream = new FileStream(pathXml, FileMode.Open))
        {
            container = ser.Deserialize(stream) as RewardStarContainer;
        }
    }
}
