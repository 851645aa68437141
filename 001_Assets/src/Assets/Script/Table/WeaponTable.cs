/*
 * Holds weapon definitions loaded from XML in a ScriptableObject. LoadXml deserializes the weapon
 * list. LoadXmlAbility must run after it: it gives each weapon 30 empty ability slots,
 * deserializes the ability file and puts each ability at its level index on the matching weapon.
 * It then reads each weapon's kind from its prefab. The indexer builds a lookup by indexId lazily
 * on first use and returns null for unknown keys.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using AdvancedInspector;

[AdvancedInspector]
public class WeaponTable : ScriptableObject, ILoadXml {

    [SerializeField, Inspect]
    WeaponInfoContainer container = null;

    [SerializeField]
    WeaponAbilityContainer containerAbility = null;

    /// <summary>
    /// The dictionary is built only on first access, so weapons loaded afterwards are not found
    /// until ToDictionary is called again.
    /// </summary>
    public WeaponInfo this[int Key] {
        get {
            if(table == null) ToDictionary();
            if(table.ContainsKey(Key)) return table[Key];
            return null;
        }
    }

    [System.Serializable, Expandable]
    public class WeaponInfo {
        [Inspect, XmlElement("Name")]
        public string nameId = null;

        [Inspect, XmlElement("Index")]
        public int indexId = 0;

        [XmlElement("Desc"), Inspect]
        public string textDesc = null;

        [Inspect, XmlElement("PrefabName")]
        public string namePrefab = null;

        [Inspect, XmlElement("IconName")]
        public string nameIcon = null;

        [Inspect, XmlElement("Price")]
        public int price = 0;

        [Inspect, XmlElement("Cash")]
        public int cash = 0;

        [Inspect, XmlElement("WeaponType")]
        public int typeWeapon = 0; // 3 :low 4:tops

        [Inspect, XmlElement("LimitOpenGroup")]
        public int LimitOpenGroup = 0;

        [XmlElement("LimitLevel"), Inspect]
        public int LimitLevel = 0;

        [XmlElement("LimitOpenrate"), Inspect]
        public int LimitOpenrate = 0;

        [XmlElement("abilityKind1"), Inspect]
        public Ability.Kind abilityKind1 = Ability.Kind.None;

        [XmlElement("abilityKind2"), Inspect]
        public Ability.Kind abilityKind2 = Ability.Kind.None;

        [XmlElement("abilityKind3"), Inspect]
        public Ability.Kind abilityKind3 = Ability.Kind.None;

        [XmlElement("abilityKind4"), Inspect]
        public Ability.Kind abilityKind4 = Ability.Kind.None;


        [Inspect, XmlElement("MaxUpgradeLevel")]
        public int MaxUpgradeLevel = 0;  //!< 무기 최대 업그레이드 수치  
         
        /// <summary>
        /// Filled by LoadXmlAbility and indexed by ability level, not by XML order.
        /// </summary>
        [Inspect]
        public List<GunTableAbility> abilitys = new List<GunTableAbility>(30);

        /// <summary>
        /// Not read from XML; LoadXmlAbility copies it from the weapon's prefab.
        /// </summary>
        [Inspect]
        public WeaponScript.WeaponType kindWeapon;

        public override string ToString() {
            return string.Format("Id:{0} Name:{1} Prefab:{2}", indexId, nameId, namePrefab);
        }
    }
    [System.Serializable, Expandable, XmlRoot("WeaponCollection")]
    public class WeaponInfoContainer {
        [XmlArray("Weapons"), Inspect, XmlArrayItem("Weapon")]
        public List<WeaponInfo> tableString = new List<WeaponInfo>();

        public override string ToString() {
            return string.Format("Total:{0} Count Items", tableString.Count);
        }
    }


    [System.Serializable, XmlRoot("WeaponAbilityCollection"), Expandable]
    public class WeaponAbilityContainer {
        [XmlArray("WeaponAbilitys"), Inspect, XmlArrayItem("WeaponAbility")]
        public List<GunTableAbility> tableGunAbilitys = new List<GunTableAbility>();

        public override string ToString() {
            return string.Format("Total:{0} Count Items", tableGunAbilitys.Count);
        }
    }

    private Dictionary<int, WeaponInfo> table;

    /// <summary>
    /// Rebuilds the lookup from scratch; Dictionary.Add throws ArgumentException if two weapons
    /// share an indexId.
    /// </summary>
    public void ToDictionary() {
        table = new Dictionary<int, WeaponInfo>();
        foreach(var data in container.tableString) {
            table.Add(data.indexId, data);
        }
    }

    /// <summary>
    /// Projects each WeaponInfo to its indexId for the ConvertAll call in TotalWeapons.
    /// </summary>
    static System.Converter<WeaponInfo, int> lu = delegate(WeaponInfo data) {
        return data.indexId;
    };

    /// <summary>
    /// Returns the indexIds in container order; ConvertAll's result replaces the initial empty
    /// list.
    /// </summary>
    public List<int> TotalWeapons() {
        List<int> lists = new List<int>();
        lists = container.tableString.ConvertAll<int>(lu);
        return lists;
    }

    /// <summary>
    /// Replaces the whole container, so ability slots and kinds set earlier are lost, and a lookup
    /// already built keeps pointing at the old entries.
    /// </summary>
    public void LoadXml(string pathXml) {
        XmlSerializer serializer = new XmlSerializer(typeof(WeaponInfoContainer));
        using (var stream = new FileStream(pathXml, FileMode.Open)) {
            container = serializer.Deserialize(stream) as WeaponInfoContainer;
        }
    }

    public void LoadXmlAbility(string pathAbility) {
        XmlSerializer serializer = new XmlSerializer(typeof(WeaponAbilityContainer));
        // Each call appends 30 null slots to every weapon, so levels 0 to 29 are addressable after
        // the first call, and a second call leaves 60 slots.
        GunTableAbility[] pp = new GunTableAbility[30];
        foreach(WeaponInfo kk in container.tableString) {
            kk.abilitys.AddRange(pp);
        }

        using (var stream = new FileStream(pathAbility, FileMode.Open)) {
            containerAbility = serializer.Deserialize(stream) as WeaponAbilityContainer;
        }

        
        {
            GunTableAbility pppee;
            foreach(GunTableAbility ability in containerAbility.tableGunAbilitys) {
                pppee = ability;
                // pppee holds the current ability for the anonymous method. Find picks the first
                // weapon whose indexId equals indexGun, abilities for unknown guns are skipped,
                // and a levelAbility outside the padded range throws ArgumentOutOfRangeException.
                WeaponInfo k = container.tableString.Find(delegate(WeaponInfo data) {
                    return data.indexId == pppee.indexGun;
                });
                if(k != null) {
                    k.abilitys[pppee.levelAbility] = pppee;
                }
            }
        }

        foreach(WeaponInfo i in container.tableString) {
            // The kind comes from the WeaponScript on the prefab under Resources/Guns; when no
            // prefab loads, the weapon falls back to Pistol.
            GameObject gtPtr =Resources.Load("Guns/"+i.namePrefab) as GameObject; 
            if(gtPtr!=null) {

                i.kindWeapon = gtPtr.GetComponent<WeaponScript>().WeaponKind;
            }
            else
            {
                i.kindWeapon = WeaponScript.WeaponType.Pistol;
            }

        }
    }
}
