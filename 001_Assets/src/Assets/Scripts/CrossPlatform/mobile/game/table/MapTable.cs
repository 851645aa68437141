/*
 * Loads stage definitions from XML and looks them up by Index or by GroupIndex. LoadXml
 * deserializes a StageCollection document into container. The indexer builds a Dictionary keyed by
 * Map.Index the first time it is used, while GetSameGroupMapIndex filters container directly.
 * LoadXml does not clear that dictionary, so when a reload follows an indexer call, ToDictionary
 * must be called again before lookups see the new stages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector]
public class MapTable : ScriptableObject, ILoadXml
{
    /// <summary>
    /// XmlEnum names match the text in the XML; None is fixed at 0, so the members after it are
    /// numbered 1 to 5.
    /// </summary>
    public enum MapType
    {
        [XmlEnum(Name = "None")] None = 0,

        [XmlEnum(Name = "Normal")] Normal,
        [XmlEnum(Name = "Hard")] Hard,

        [XmlEnum(Name = "Boss")] Boss,
        [XmlEnum(Name = "Defense")] Defense,
        [XmlEnum(Name = "Sniper")] Sniper,
    }

    public enum DropItemType
    {
        [XmlEnum(Name = "None")] None,
        [XmlEnum(Name = "HpPosition")] HpPosition,
        [XmlEnum(Name = "Bomb")] Bomb,
        [XmlEnum(Name = "IceBomb")] IceBomb,
        [XmlEnum(Name = "Score")] Score,
        [XmlEnum(Name = "Gold")] Gold,
        [XmlEnum(Name = "Cash")] Cash,
        [XmlEnum(Name = "Xp")] Xp,
    }

    /// <summary>
    /// Root of the XML: StageCollection &gt; Stages &gt; Stage, with each Stage element read as a
    /// Map.
    /// </summary>
    [Serializable, Expandable]
    [XmlRoot("StageCollection")]
    public class MonsterContainer
    {
        [XmlArray("Stages")]
        [XmlArrayItem("Stage")]
        [Inspect]
        public List<Map> tableMonsters = new List<Map>();
    }

    /// <summary>
    /// One stage row; each field is read from a child element with the same name.
    /// </summary>
    [Serializable, Expandable]
    public class Map
    {
        [Inspect, XmlElement] public int Index;
        [Inspect, XmlElement] public int GroupIndex;
        [Inspect, XmlElement] public int NextIndex;
        [Inspect, XmlElement] public int NextOpenRate;

        [Inspect, XmlElement] public int StageIndex;

        [Inspect, XmlElement] public int HardStageIndex;

        [Inspect, XmlElement] public int UiPosition;
        [Inspect, XmlElement] public int Power;

        [Inspect, XmlElement] public MapType Type;

        [Inspect, XmlElement] public string Name;
        [Inspect, XmlElement] public string SelectDesc;

        [Inspect, XmlElement] public int LimitLevel;
        [Inspect, XmlElement] public int NextOpenrate;

        [Inspect, XmlElement] public WeaponScript.WeaponType SuggestWeapon;
        [Inspect, XmlElement] public string Icon;
        [Inspect, XmlElement] public string SelectIcon;

        [Inspect, XmlElement] public int RewardGold;

        [Inspect, XmlElement] public int RewardExp;

        [Inspect, XmlElement] public int RewardGun;

        [Inspect, XmlElement] public int Difficulty;

        [Inspect, XmlElement] public int Mission1;

        [Inspect, XmlElement] public int Mission2;

        [Inspect, XmlElement] public int Mission3;

        /// <summary>
        /// Five drop slots, each an item type paired with its own Value and Percent field.
        /// </summary>
        [Inspect, XmlElement] public DropItemType Dropitem1;

        [Inspect, XmlElement] public int Value1;

        [Inspect, XmlElement] public int Percent1;

        [Inspect, XmlElement] public DropItemType Dropitem2;

        [Inspect, XmlElement] public int Value2;

        [Inspect, XmlElement] public int Percent2;

        [Inspect, XmlElement] public DropItemType Dropitem3;

        [Inspect, XmlElement] public int Value3;

        [Inspect, XmlElement] public int Percent3;

        [Inspect, XmlElement] public DropItemType Dropitem4;

        [Inspect, XmlElement] public int Value4;

        [Inspect, XmlElement] public int Percent4;

        [Inspect, XmlElement] public DropItemType Dropitem5;

        [Inspect, XmlElement] public int Value5;

        [Inspect, XmlElement] public int Percent5;

        /// <summary>
        /// Two buff slots, each with a kind, an amount, and Price and Cash fields.
        /// </summary>
        [Inspect, XmlElement] public Ability.Kind BuffKind1;
        [Inspect, XmlElement] public float BuffValue1;
        [Inspect, XmlElement] public int Price1;
        [Inspect, XmlElement] public int Cash1;

        [Inspect, XmlElement] public Ability.Kind BuffKind2;
        [Inspect, XmlElement] public float BuffValue2;
        [Inspect, XmlElement] public int Price2;
        [Inspect, XmlElement] public int Cash2;
        [Inspect, XmlElement] public int Energy;
        [Inspect, XmlElement] public string Video;

        [Inspect, XmlElement] public float NomalHealthRatio;
        [Inspect, XmlElement] public float NomalDamageRatio;
        [Inspect, XmlElement] public float HardHealthRatio;
        [Inspect, XmlElement] public float HardDamageRatio;
        [Inspect, XmlElement] public float HellHealthRatio;
        [Inspect, XmlElement] public float HellDamageRatio;
        [Inspect, XmlElement] public float HellliftHealthRation;
        [Inspect, XmlElement] public float HellliftDamageRation;
    }

    [SerializeField, Inspect] 
    private MonsterContainer container;

    /// <summary>
    /// Not serialized by Unity, so it is null on a freshly loaded asset and gets built lazily by
    /// the indexer.
    /// </summary>
    private Dictionary<int, Map> table;

    /// <summary>
    /// Returns the maps whose GroupIndex equals grouplevel, in XML order, or an empty list when
    /// none match.
    /// </summary>
    public List<Map> GetSameGroupMapIndex(int grouplevel)
    {
        return new List<Map>(container.tableMonsters.FindAll(data => data.GroupIndex == grouplevel));
    }

    public Map this[int index]
    {
        get
        {
            if (table == null)
            {
                ToDictionary();
            }

            // An Index missing from the table yields null.
            return table.ContainsKey(index) ? table[index] : null;
        }
    }

    /// <summary>
    /// Each Map.Index must be unique: Dictionary.Add throws ArgumentException on a repeated key,
    /// which leaves the table only partly built.
    /// </summary>
    public void ToDictionary()
    {
        table = new Dictionary<int, Map>();
        foreach (var data in container.tableMonsters)
        {
            table.Add(data.Index, data);
        }
    }

    /// <summary>
    /// File and XML errors here reach the caller, and no lookup table is built by this method.
    /// </summary>
    public void LoadXml(string pathXml)
    {
        XmlSerializer xml = new XmlSerializer(typeof (MonsterContainer));
        using (FileStream stream = new FileStream(pathXml, FileMode.Open))
        {
            container = xml.Deserialize(stream) as MonsterContainer;
        }
    }
}
