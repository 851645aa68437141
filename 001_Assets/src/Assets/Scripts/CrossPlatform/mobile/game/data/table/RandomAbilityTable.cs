/*
 * Holds a weighted pool of random weapon-slot abilities loaded from XML, and turns ability kinds
 * into display text and icon names. LoadXml deserializes a RandomAbilityContainer into container.
 * ToDictionary then copies each entry into the flat table as many times as its Repeat says, and
 * into one GroupClass per BuffKind. GetRandomOne draws from the whole flat list and
 * GetRandomGroupOne from a single kind's group, so an entry's odds grow with its Repeat. The
 * indexer rebuilds the lists from container when table is null, while the text and icon lookups
 * read fixed dictionaries and pass their keys through Convert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts;
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector]
public class RandomAbilityTable : ScriptableObject, ILoadXml
{
    /// <summary>
    /// Keys handed to Convert by GetAbilityText; a kind with no entry here makes the lookup throw
    /// KeyNotFoundException, which is why ClipAmount is remapped to FixClip before use.
    /// </summary>
    private Dictionary<Ability.Kind, string> kindString = new Dictionary<Ability.Kind, string>
    {
        {Ability.Kind.FixDamage, "UIL_WeaponSlot_FixDamageSpell"},
        {Ability.Kind.FixClip, "UIL_WeaponSlot_FixClipSpell"},
        {Ability.Kind.Reload, "UIL_WeaponSlot_ReloadSpell"},
        {Ability.Kind.Critical, "UIL_WeaponSlot_CriticalSpell"},
        {Ability.Kind.CriticalDamage, "UIL_WeaponSlot_CriticalDamageSpell"},
        {Ability.Kind.HeadshotDamage, "UIL_WeaponSlot_HeadshotDamageSpell"},
        {Ability.Kind.Damage, "UIL_WeaponSlot_DamageSpell"},
        {Ability.Kind.CoolTime, "UIL_WeaponSlot_CoolTimeSpell"},
        {Ability.Kind.RandomSlot, "UIL_WeaponSlot_RandomslotTimeSpell"},
    };

    /// <summary>
    /// Counterpart read by GetDefaultAbilityText; it covers the same kinds as kindString, so the
    /// same ClipAmount remapping applies.
    /// </summary>
    private Dictionary<Ability.Kind, string> defaultString = new Dictionary<Ability.Kind, string>
    {
        {Ability.Kind.FixDamage, "UIL_WeaponSlot_FixDamageDefault"},
        {Ability.Kind.FixClip, "UIL_WeaponSlot_FixClipDefault"},
        {Ability.Kind.Reload, "UIL_WeaponSlot_ReloadDefault"},
        {Ability.Kind.Critical, "UIL_WeaponSlot_CriticalDefault"},
        {Ability.Kind.CriticalDamage, "UIL_WeaponSlot_CriticalDamageDefault"},
        {Ability.Kind.HeadshotDamage, "UIL_WeaponSlot_HeadshotDamageDefault"},
        {Ability.Kind.Damage, "UIL_WeaponSlot_DamageDefault"},
        {Ability.Kind.CoolTime, "UIL_WeaponSlot_CoolTimeDefault"},
        {Ability.Kind.RandomSlot, "UIL_WeaponSlot_RandomSlotTimeDefault"},
    };

    /// <summary>
    /// Static, so one dictionary is shared by every instance; read by GetIconAbility, and several
    /// kinds map to the same icon name.
    /// </summary>
    static public Dictionary<Ability.Kind, string> mapIcons = new Dictionary<Ability.Kind, string>
    {
        { Ability.Kind.None, string.Empty }, 
        { Ability.Kind.FixDamage, "icon_partobject0" }, 
        { Ability.Kind.Critical, "icon_partobject1" }, 
        { Ability.Kind.Reload, "icon_partobject2" }, 
        { Ability.Kind.FixClip, "icon_partobject3" }, 
        { Ability.Kind.CriticalDamage, "icon_partobject0" }, 
        { Ability.Kind.HeadshotDamage, "icon_partobject0" }, 
        { Ability.Kind.Damage, "icon_partobject0" }, 
        { Ability.Kind.CoolTime, "icon_partobject0" }, 
        { Ability.Kind.RandomSlot, "icon_partobject6" }, 
    };

[Serializable , Expandable]
public class RandomAbilityElement
    {
        [Inspect] public Ability.Kind BuffKind;
        [Inspect] public float BuffValue;
        /// <summary>
        /// Weight of this entry: ToDictionary adds it this many times, so zero or a negative value
        /// leaves it out of every draw.
        /// </summary>
        [Inspect] public int Repeat;

        public override string ToString()
        {
            return string.Format("{0}:{1} {2}", BuffKind, BuffValue, Repeat);
        }
    }

    [Serializable,Expandable, XmlRoot("RandomAbilityCollection")]
    public class RandomAbilityContainer
    {
        /// <summary>
        /// Matches XML shaped as RandomAbilityCollection &gt; RandomAbilitys &gt; RandomAbility,
        /// one element per entry.
        /// </summary>
        [XmlArray("RandomAbilitys")]
        [Inspect, SerializeField]
        [XmlArrayItem("RandomAbility")]
        public List<RandomAbilityElement> datas = new List<RandomAbilityElement>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }

    [Serializable, Expandable]
    public class GroupClass
    {
        [Inspect] public Ability.Kind kind;
        [Inspect] public List<RandomAbilityElement> list = new List<RandomAbilityElement>();

        public RandomAbilityElement GetRandomOne()
        {
            if (list.Count < 1 || list == null)
            {
                return null;
            }

            // Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to
            // list.Count - 1; with list [A, A, B], A comes back two times in three.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }

    [Inspect, SerializeField]
    private RandomAbilityContainer container;

    /// <summary>
    /// Flat draw list filled by ToDictionary; it is serialized with the asset, so a built list is
    /// kept without reading the XML again.
    /// </summary>
    [SerializeField, Inspect]
    private List<RandomAbilityElement> table;

    [Inspect, SerializeField] private List<GroupClass> tableGroup = new List<GroupClass>();

    public int Count { get { return table.Count; } }
    /// <summary>
    /// Builds the lists on first use when table is null; a key at or past Count yields null rather
    /// than an exception.
    /// </summary>
    public RandomAbilityElement this[int key]
    {
        get
        {
            if (table == null)
            {
                ToDictionary();
            }
            
            if (key < table.Count)
            {
                return table[key];
            }

            return null;
        }
    }

    /// <summary>
    /// Draws uniformly over the expanded table, so an entry with Repeat 3 is three times as likely
    /// as one with Repeat 1.
    /// </summary>
    public RandomAbilityElement GetRandomOne()
    {
        var index  = UnityEngine.Random.Range(0, Count);
        return table[index];
    }

    public RandomAbilityElement GetRandomGroupOne(Ability.Kind kindOne)
    {
        // Only the first group of that kind is found, and ToDictionary creates one per kind. A
        // kind with no group gives null, and so does a kind whose entries all had Repeat 0,
        // because its group exists but its list is empty.
        var groupOne = tableGroup.Find(d => d.kind == kindOne);
        if (groupOne == null)
        {
            return null;
        }
        return groupOne.GetRandomOne();
    }

    public string GetDefaultAbilityText(Ability.Kind kind)
    {
        // ClipAmount has no entry of its own in defaultString, so it shares FixClip's text.
        if (kind == Ability.Kind.ClipAmount)
        {
            kind = Ability.Kind.FixClip;
        }
        return defaultString[kind].Convert();
    }

    public string GetAbilityText(Ability.Kind kind)
    {
        if (kind == Ability.Kind.ClipAmount)
        {
            kind = Ability.Kind.FixClip;
        }
        return kindString[kind].Convert();
    }

    public string GetIconAbility(Ability.Kind kind)
    {
        if (kind == Ability.Kind.ClipAmount)
        {
            kind = Ability.Kind.FixClip;
        }
        return mapIcons[kind].Convert();
    }

    public string GetAbilityDataText(Ability.Kind kind, float data)
    {
        // Kinds shown as percentages use data times 100 truncated toward zero, so 0.25 becomes 25
        // and 0.259 also becomes 25; the other kinds show data itself truncated to an int. Kinds
        // without a case here return an empty string.
        int percent = (int) (data*100);
        switch (kind)
        {
            case Ability.Kind.HealthPoint:
                return string.Format("UIL_WeaponSlot_HealthPoint".Convert(), (int)data);
            case Ability.Kind.Accuracy:
                return string.Format("UIL_WeaponSlot_Accuracy".Convert(), (int)data);
            case Ability.Kind.Recovery:
                return string.Format("UIL_WeaponSlot_Recovery".Convert(), (int)data);
            case Ability.Kind.Damage:
                return string.Format("UIL_WeaponSlot_Damage".Convert(), percent);
                case Ability.Kind.Critical:
                return string.Format("UIL_WeaponSlot_Critical".Convert(), percent);
            case Ability.Kind.CoolTime:
                return string.Format("UIL_WeaponSlot_CoolTime".Convert(), percent);
            case Ability.Kind.ObstructBullet:
                return string.Format("UIL_WeaponSlot_ObstructBullet".Convert(), (int)data);
            case Ability.Kind.SlowBullet:
                return string.Format("UIL_WeaponSlot_SlowBullet".Convert(), (int)data);
            case Ability.Kind.ThroughBullet:
                return string.Format("UIL_WeaponSlot_ThroughBullet".Convert(), (int)data);
            case Ability.Kind.CriticalDamage:
                return string.Format("UIL_WeaponSlot_CriticalDamage".Convert(), percent);
            case Ability.Kind.HeadshotDamage:
                return string.Format("UIL_WeaponSlot_HeadshotDamage".Convert(), percent);
            case Ability.Kind.ClipAmount:
                return string.Format("UIL_WeaponSlot_ClipAmount".Convert(), percent);
            case Ability.Kind.Defense:
                return string.Format("UIL_WeaponSlot_Defense".Convert(), percent);
            case Ability.Kind.FixDamage:
                return string.Format("UIL_WeaponSlot_FixDamage".Convert(), (int)data);
            case Ability.Kind.FixClip:
                return string.Format("UIL_WeaponSlot_FixClip".Convert(), (int)data);
            case Ability.Kind.Reload:
                return string.Format("UIL_WeaponSlot_Reload".Convert(), percent);
            case Ability.Kind.HealthPointRate:
                return string.Format("UIL_WeaponSlot_HealthPointRate".Convert(), percent);

        }
        return string.Empty;
    }

    /// <summary>
    /// Replaces table and tableGroup with new lists on every call, so calling it twice never
    /// doubles the entries. Example: entries A (Repeat 2) and B (Repeat 1) of the same kind give
    /// table [A, A, B] and one group whose list is also [A, A, B]. Each slot holds the same object
    /// reference, not a copy.
    /// </summary>
    public void ToDictionary()
    {
        table = new List<RandomAbilityElement>();
        tableGroup = new List<GroupClass>();

        foreach (var data in container.datas)
        {
            // Groups are created in the order in which each BuffKind first appears in the XML.
            var group = tableGroup.Find(d => d.kind == data.BuffKind);
            if (group == null)
            {
                group = new GroupClass();
                group.kind = data.BuffKind;
                tableGroup.Add(group);
            }
            for (int i = 0; i < data.Repeat; i++)
            {
                table.Add(data);
                group.list.Add(data);
            }

        }
    }

    /// <summary>
    /// Any exception while opening or deserializing the file is caught and ignored, so container
    /// keeps its previous value; ToDictionary runs in either case.
    /// </summary>
    public void LoadXml(string pathXml)
    {
        XmlSerializer xml = new XmlSerializer(typeof(RandomAbilityContainer));
        try
        {
            using (FileStream stream = new FileStream(pathXml, FileMode.Open))
            {
                container = xml.Deserialize(stream) as RandomAbilityContainer;
            }

        }
        catch (Exception)
        {
        }
        ToDictionary();
    }

}
