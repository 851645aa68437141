/*
 * Loads shop rows from XML into a serialized container. Rows can be looked up by Index through a
 * lazily built dictionary, or filtered by their Type. Each ShopElement can also build and cache a
 * text listing its nonzero gold, diamond, bonus-diamond and energy rewards. Load errors are
 * swallowed, so a failed load leaves the previous container in place.
 */
using AdvancedInspector;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[AdvancedInspector]
public class ShopTable : ScriptableObject, ILoadXml
{
    [Inspect]
    [SerializeField]
    ShopContainer container;
    /// <summary>
    /// Not serialized. It stays null until ToDictionary runs, which the indexer triggers on first
    /// use. A later LoadXml does not clear it.
    /// </summary>
    Dictionary<int, ShopElement> table;

    public ShopTable()
    {
    }

    public enum Type
    {
        Gold = 0x0,
        Diamond = 0x1,
        Energy = 0x2,
        Package = 0x3,
        UpgradeTicket = 0x4,
    }
    public enum Condition
    {
        None = 0x0,
        Great = 0x1,
        Little = 0x2,
        Equal = 0x3,
    }
    [System.Serializable]
    [Expandable]
    public class ShopElement
    {
        [Inspect]
        public int Index = 0;
        [Inspect]
        public int ItemCode = 0;
        [Inspect]
        public Type Type;
        [Inspect]
        public int PriceGold = 0;
        [Inspect]
        public float PriceMoney = 0;
        [Inspect]
        public int PriceDiamond = 0;
        [Inspect]
        public int RewardGold = 0;
        [Inspect]
        public int RewardDiamond = 0;
        [Inspect]
        public int RewardBonusDiamond = 0;
        [Inspect]
        public int RewardEnergy = 0;
        [Inspect]
        public int RewardItem1 = 0;
        [Inspect]
        public int RewardItem2 = 0;
        [Inspect]
        public int RewardItem3 = 0;
        [Inspect]
        public int RewardItem4 = 0;
        [Inspect]
        public int RewardItem5 = 0;
        [Inspect]
        public int RewardItem6 = 0;

        [Inspect]
        public string Desc;
        [Inspect]
        public string Icon;
        [Inspect]
        public string DiscountRate;
        [Inspect]
        public string DisplayTime;

        /// <summary>
        /// Cache for GetRewardText. It is rebuilt only while it equals string.Empty.
        /// </summary>
        public string RewardText;

        /// <summary>
        /// Each reward appears only when above zero, as a space-padded label followed by its
        /// amount. For example, RewardGold 500 and RewardEnergy 5 with the others zero give the
        /// gold label, 500, the energy label and 5, joined together. The result is stored, so later
        /// calls return the same text even if reward fields change afterwards.
        /// </summary>
        public string GetRewardText()
        {
            var table = MonoSingletone<TableIndex>.Instance.tableWeapon;
            if (RewardText == string.Empty)
            {
                RewardText = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}",
                    RewardGold > 0 ? " 골드 " : string.Empty,
                    RewardGold > 0 ? RewardGold.ToString() : string.Empty,

                    RewardDiamond > 0 ? " 캐시 " : string.Empty,
                    RewardDiamond > 0 ? RewardDiamond.ToString() : string.Empty,

                    RewardBonusDiamond > 0 ? " 다이아 " : string.Empty,
                    RewardBonusDiamond > 0 ? RewardBonusDiamond.ToString() : string.Empty,

                    RewardEnergy > 0 ? " 에너지 " : string.Empty,
                    RewardEnergy > 0 ? RewardEnergy.ToString() : string.Empty);
            }
            return RewardText;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1} Gold:{2} Dia:{3} Energy:{4}", Index, Type, RewardGold, RewardDiamond, RewardEnergy);
        }
    }
    [System.Serializable]
    [Expandable]
    [XmlRoot("ShopElementsCollection")]
    public class ShopContainer
    {
        [Inspect]
        [SerializeField]
        [XmlArray("ShopElements")]
        [XmlArrayItem("ShopElement")]
        public List<ShopElement> datas = new List<ShopElement>();

        public override string ToString()
        {
            return string.Format("Total:{0} Count Items", datas.Count);
        }
    }

    /// <summary>
    /// Returns null instead of throwing when no row has the given Index.
    /// </summary>
    public ShopElement this[int key]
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
    /// A repeated Index makes Dictionary.Add throw. That leaves table holding only the rows before
    /// the duplicate.
    /// </summary>
    public void ToDictionary()
    {
        table = new Dictionary<int, ShopElement>();
        foreach (ShopElement data in container.datas)
        {
            table.Add(data.Index, data);
        }
    }

    /// <summary>
    /// Any exception is caught and ignored, whether from a missing file or malformed XML, so
    /// callers get no signal of failure. The container then keeps whatever it held before the call.
    /// </summary>
    public void LoadXml(string pathXml)
    {
        XmlSerializer ser = new XmlSerializer(typeof(ShopContainer));
        try
        { 
        using (FileStream stream = new FileStream(pathXml, FileMode.Open))
        {
            container = ser.Deserialize(stream) as ShopContainer;
        }
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Returns a new list of every row whose Type matches, in container order. If none match, the
    /// list is empty.
    /// </summary>
    public List<ShopElement> GetAchievementList(Type type)
    {
        return container.datas.FindAll(data => data.Type == type);
    }
}
