/*
 * Holds armor definitions for an asset, loaded from two XML files. LoadXml reads the armor groups,
 * then LoadXmlAbility reads per-level entries and puts each one into its group's listArmor by
 * level. LoadXml must run before LoadXmlAbility, because LoadXmlAbility walks
 * container.tableGroup. The kind indexer builds a lookup dictionary from the groups on first use
 * and returns null for unknown kinds. Neither load rebuilds that dictionary, so call ToDictionary
 * after reloading.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AdvancedInspector;
using UnityEngine;
using LitJson;

[AdvancedInspector(true)]
public class ArmorTable : ScriptableObject, ILoadXml
{
    [Inspect]
    [SerializeField]
    private ArmorContainer container;

    [SerializeField]
    private ArmorAbilityContainer containerAbility;

    /// <summary>
    /// Unity does not serialize this field, so it starts null after an asset load and the indexer
    /// fills it lazily.
    /// </summary>
    private Dictionary<ArmorKind, ArmorDataGroup> table;
 
    public ArmorDataGroup this[ArmorKind Key]
    {
        get 
        {
            if(null == table)
                ToDictionary();

            if(table.ContainsKey(Key))
                return table[Key];

            return null;
        }
    }

    /// <summary>
    /// Rebuilds the lookup from container.tableGroup; Dictionary.Add throws ArgumentException if
    /// two groups share a kind.
    /// </summary>
    public void ToDictionary()
    {
        table = new Dictionary<ArmorKind, ArmorDataGroup>();

        foreach(ArmorDataGroup element in container.tableGroup)
        {           
            table.Add(element.kind, element);
        }
    }


    public void LoadXml(string pathXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ArmorContainer));

        using (FileStream file = new FileStream(pathXml, FileMode.Open))
        {
            container = serializer.Deserialize(file) as ArmorContainer;
        }
    }

    /// <summary>
    /// Appends null slots to every group's listArmor, then overwrites the slot at each ability
    /// entry's level. Example: with ArmorMaxLevel 5, a group whose list starts empty gets six null
    /// slots (0-5), and an entry with level 3 lands at listArmor[3]. Levels with no entry stay
    /// null. A level beyond the last slot throws ArgumentOutOfRangeException.
    /// </summary>
    public void LoadXmlAbility(string pathAbility)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ArmorAbilityContainer));

        // One slot more than the max level, so that every level value from 0 through ArmorMaxLevel
        // has an index.
        ArmorElement[] nullarmorElement = new ArmorElement[TableIndex.Instance.Config.ArmorMaxLevel + 1];

        //초기화
        foreach (ArmorDataGroup element in container.tableGroup)
            element.listArmor.AddRange(nullarmorElement);                    

        using (FileStream file = new FileStream(pathAbility, FileMode.Open))
        {
            containerAbility = serializer.Deserialize(file) as ArmorAbilityContainer;
        }

        {
            foreach (ArmorElement Element in containerAbility.tableArmorAbilitys)
            {
                ArmorElement abilityone = Element;

                ArmorDataGroup data = container.tableGroup.Find((ArmorDataGroup DATA)=>
                {                    
                    return DATA.kind == abilityone.kind;                                 
                });
     
                // Entries whose kind matches no group are skipped.
                if(null != data)
                {                  
                    data.listArmor[abilityone.level] = abilityone;
                }
                
            }
        }

    }

    [Serializable]
    [XmlRoot("ArmorTables")]
    [Expandable]
	public class ArmorContainer
	{
		
        /// <summary>
        /// Read from an ArmorItems element with ArmorItem children.
        /// </summary>
        [SerializeField]
        [Inspect]  
        [XmlArray("ArmorItems")]
        [XmlArrayItem("ArmorItem")]
        public List<ArmorDataGroup> tableGroup = new List<ArmorDataGroup>();

		public override string ToString()
		{
			return string.Format("Total:{0} Count Items", tableGroup.Count);
		}
    }


    
    [Serializable]
    [Expandable()]
    public class ArmorDataGroup
    {

        [XmlElement("Kind")]
        [Inspect()]
        public ArmorKind kind;
        [XmlElement("Title")]
        [Inspect()]
        public string nameTitle;
        [Inspect()]
        [XmlElement("Desc")]
        public string ArmorDesc;
        [Inspect()]
        [XmlElement("DescParam")]
        public string ArmorParamDesc;
        [Inspect()]
        [XmlElement("IconName")]
        public string nameSprite;
        /// <summary>
        /// Filled by LoadXmlAbility, where the index equals the entry's level.
        /// </summary>
        [Inspect()]
        public List<ArmorElement> listArmor = new List<ArmorElement>();        

        /// <summary>
        /// Returns listArmor[index] directly: null for a level with no ability entry, and an
        /// exception for an index outside the list.
        /// </summary>
        public ArmorElement this[int index]
        {
            get
            {
                return listArmor[index];
            }
        }         

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2} ", kind, nameTitle, listArmor.Count);
        }
    }

    [Serializable]
	[Expandable()]
	public class ArmorElement
	{
		[Inspect()]
        [XmlElement("Kind")]
        public ArmorKind kind; 

		[Inspect()]
        [XmlElement("Level")]
        public int level;

        [Inspect()]
        [XmlElement("RequireValue")]
        public float requireValue;
        	
		[Inspect()]
        [XmlElement("IncreaseValue")]
        public float increaseValue;	
        	
		[Inspect()]
        [XmlElement("GoldPrice")]
        public int price;

        [Inspect()]
        [XmlElement("CashPrice")]
        public int cashPrice;

		[Inspect()]
        [XmlElement("LimitLevel")]
        public int LimitLevel;		
        	
		[Inspect()]
        [XmlElement("LimitOpenrate")]		
        public int LimitOpenrate;
    
		public override string ToString()
		{
            return string.Format("Value:{0},{1}", requireValue, increaseValue);
		}
	}


    [Serializable]
    [XmlRoot("ArmorAbilitys")]
    [Expandable]
    public class ArmorAbilityContainer
    {

        /// <summary>
        /// Ability entries use the same ArmorElement type as the slots, read from ArmorAblility
        /// children of ArmorItems.
        /// </summary>
        [Inspect]
        [XmlArray("ArmorItems")]
        [XmlArrayItem("ArmorAblility")]
        public List< ArmorElement > tableArmorAbilitys = new List<ArmorElement>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", tableArmorAbilitys.Count);
        }

    }

}
