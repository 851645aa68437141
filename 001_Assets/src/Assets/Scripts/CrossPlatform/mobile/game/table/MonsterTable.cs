/*
 * Loads monster definitions from a MonsterCollection XML document and returns them by Index.
 * LoadXml only fills container. The indexer builds the dictionary keyed by Index the first time it
 * finds it null, so a reload after that first lookup needs an explicit ToDictionary call before
 * lookups see the new monsters. Errors while reading or parsing the file reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts;
using UnityEngine;
using AdvancedInspector;
using static ZombieScript;

[AdvancedInspector]
public class MonsterTable : ScriptableObject, ILoadXml
{
    /// <summary>
    /// Read from the text Melee, Fix or Range in each monster's Type element.
    /// </summary>
    public enum Type
    {
        [XmlEnum(Name = "Melee")] Melee,
        [XmlEnum(Name = "Fix")] Fix,
        [XmlEnum(Name = "Range")] Range,
    }

    [Serializable, Expandable]
    public class Monster
    {
        /// <summary>
        /// Name comes from the name attribute of the Monster element; every other field comes from
        /// a child element.
        /// </summary>
        [XmlAttribute("name"), Inspect] public string Name; //괴물의 이름   		
        [XmlElement, Inspect] public int Index;             //괴물의 인덱스   		
        [XmlElement, Inspect] public string prefabName;     //괴물의 프리팹이름
        [XmlElement, Inspect] public float Speed;           //괴물의 속도		
        [Inspect, XmlElement] public float StruckedTime;    //총을 맞았을 때 체력이 깍여서 어색한 시간
        [Inspect, XmlElement] public int Health;            //괴물의 HP		
        [XmlElement, Inspect] public float AttackAfterDelay;//공격 후 잠시 멈추는 시간
        [Inspect, XmlElement] public int Damage;            //괴물의 공격력		
        [XmlElement, Inspect] public int SkillLevel;        //괴물의 스킬레벨  
        [XmlElement("Type"), Inspect] public Type Type;     //괴물의 타입/ 

        [Inspect, XmlElement] public int Level;             //괴물의 레벨
        [Inspect, XmlElement] public float Scale;           //괴물의 스캐일
        [Inspect, XmlElement] public float Head;
        [Inspect, XmlElement] public float Upper;
        [Inspect, XmlElement] public float Lower;
        [XmlElement, Inspect] public float AttackLength;

        //패턴
        [XmlElement, Inspect] public float AP1_PreDelay;
        /// <summary>
        /// Together with AP1_PreDelay above, this starts three pattern slots, AP1 to AP3, each with
        /// the same eight fields; their condition and type enums belong to
        /// ZombieScript.AiPatternManager.
        /// </summary>
        [XmlElement, Inspect] public int AP1_Probaility;
        [XmlElement, Inspect] public ZombieScript.AiPatternManager.ActiveCondition AP1_Condition;
        [XmlElement, Inspect] public ZombieScript.AiPatternManager.ActiveType AP1_Type;
        [Inspect, XmlElement] public float AP1_Range;
        [Inspect, XmlElement] public float AP1_Duration;
        [Inspect, XmlElement] public float AP1_Value;
        [XmlElement, Inspect] public bool AP1_IsDestroy;
        [Inspect, XmlElement] public float AP2_PreDelay;
        [Inspect, XmlElement] public int AP2_Probaility;
        [Inspect, XmlElement] public ZombieScript.AiPatternManager.ActiveCondition AP2_Condition;
        [XmlElement, Inspect] public ZombieScript.AiPatternManager.ActiveType AP2_Type;
        [Inspect, XmlElement] public float AP2_Range;
        [XmlElement, Inspect] public float AP2_Duration;
        [XmlElement, Inspect] public float AP2_Value;
        [Inspect, XmlElement] public bool AP2_IsDestroy;
        [XmlElement, Inspect] public float AP3_PreDelay;
        [Inspect, XmlElement] public int AP3_Probaility;
        [Inspect, XmlElement] public ZombieScript.AiPatternManager.ActiveCondition AP3_Condition;
        [Inspect, XmlElement] public ZombieScript.AiPatternManager.ActiveType AP3_Type;
        [Inspect, XmlElement] public float AP3_Range;
        [Inspect, XmlElement] public float AP3_Duration;
        [XmlElement, Inspect] public float AP3_Value;
        [Inspect, XmlElement] public bool AP3_IsDestroy;

        [XmlElement, Inspect] public int DiedCreate1;
        [Inspect, XmlElement] public int DiedCreate2;
        [XmlElement, Inspect] public int DiedCreate3;
        [Inspect, XmlElement] public int DiedCreate4;
    }

    /// <summary>
    /// Nested inside MonsterTable, so it does not clash with MapTable's class of the same name; it
    /// matches MonsterCollection &gt; Monsters &gt; Monster.
    /// </summary>
    [Serializable, Expandable]
    [XmlRoot("MonsterCollection")]
    public class MonsterContainer
    {
        [XmlArray("Monsters")]
        [XmlArrayItem("Monster")]
        [Inspect]
        public List<Monster> tableMonsters = new List<Monster>();
    }

    [SerializeField, Inspect] 
    private MonsterContainer container;

    /// <summary>
    /// Not serialized, so it is null after the asset loads and is rebuilt on the first indexer
    /// call.
    /// </summary>
    private Dictionary<int, Monster> table;

    public Monster this[int index]
    {
        get
        {
            if (table == null)
            {
                ToDictionary();
            }

            // An unknown Index gives null.
            return table.ContainsKey(index) ? table[index] : null;
        }
    }

    /// <summary>
    /// Monster.Index values must be unique, because Dictionary.Add throws on a repeated key.
    /// </summary>
    public void ToDictionary()
    {
        table = new Dictionary<int, Monster>();
        foreach (var monster in container.tableMonsters)
        {
            table.Add(monster.Index, monster);
        }
    }

    public void LoadXml(string pathXml)
    {
        XmlSerializer xml = new XmlSerializer(typeof (MonsterContainer));
        using (FileStream stream = new FileStream(pathXml, FileMode.Open))
        {
            container = xml.Deserialize(stream) as MonsterContainer;
        }
    }
}
