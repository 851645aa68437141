/*
 * Holds achievement definitions loaded from an XML file into a serialized container, and answers
 * queries on them by type or by index. LoadXml deserializes the container and then runs Parse on
 * each entry, which turns the free-text Property into typed weapon, zombie or hit-point values.
 * Lookups by index go through a dictionary that is built from the container on first use, so it
 * reflects whatever the container held at that moment. Each entry can also format its own reward
 * text and a short debug label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AdvancedInspector;
using System;
using System.IO;

/// <summary>
/// Achievements table.
/// </summary>
[AdvancedInspector]
public class AchievementsTable : ScriptableObject, ILoadXml
{
    /// <summary>
    /// One achievement row filled by the XML serializer; WeaponType, ZombieType and HitPoint can
    /// afterwards be overwritten from Property by Parse.
    /// </summary>
    [System.Serializable]
    [Expandable]
    public class Achievements
    {
        /// <summary>
        /// General
        /// </summary>
        [Inspect]
        public int Index;
        [Inspect]
        public AchievementsTable.Type Type = AchievementsTable.Type.Stage;
        [Inspect]
        public int MapNumber;
        [Inspect]
        public int Level;

        /// <summary>
        /// Action
        /// </summary>
        [Inspect]
        public Action Action;
        /// <summary>
        /// Condition
        /// </summary>
        [Inspect]
        public Condition Condition;
        [Inspect]
        public string Property;
        [Inspect]
        public WeaponScript.WeaponType WeaponType;
        [Inspect]
        public ZombieBase.ZombieType ZombieType;
        [Inspect]
        public HitPoint.eHitPoint HitPoint;
        [Inspect]
        public int Value;

        /// <summary>
        /// Reward
        /// </summary>
        [Inspect]
        public int RewardGold;
        [Inspect]
        public int RewardCash;
        [Inspect]
        public int RewardItem;
        [Inspect]
        public int RewardExp;
        
        /// <summary>
        /// Google
        /// </summary>
        [Inspect]
        public string GoogleCode;
        [Inspect]
        public string Desc;

        [Inspect]
        public string Icon;

        [Inspect]
        public int PreAchive;
        [Inspect]
        public int NextAchive;

        public string RewardText;
        public void Parse()
        {
            if (Property == null)
            {
                return;
            }
            // Property is tested against all three enums independently, so a name defined in more
            // than one of them sets each matching field, and a name in none leaves all three
            // unchanged. Matching uses the exact, case-sensitive member name.
            if (Enum.IsDefined(typeof(WeaponScript.WeaponType), Property))
            {
                WeaponType = (WeaponScript.WeaponType)Enum.Parse(typeof(WeaponScript.WeaponType), Property);
            }
            if (Enum.IsDefined(typeof(ZombieBase.ZombieType), Property))
            {
                ZombieType = (ZombieBase.ZombieType)Enum.Parse(typeof(ZombieBase.ZombieType), Property);
            }
            if (Enum.IsDefined(typeof(HitPoint.eHitPoint), Property))
            {
                HitPoint = (HitPoint.eHitPoint)Enum.Parse(typeof(HitPoint.eHitPoint), Property);
            }
        }
        /// <summary>
        /// Builds the reward text once and caches it in RewardText; the build runs only while
        /// RewardText equals the empty string. Each reward above zero adds its label and then its
        /// amount, and the item reward is shown by its weapon table nameId. For example, RewardGold
        /// 100 and RewardExp 50 yield the gold label, 100, the experience label and 50.
        /// </summary>
        public string GetRewardText()
        {
            var weaponTable = MonoSingletone<TableIndex>.Instance.tableWeapon;
            if (RewardText == string.Empty)
            {
                RewardText = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
                   RewardGold > 0 ? " 골드 " : string.Empty,
                   RewardGold > 0 ? RewardGold.ToString() : string.Empty,
                   RewardCash > 0 ? " 캐시 " : string.Empty,
                   RewardCash > 0 ? RewardCash.ToString() : string.Empty,
                   RewardItem > 0 ? " 아이템 " : string.Empty,
                   RewardItem > 0 ? weaponTable[RewardItem].nameId : string.Empty,
                   RewardExp > 0 ? " 경험치 " : string.Empty,
                   RewardExp > 0 ? RewardExp.ToString() : string.Empty);
            }
            return RewardText;
        }
        /// <summary>
        /// Label ordered as index, then the map number in parentheses for Stage rows only, then
        /// type and action: index 5, Stage, map 3 and ClearStage give "5:(3)Stage:ClearStage ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{3}{1}:{2} ", Index,
                Type, Action,
                Type == Type.Stage ? "(" + MapNumber.ToString() + ")" : string.Empty);
        }
    }
    /// <summary>
    /// Achievements
    /// </summary>
    [SerializeField]
    [Inspect]
    private AchievementsTable.AchievementsContainer container;

    /// <summary>
    /// Index-keyed lookup that stays null until ToDictionary runs; the indexer builds it on first
    /// access.
    /// </summary>
    Dictionary<int, Achievements> m_Table;
    public List<Achievements> GetAchievementList(Type type)
    {
        // FindAll returns a new list in container order, which is empty when no row has this type.
        return container.datas.FindAll(data => data.Type == type);
    }
    public List<int> GetAchievementIndexList(Type type)
    {
        // Applies the same filter as GetAchievementList, then projects each row to its Index.
        return container.datas.FindAll(data => data.Type == type).ConvertAll(data => data.Index);
    }

    /// <summary>
    /// Returns null for an unknown index rather than throwing.
    /// </summary>
    public Achievements this[int key]
    {
        get
        {
            if (m_Table == null)
            {
                ToDictionary();
            }
            if (m_Table.ContainsKey(key))
            {
                return m_Table[key];
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 테이블 로딩완료 후 딕셔너리로 변환합니다.
    /// </summary>
    public void ToDictionary()
    {
        // Replaces any previous dictionary with one built from the current container, so it must
        // be called again after LoadXml to see newly loaded rows. Dictionary.Add throws on a
        // duplicate key, so every row's Index must be unique.
        m_Table = new Dictionary<int, Achievements>();
        foreach (Achievements data in container.datas)
        {
            m_Table.Add(data.Index, data);
        }
    }

    /// <summary>
    /// Xml에서 데이터를 로딩합니다.
    /// </summary>
    public void LoadXml(string pathXml)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(AchievementsContainer));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // DTDs are refused and no external resources are resolved, so the reader processes only
        // the document's own content.
        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
        readerSettings.XmlResolver = null;
        // Any failure, such as a missing file or malformed XML, is swallowed; the container then
        // keeps its previous value, which is null if nothing was ever loaded.
        try
        {
            using (FileStream fileStream = new FileStream(pathXml, FileMode.Open))
            using (XmlReader xmlReader = XmlReader.Create(fileStream, readerSettings))
            {
                container = xmlSerializer.Deserialize(xmlReader) as AchievementsContainer;
            }
        }
        catch (Exception)
        {

        }
        // With no container there are no rows to parse, so loading ends here.
        if (container == null)
        {
            return;
        }
        foreach (var data in container.datas)
        {
            data.Parse();
        }
    }

    /// <summary>
    /// XML shape: an AchievementsTableCollection root holds an Achievements element, and each of
    /// its Achievement children becomes one row of datas.
    /// </summary>
    [Serializable]
    [Expandable]
    [XmlRoot("AchievementsTableCollection")]
    public class AchievementsContainer
    {
        [SerializeField]
        [XmlArray("Achievements")]
        [XmlArrayItem("Achievement")]
        [Inspect]
        public List<Achievements> datas = new List<Achievements>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }

    public enum Action
    {
        NewClearStage = 0,
        ClearStage = 1,
        HitPoint = 2,
        WeaponKill = 3,
        MonsterKill = 4,
        BarrelKill = 5,
        SpendTime = 6,
        ReachLevel = 7,
        FullUpgradeWeapon = 8,
        FullUpgradeSkill = 9,
        HitPointKill = 10,
    }

    public enum Condition
    {
        None = 0,
        Great = 1,
        Little = 2,
        Equal = 3,
    }

    public enum Type
    {
        Stage = 0,
        Day = 1,
        Global = 2,
        None = -1,
    }
}
