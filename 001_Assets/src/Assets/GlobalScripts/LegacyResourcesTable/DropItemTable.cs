/*
 * Keeps drop-item definitions from XML and offers two kinds of query. The indexer looks items up
 * by Index through a dictionary built on first access. GetAchievementList filters the raw list by
 * Type. Each element can render a display label for its type and value. LoadXml swallows errors,
 * so a missing or malformed file leaves the previous container in place.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using AdvancedInspector;
using UnityEngine;


[AdvancedInspector(true)]
public class DropItemTable : ScriptableObject, ILoadXml
{
    public enum Type
    {
        HpPosition = 0,
        WaterPosition,
        Bomb,
        Score,
        Gold,
        Cash,
        Xp,
    }

    [SerializeField]
    [Inspect]
    private DropItemContainer container;

    /// <summary>
    /// Unity does not serialize this field, so it is rebuilt on demand by the indexer.
    /// </summary>
    private Dictionary<int, DropItemElement> table;

    /// <summary>
    /// Returns a new list of every element with the given Type, or an empty list when none match.
    /// It reads container.datas directly and never touches the dictionary.
    /// </summary>
    public List<DropItemElement> GetAchievementList(Type type)
    {
        return container.datas.FindAll(delegate(DropItemElement data)
        {
            return data.Type == type;
        });
    }

    /// <summary>
    /// Builds table on first use and returns null for keys it lacks. Later LoadXml calls do not
    /// refresh table unless ToDictionary is called again.
    /// </summary>
    public DropItemElement this[int key]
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
        table = new Dictionary<int, DropItemElement>();

        foreach (DropItemElement element in container.datas)
        {           
            // Duplicate Index values make Add throw ArgumentException.
            table.Add(element.Index, element);
        }
    }


    public void LoadXml(string pathXml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(DropItemContainer));

        // Any exception from opening or deserializing is caught and discarded, so container keeps
        // whatever it held before.
        try
        {
            using (FileStream file = new FileStream(pathXml, FileMode.Open))
            {
                container = serializer.Deserialize(file) as DropItemContainer;
            }
        }
        catch (Exception)
        {
            
        }
    }

    /// <summary>
    /// Fields without XML attributes are read from child elements named after the fields.
    /// </summary>
    [Serializable]
    [Expandable]
    public class DropItemElement
    {

        [Inspect]
        public int Index;


        [Inspect]
        public Type Type;


        [Inspect]
        public int Value;


        [Inspect]
        public string Prefep;

        /// <summary>
        /// Builds a Korean label followed by Value for each known Type. Any number outside the enum
        /// gives an empty string.
        /// </summary>
        public string GetText()
        {
            switch (Type)
            {
                case Type.Bomb:
                    return string.Format("폭탄 데미지 {0}", Value);
                case Type.HpPosition:
                    return string.Format("물약 {0}", Value);
                case Type.WaterPosition:
                    return string.Format("물폭탄 {0}", Value);
                case Type.Score:
                    return string.Format("랭킹 점수 {0}", Value);
                case Type.Gold:
                    return string.Format("골드 {0}", Value);
                case Type.Cash:
                    return string.Format("캐시 {0}", Value);
                case Type.Xp:
                    return string.Format("경험치 {0}", Value);
                default:
                    return string.Empty;
            }
        }
        
        /// <summary>
        /// Returns the same text as GetText.
        /// </summary>
        public override string ToString()
        {
            return GetText();
        }
    }

    [Serializable]
    [Expandable]
    [XmlRoot("Dropitems")]
    public class DropItemContainer
    {

        [SerializeField]
        [XmlArray("DropItem")]
        [Inspect]
        [XmlArrayItem("Item")]
        public List<DropItemElement> datas = new List<DropItemElement>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }
}
