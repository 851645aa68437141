/*
 * Loads game-wide settings from XML into an asset. LoadXml deserializes every Config entry into
 * container, and ToDictionary then copies the active entry into the public Data field. Data
 * reflects the file only after both calls have run, in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using AdvancedInspector;
using UnityEngine;

[AdvancedInspector]
public class Config : ScriptableObject, ILoadXml
{	
	[SerializeField]
	[Inspect]
    private ConfigContainer container;

    [Inspect]
    public ConfigData Data;

    /// <summary>
    /// Builds no dictionary. It scans every entry and keeps the last one whose IsUse is 1. Example:
    /// entries with IsUse 1, 0, 1 leave Data set to the third entry. If no entry has IsUse 1, Data
    /// keeps its previous value.
    /// </summary>
    public void ToDictionary()
    {
        foreach (ConfigData element in container.tableConfig)
        {
            if (element.IsUse == 1)
            {
                Data = element;
            }
        }

    }

    public void LoadXml(string pathXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ConfigContainer));
        using (FileStream file = new FileStream(pathXml, FileMode.Open))
        {
            container = serializer.Deserialize(file) as ConfigContainer;
        }
    }

	[Serializable]
    [XmlRoot("ConfigCollection")]
	[Expandable]
	public class ConfigContainer
	{	
		[Inspect]
        [XmlArray("Configs")]
        [XmlArrayItem("Config")]
        public List<ConfigData> tableConfig = new List<ConfigData>();
	}
	
    /// <summary>
    /// Each plain [XmlElement] field is read from a child element that has the field's own name.
    /// </summary>
    [Serializable]
	[Expandable]
	public class ConfigData
	{
		/// <summary>
		/// Only the value 1 marks an entry as a candidate for ToDictionary.
		/// </summary>
		[Inspect]       
        [XmlElement]
        public int IsUse;

		[Inspect]        
        [XmlElement]
        public int MainWeapon;

		[Inspect]        
        [XmlElement]
        public int SubWeapon;

		[Inspect]        
        [XmlElement]
        public int SkillMaxLevel;

		/// <summary>
		/// ArmorTable.LoadXmlAbility reads an ArmorMaxLevel value through TableIndex and uses it to
		/// size every armor group's level slots.
		/// </summary>
		[Inspect]        
        [XmlElement]
        public int ArmorMaxLevel;

		[Inspect]
        [XmlElement]
        public int WeaponAbilityMaxLevel;

		[Inspect]
        [XmlElement]
        public int Gold;

		[Inspect]        
        [XmlElement]
        public int Cash;
        
		[Inspect]        
        [XmlElement]
        public int MaxEnergy;

        [Inspect]
        [XmlElement]
        public int OpenMap;

		[Inspect]
        [XmlElement]
        public int SlotBuyCash;
        
		[Inspect]        
        [XmlElement]
        public int ApTime;
	
		[Inspect]        
        [XmlElement]
        public int BaseHitPoint;
        
		[Inspect]        
        [XmlElement]
        public int Version;

        [Inspect]
        [XmlElement]
        public int LastStageIndex;

        [Inspect]
        [XmlElement]
        public string LimitEdition;

        [Inspect]
        [XmlElement]
        public int MinGoldMaterial;

        [Inspect]
        [XmlElement]
        public int MaxGoldMaterial;

        [Inspect]
        [XmlElement]
        public int MinCashMaterial;

        [Inspect]
        [XmlElement]
        public int MaxCashMaterial;

        [Inspect]
        [XmlElement]
        public int MaterialGold;

        [Inspect]
        [XmlElement]
        public int MaterialCash;

        [Inspect]
        [XmlElement]
        public int RiviveCount;
    }
}
