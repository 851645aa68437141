using AdvancedInspector;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

#if SKILLKIND_TABLE_COPY // stays out: Table/Common/common/SkillKind.cs is the SkillKind every caller uses
public enum SkillKind
{
    None = 0x0,
    Critical = 0x3001,
    Crips,
    Poison,
    DamageUp = 0x3004,
    WeaponUp,
    HpUp,
    AimingDown,
    ReloadUp,
    RateOfFire,
    RecoilDown,
    DropGold = 0x3100,

    ComboKill = 0x3050,
    Headshot,
    PowerRunner,
    QuickReload,
    Boomer,
    Distortion,
    Shutter,
    PhantomCloak,


    SkillActiveCapsule = 0x4000,
    SkillActiveCoke,
    SkillActiveWonder,
    SkillActiveShocker,
    SkillActiveTurbo,
}
#endif

[AdvancedInspector]
public class SkillTable : ScriptableObject, ILoadXml
{
    [SerializeField]
    [Inspect]
    SkillGroupContainer container;
    [SerializeField]
    SkillAbilityContainer containerAbility;
    Dictionary<SkillKind, SkillDataGroup> table;

    public SkillTable()
    {
    }

    [System.Serializable]
    [Expandable]
    public class SkillDataGroup
    {
        [XmlElement("Kind")]
        [Inspect]
        public SkillKind kind = 0;
        [XmlElement("Title")]
        [Inspect]
        public string nameTitle = string.Empty;
        [XmlElement("Desc")]
        [Inspect]
        public string skillDesc = string.Empty;
        [XmlElement("DescParam")]
        [Inspect]
        public string skillParamDesc = string.Empty;
        [XmlElement("IconName")]
        [Inspect]
        public string nameSprite = string.Empty;
        [Inspect]
        public List<SkillDataElement> listSkill = new List<SkillDataElement>();

        public SkillDataElement this[int index]
        {
            get
            {
                return listSkill[index];
            }
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2} ", kind, nameTitle, listSkill.Count);
        }
    }
    [System.Serializable]
    [Expandable]
    public class SkillDataElement
    {
        [XmlElement("Kind")]
        [Inspect]
        public SkillKind kind = 0;
        [XmlElement("Level")]
        [Inspect]
        public int index = 0;
        [XmlElement("Value")]
        [Inspect]
        public float value = 0.0f;
        [XmlElement("SecondValue")]
        [Inspect]
        public float secondValue = 0.0f;
        [XmlElement("Count")]
        [Inspect]
        public int count = 0;
        [XmlElement("Cool")]
        [Inspect]
        public float timeCool = 0.0f;
        [XmlElement("Duration")]
        [Inspect]
        public float timeDuration = 0.0f;
        [XmlElement("Price")]
        [Inspect]
        public int price = 0;
        [XmlElement("CashPrice")]
        [Inspect]
        public int cashPrice = 0;

        [XmlElement("LimitOpenGroup")]
        [Inspect]
        public int LimitOpenGroup = 0;
        [XmlElement("LimitLevel")]
        [Inspect]
        public int LimitLevel = 0;
        [XmlElement("LimitOpenrate")]
        [Inspect]
        public int LimitOpenrate = 0;

        InstanceId internalId = new InstanceId();
        public int instanceId { get { return internalId.Id; } }
        public void generateId()
        {
            internalId.IncId();
        }
        public override string ToString()
        {
            return string.Format("value:{0},{1} count:{2} duration:{3}", value, secondValue, count, timeDuration);
        }
    }
    [System.Serializable]
    [Expandable]
    [XmlRoot("SkillCollection")]
    public class SkillGroupContainer
    {
        [Inspect]
        [XmlArray("Skills")]
        [XmlArrayItem("Skill")]
        public List<SkillDataGroup> tableGroup = new List<SkillDataGroup>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", tableGroup.Count);
        }
    }

    [System.Serializable]
    [Expandable]
    [XmlRoot("SkillAbilityCollection")]
    public class SkillAbilityContainer
    {
        [XmlArray("SkillAbilitys")]
        [XmlArrayItem("SkillAbility")]
        [Inspect]
        public List<SkillDataElement> tableSkillAbilitys = new List<SkillDataElement>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", tableSkillAbilitys.Count);
        }
    }
    public SkillDataGroup this[SkillKind Key]
    {
        get
        {
            if (table == null)
            {
                ToDictionary();
            }
            if (table.ContainsKey(Key))
            {
                return table[Key];
            }
            return null;
        }
    }

    public void ToDictionary()
    {
        table = new Dictionary<SkillKind, SkillDataGroup>();
        foreach (SkillDataGroup data in container.tableGroup)
        {
            table.Add(data.kind, data);
        }
    }

    public void LoadXml(string pathXml)
    {
        XmlSerializer ser = new XmlSerializer(typeof(SkillGroupContainer));
        using (FileStream stream = new FileStream(pathXml, FileMode.Open))
        {
            container = ser.Deserialize(stream) as SkillGroupContainer;
        }
    }

    public void LoadXmlAbility(string pathAbility)
    {
        XmlSerializer ser = new XmlSerializer(typeof(SkillAbilityContainer));
        SkillDataElement[] arrabilityList = new SkillDataElement[30];

        foreach (SkillDataGroup data in container.tableGroup)
        {
            data.listSkill.AddRange(arrabilityList);
        }

        using (FileStream stream = new FileStream(pathAbility, FileMode.Open))
        {
            containerAbility = ser.Deserialize(stream) as SkillAbilityContainer;
        }

        foreach (var data in containerAbility.tableSkillAbilitys)
        {

            var ability = data;
            var group = container.tableGroup.Find(data2 => data2.kind == ability.kind);
            if (group != null)
            {
                group.listSkill[ability.index] = ability;
            }
        }
    }
}

public class InstanceId
{
    public int Id;
    static int globalId = 0;
    public void IncId()
    {
        Id = globalId++;
    }
}
