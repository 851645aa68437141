/*
 * Keeps per-player records as dictionaries keyed by enum values or gun indexes, and moves them
 * between memory, XML elements, a compact binary blob and PlayerPrefs. The enum-keyed and gun
 * records carry a Key value that RefreshKey recomputes after writes (a sum of values, string
 * lengths or gun indexes); KeySave and KeyLoad store it in PlayerPrefs apart from the data. For
 * the binary path, Save or ByteSave must run first: it builds the blob in a MemoryStream the
 * object holds, WriteSaveData later copies it out with an Int16 length prefix, and the matching
 * Restore method reads that layout back. RecordGameData adds game counters and lookup maps on top
 * of the int record and hands out a read-only view that shares its dictionary.
 */
using AdvancedInspector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Stores one int per member of enum T. Reset creates an entry for every member, and the save, pref
/// and Key methods index the dictionary by every member, so a dictionary assigned through the
/// Dictionary setter must contain them all.
/// </summary>
[System.Serializable]
[Expandable]
public class RecordEnumDataInt<T> : RecordBase
{
    /// <summary>
    /// Four 32-bit masks give 128 flag bits, so member numeric values must lie in 0..127 wherever a
    /// mask is consulted. The binary header is one count byte plus these four ints, which is 17
    /// bytes.
    /// </summary>
    private const int eMAX_ZERO_BITS_VAR = 4;

    private int key;
    /// <summary>
    /// Holds the blob built by the last Save or ByteSave call. It stays null until then, and in
    /// that case WriteSaveData writes only a zero length.
    /// </summary>
    private MemoryStream m_kStream = null;

    /// <summary>
    /// Used as the XML element name and inside the PlayerPrefs name for Key.
    /// </summary>
    protected string prefixName = "Sample";
    protected string prefixName_SaveData = "Sample";

    protected Dictionary<T, int> internaldata = new Dictionary<T, int>();

    #region InterFace
    public int Key
    {
        get
        {
            return key;
        }

        set
        {
            key = value;
        }
    }
    public string PrefixName
    {
        get
        {
            return prefixName;
        }
    }
    #endregion

    #region Inspect_Front
    /// <summary>
    /// Exposes the live dictionary. Assigning replaces it outright, so anything holding the old
    /// reference, such as RecordGameData.Interface, keeps reading the old one.
    /// </summary>
    [Inspect]
    public Dictionary<T, int> Dictionary
    {
        get
        {
            return internaldata;
        }

        set
        {
            internaldata = value;
        }
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Reads the child element named by PrefixName; if there is none, nothing changes. Otherwise it
    /// zeroes everything, then requires a KEY attribute, which is read rather than recomputed. Each
    /// member takes its attribute value when present. A member without an attribute ends at 0
    /// either way: it is set explicitly when its ZERO_VALUE bit is flagged and is otherwise left at
    /// 0 from Reset.
    /// </summary>
    public void Load(XmlNode kRootElement, int iDummy = -1)
    {
        XmlElement rootElement = kRootElement[PrefixName];

        if (null == rootElement)
            return;

        Reset();

        XmlAttribute attrib = rootElement.GetAttributeNode("KEY");
        key = Convert.ToInt32(attrib.Value);

        // A mask stays 0 when its ZERO_VALUE attribute is missing, because Save writes only the
        // nonzero masks.
        int[] ZeroBits = new int[eMAX_ZERO_BITS_VAR];

        for (int h = 0; h < ZeroBits.Length; h++)
        {
            string keyName = "ZERO_VALUE" + h.ToString();

            attrib = rootElement.GetAttributeNode(keyName);

            if (null != attrib)
                ZeroBits[h] = Convert.ToInt32(attrib.Value);
        }

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            String name = eType.ToString();

            int value = 0;

            if (rootElement.HasAttribute(name))
            {
                attrib = rootElement.GetAttributeNode(name);
                value = Convert.ToInt32(attrib.Value);
            }
            else
            {
                // Example: member value 37 gives idx 1 and bitIdx 5, so its flag is bit 32 of
                // ZeroBits[1]. A value of 128 or more would index past the array.
                int typeNum = Convert.ToInt32(eType);

                int idx = typeNum / 32;
                int bitIdx = typeNum % 32;

                if ((ZeroBits[idx] & (1 << bitIdx)) != 0)
                    value = 0;
                else
                    continue;
            }

            if (internaldata.ContainsKey(eType))
            {
                internaldata[eType] = value;
            }
            else
            {
                internaldata.Add(eType, value);
            }

        }
    }

    /// <summary>
    /// Refills the same dictionary instance with a 0 for every member, so views sharing the
    /// reference stay valid.
    /// </summary>
    public void Reset()
    {
        internaldata.Clear();

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            internaldata.Add(eType, 0);
        }
    }

    /// <summary>
    /// Copies out the blob from the last Save or ByteSave as an Int16 length followed by the bytes.
    /// Example: three nonzero values saved by Save give 17 + 12 = 29, so it writes 29 and then 29
    /// bytes. The length is cast to Int16.
    /// </summary>
    public void WriteSaveData(BinaryWriter kWriter)
    {
        if (null == m_kStream)
        {
            kWriter.Write((Int16)0);
            return;
        }

        byte[] kSaveData = m_kStream.ToArray();
        Int16 sLength = (Int16)kSaveData.Length;

        kWriter.Write(sLength);

        if (0 < sLength)
        {
            kWriter.Write(kSaveData);
        }
    }

    /// <summary>
    /// Reads what WriteSaveData wrote after Save. With a zero length it consumes only two bytes and
    /// leaves every member at 0. Otherwise it reads the count byte and the four masks, then walks
    /// the members in Enum.GetValues order, the same order Save used, taking one Int32 for each
    /// member whose bit is clear until count runs out. The length is not used to bound these reads.
    /// </summary>
    public void RestoreSaveData(BinaryReader kReader)
    {
        Reset();

        Int16 sLength = kReader.ReadInt16();

        if (0 < sLength)
        {
            byte count = (byte)kReader.ReadByte();


            int[] ZeroBits = new int[eMAX_ZERO_BITS_VAR];

            for (int h = 0; h < ZeroBits.Length; h++)
            {
                ZeroBits[h] = kReader.ReadInt32();
            }

            foreach (T eType in Enum.GetValues(typeof(T)))
            {
                int typeNum = Convert.ToInt32(eType);
                int idx = typeNum / 32;
                int bitIdx = typeNum % 32;
                int iValue = 0;

                // A clear bit means Save wrote a value for this member; count keeps the loop from
                // reading beyond the values present.
                if ((ZeroBits[idx] & (1 << bitIdx)) == 0 && count > 0)
                {
                    iValue = kReader.ReadInt32();

                    count--;
                }

                if (internaldata.ContainsKey(eType))
                {
                    internaldata[eType] = iValue;
                }
                else
                {
                    internaldata.Add(eType, iValue);
                }
            }
        }
    }
    /// <summary>
    /// Same layout as RestoreSaveData but for ByteSave output: each stored value is one byte, so
    /// restored values fall in 0..255.
    /// </summary>
    public void RestoreByteSaveData(BinaryReader kReader)
    {
        Reset();

        Int16 sLength = kReader.ReadInt16();

        if (0 < sLength)
        {
            byte count = (byte)kReader.ReadByte();


            int[] ZeroBits = new int[eMAX_ZERO_BITS_VAR];

            for (int h = 0; h < ZeroBits.Length; h++)
            {
                ZeroBits[h] = kReader.ReadInt32();
            }

            foreach (T eType in Enum.GetValues(typeof(T)))
            {
                int typeNum = Convert.ToInt32(eType);
                int idx = typeNum / 32;
                int bitIdx = typeNum % 32;
                int iValue = 0;

                if ((ZeroBits[idx] & (1 << bitIdx)) == 0 && count > 0)
                {
                    iValue = kReader.ReadByte();

                    count--;
                }

                if (internaldata.ContainsKey(eType))
                {
                    internaldata[eType] = iValue;
                }
                else
                {
                    internaldata.Add(eType, iValue);
                }
            }
        }
    }

    /// <summary>
    /// Loads every member from PlayerPrefs under the GetUserID string followed by the member name,
    /// defaulting to 0 for missing keys.
    /// </summary>
    public void PrefLoad()
    {
        Reset();
        string userKey = AObsanorPlatform.R().GetUserID();
        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            internaldata[eType] = PlayerPrefs.GetInt(userKey + eType.ToString(), 0);
        }
    }
    /// <summary>
    /// Loads the same keys as PrefLoad only when the stored CurDay stamp equals today's stamp. With
    /// no stamp, or a stamp from a different day, every member stays 0 from Reset.
    /// </summary>
    public void DayPrefLoad()
    {
        Reset();
        string userKey = AObsanorPlatform.R().GetUserID();
        int Prevday = PlayerPrefs.GetInt(userKey + "CurDay", -1);

        if (Prevday == -1)
            return;

        // The stamp is month*100 + day, so March 7 gives 307. The year is not part of it, so the
        // same date in any year matches.
        int curday = System.DateTime.Now.Month * 100 + System.DateTime.Now.Day;

        if (Prevday != curday)
            return;

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            internaldata[eType] = PlayerPrefs.GetInt(userKey + eType.ToString(), 0);
        }
    }
    /// <summary>
    /// Writes every member under the keys PrefLoad reads, then flushes with PlayerPrefs.Save.
    /// PrefSave and DayPrefSave use identical member keys, so both write to the same slots for a
    /// given user and member name.
    /// </summary>
    public void PrefSave()
    {
        string userKey = AObsanorPlatform.R().GetUserID();
        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            int value = internaldata[eType];
            PlayerPrefs.SetInt(userKey + eType.ToString(), value);
        }

        PlayerPrefs.Save();
    }
    /// <summary>
    /// Like PrefSave, but it also stamps CurDay with today's month*100 + day, which DayPrefLoad
    /// compares against.
    /// </summary>
    public void DayPrefSave()
    {
        string userKey = AObsanorPlatform.R().GetUserID();
        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            int value = internaldata[eType];
            PlayerPrefs.SetInt(userKey + eType.ToString(), value);
        }

        int curday = System.DateTime.Now.Month * 100 + System.DateTime.Now.Day;
        PlayerPrefs.SetInt(userKey + "CurDay", curday);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Produces two forms at once. The first is an XML element with KEY, one attribute per nonzero
    /// member and the ZERO_VALUEn masks. The second is a fresh binary blob that replaces any
    /// earlier one for WriteSaveData. Zero members appear only as mask bits; nonzero ones are
    /// written as Int32 values in Enum.GetValues order.
    /// </summary>
    public void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iDummy = -1)
    {
        XmlElement element = kXmlDoc.CreateElement(PrefixName);

        XmlAttribute attrib = kXmlDoc.CreateAttribute("KEY");
        attrib.Value = key.ToString();
        element.SetAttributeNode(attrib);

        m_kStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(m_kStream);

        // Leaves room for the 17-byte header (a count byte plus four Int32 masks), which is filled
        // in once the values are known.
        writer.Seek(17, SeekOrigin.Begin);

        int[] ZeroBits = new int[eMAX_ZERO_BITS_VAR];

        byte count = 0;

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            if (internaldata[eType] == 0)
            {
                int typeNum = Convert.ToInt32(eType);
                int idx = typeNum / 32;
                int bitIdx = typeNum % 32;

                ZeroBits[idx] = ZeroBits[idx] | (1 << (bitIdx & 31));
            }
            else
            {
                int value = internaldata[eType];

                writer.Write(value);
                // count is a byte, so more than 255 nonzero members would wrap, and
                // RestoreSaveData would then stop reading early.
                count++;



                attrib = kXmlDoc.CreateAttribute(eType.ToString());
                attrib.Value = value.ToString();
                element.SetAttributeNode(attrib);
            }
        }

        // Returns to offset 0 to write the header. The header exactly fills the 17 reserved bytes,
        // so the values after it stay intact.
        writer.Seek(0, SeekOrigin.Begin);
        writer.Write(count);

        for (int h = 0; h < ZeroBits.Length; h++)
        {
            writer.Write(ZeroBits[h]);

            // Only nonzero masks become attributes; Load treats a missing ZERO_VALUEn as 0.
            if (ZeroBits[h] != 0)
            {
                string keyName = "ZERO_VALUE" + h.ToString();
                attrib = kXmlDoc.CreateAttribute(keyName);
                attrib.Value = ZeroBits[h].ToString();
                element.SetAttributeNode(attrib);
            }
        }

        kXmlNode.AppendChild(element);
    }

    /// <summary>
    /// Same layout as Save, but each nonzero value is written as one byte, so it pairs with
    /// RestoreByteSaveData. It also replaces the blob held for WriteSaveData.
    /// </summary>
    public void ByteSave(XmlDocument kXmlDoc, XmlNode kXmlNode, int iDummy = -1)
    {
        XmlElement element = kXmlDoc.CreateElement(PrefixName);

        XmlAttribute attrib = kXmlDoc.CreateAttribute("KEY");
        attrib.Value = key.ToString();
        element.SetAttributeNode(attrib);

        m_kStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(m_kStream);

        writer.Seek(17, SeekOrigin.Begin);

        int[] ZeroBits = new int[eMAX_ZERO_BITS_VAR];

        byte count = 0;

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            if (internaldata[eType] == 0)
            {
                int typeNum = Convert.ToInt32(eType);
                int idx = typeNum / 32;
                int bitIdx = typeNum % 32;

                ZeroBits[idx] = ZeroBits[idx] | (1 << (bitIdx & 31));
            }
            else
            {
                // The cast keeps the low 8 bits, so 300 becomes 44 and 256 becomes 0. Such a
                // member still counts as nonzero, and the truncated number is also what goes into
                // the XML attribute.
                byte value = (byte)internaldata[eType];

                writer.Write(value);
                count++;



                attrib = kXmlDoc.CreateAttribute(eType.ToString());
                attrib.Value = value.ToString();
                element.SetAttributeNode(attrib);
            }
        }

        writer.Seek(0, SeekOrigin.Begin);
        writer.Write(count);

        for (int h = 0; h < ZeroBits.Length; h++)
        {
            writer.Write(ZeroBits[h]);

            if (ZeroBits[h] != 0)
            {
                string keyName = "ZERO_VALUE" + h.ToString();
                attrib = kXmlDoc.CreateAttribute(keyName);
                attrib.Value = ZeroBits[h].ToString();
                element.SetAttributeNode(attrib);
            }
        }

        kXmlNode.AppendChild(element);
    }
    #endregion


    #region Key
    /// <summary>
    /// Key becomes the plain sum of all values; int overflow wraps in the default unchecked
    /// context.
    /// </summary>
    public void RefreshKey()
    {
        Key = 0;

        foreach (KeyValuePair<T, int> pair in internaldata)
        {
            Key += pair.Value;
        }
    }

    /// <summary>
    /// Stores Key under PrefixName + "Key", without the user ID prefix the member values carry.
    /// </summary>
    public void KeySave()
    {
        PlayerPrefs.SetInt(PrefixName + "Key", key);
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 when the key is missing.
    /// </summary>
    public void KeyLoad()
    {
        key = PlayerPrefs.GetInt(PrefixName + "Key");
    }
    #endregion

    #region IndexAccess
    /// <summary>
    /// The getter throws KeyNotFoundException for a missing member. The setter also recomputes Key.
    /// </summary>
    public int this[T key]
    {
        get
        {

            return internaldata[key];
        }
        set
        {
            internaldata[key] = value;
            RefreshKey();
        }
    }

    #endregion
}

/// <summary>
/// Stores one string per member of enum T, null until set. It has XML persistence and the
/// PlayerPrefs Key, but no binary blob.
/// </summary>
[System.Serializable]
[Expandable]
public class RecordEnumDataString<T> : RecordBase
{
    private int key;

    protected string prefixName = "Sample";
    protected string prefixName_SaveData = "Sample";

    protected Dictionary<T, string> internaldata = new Dictionary<T, string>();

    #region InterFace
    public int Key
    {
        get
        {
            return key;
        }

        set
        {
            key = value;
        }
    }
    public string PrefixName
    {
        get
        {
            return prefixName;
        }
    }
    #endregion

    #region Inspect_Front
    [Inspect]
    public Dictionary<T, string> Dictionary
    {
        get
        {
            return internaldata;
        }

        set
        {
            internaldata = value;
        }
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Reads the PrefixName child and its required KEY attribute. Members with an attribute take
    /// its text; the others stay null from Reset.
    /// </summary>
    public void Load(XmlNode kRootElement, int iDummy = -1)
    {
        XmlElement rootElement = kRootElement[PrefixName];

        if (null == rootElement)
            return;

        Reset();

        XmlAttribute attrib = rootElement.GetAttributeNode("KEY");
        key = Convert.ToInt32(attrib.Value);

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            String name = eType.ToString();

            if (rootElement.HasAttribute(name))
            {
                attrib = rootElement.GetAttributeNode(name);

                if (internaldata.ContainsKey(eType))
                {
                    internaldata[eType] = attrib.Value;
                }
                else
                {
                    internaldata.Add(eType, attrib.Value);
                }
                     
            }
        }
    }

    public void Reset()
    {
        internaldata.Clear();

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            internaldata.Add(eType, null);
        }
    }

    /// <summary>
    /// Writes an attribute for every member and turns null into an empty string, so after a Save
    /// and Load round trip a null member comes back as "".
    /// </summary>
    public void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iDummy = -1)
    {
        XmlElement element = kXmlDoc.CreateElement(PrefixName);

        XmlAttribute attrib = kXmlDoc.CreateAttribute("KEY");
        attrib.Value = key.ToString();
        element.SetAttributeNode(attrib);

        foreach (T eType in Enum.GetValues(typeof(T)))
        {
            attrib = kXmlDoc.CreateAttribute(eType.ToString());
            attrib.Value = internaldata[eType] == null ? string.Empty : internaldata[eType].ToString();
            element.SetAttributeNode(attrib);
        }

        kXmlNode.AppendChild(element);
    }
    #endregion


    #region Key
    /// <summary>
    /// Key is the total length of the non-null strings: "ab", "xyz" and one null give 5.
    /// </summary>
    public void RefreshKey()
    {
        Key = 0;

        foreach (KeyValuePair<T, string> pair in internaldata)
        {
            if (pair.Value != null)
                Key += pair.Value.Length;
        }
    }

    public void KeySave()
    {
        PlayerPrefs.SetInt(PrefixName + "Key", key);
    }

    public void KeyLoad()
    {
        key = PlayerPrefs.GetInt(PrefixName + "Key");
    }
    #endregion

    #region IndexAccess
    public string this[T key]
    {
        get
        {
            return internaldata[key];
        }
        set
        {
            internaldata[key] = value;
            RefreshKey();
        }
    }

    #endregion
}

/// <summary>
/// Game statistics record keyed by inGamedata. The static maps translate hit points, zombie types
/// and weapon types into the counter each one updates.
/// </summary>
[System.Serializable]
[Expandable]
public class RecordGameData : RecordEnumDataInt<inGamedata>
{
    static public Dictionary<HitPoint.eHitPoint, inGamedata> mapHit = new Dictionary<HitPoint.eHitPoint, inGamedata>()
    {
        {HitPoint.eHitPoint.Head         , inGamedata.HS }
        , {HitPoint.eHitPoint.UpperBody    , inGamedata.UBS }
        , {HitPoint.eHitPoint.LowerBody    , inGamedata.LBS }
    };

    static public Dictionary<ZombieBase.ZombieType, inGamedata> mapZombie = new Dictionary<ZombieBase.ZombieType, inGamedata>()
    {
        {ZombieBase.ZombieType.Zombie       , inGamedata.ZK }
        , {ZombieBase.ZombieType.Imp        , inGamedata.IK }
        , {ZombieBase.ZombieType.Defiler    , inGamedata.DK }
        , {ZombieBase.ZombieType.Savage     , inGamedata.SK }
        , {ZombieBase.ZombieType.Toad       , inGamedata.TK }
        , {ZombieBase.ZombieType.Toad_bomb  , inGamedata.TBK }
        , {ZombieBase.ZombieType.Fury       , inGamedata.FK }
        , {ZombieBase.ZombieType.Oni        , inGamedata.OK }
        , {ZombieBase.ZombieType.Minion     , inGamedata.MK }
        , {ZombieBase.ZombieType.Canagor    , inGamedata.CK }
    };

    /// <summary>
    /// None and Barrel both map to BK, so they read and write the same counter.
    /// </summary>
    static public Dictionary<WeaponScript.WeaponType, inGamedata> mapWeapon = new Dictionary<WeaponScript.WeaponType, inGamedata>()
    {
        {WeaponScript.WeaponType.None       , inGamedata.BK }
        , {WeaponScript.WeaponType.Pistol   , inGamedata.GPK }
        , {WeaponScript.WeaponType.Rifle    , inGamedata.GRK }
        , {WeaponScript.WeaponType.MachineGun, inGamedata.GMK }
        , {WeaponScript.WeaponType.ShotGun  , inGamedata.GSGK }
        , {WeaponScript.WeaponType.RPG      , inGamedata.GRPGK }
        , {WeaponScript.WeaponType.Sniper   , inGamedata.GSNK }
        , {WeaponScript.WeaponType.Saw      , inGamedata.GSK }
        , {WeaponScript.WeaponType.SkillSpear   , inGamedata.SSPK }
        , {WeaponScript.WeaponType.SkillShock       , inGamedata.SSOK }
        , {WeaponScript.WeaponType.Barrel       , inGamedata.BK }
    };

    #region InterFace

    /// <summary>
    /// Read-only view built over the dictionary reference that exists at construction.
    /// </summary>
    public RecordDataInterface Interface { get; private set; }

    #endregion

    #region IndexAccess

    /// <summary>
    /// A key missing from the map throws KeyNotFoundException. The setter recomputes Key like the
    /// base indexer.
    /// </summary>
    public int this[HitPoint.eHitPoint key]
    {
        get
        {

            return internaldata[mapHit[key]];
        }
        set
        {
            internaldata[mapHit[key]] = value;
            RefreshKey();
        }
    }

    public int this[ZombieBase.ZombieType key]
    {
        get
        {

            return internaldata[mapZombie[key]];
        }
        set
        {
            internaldata[mapZombie[key]] = value;
            RefreshKey();
        }
    }

    public int this[WeaponScript.WeaponType key]
    {
        get
        {

            return internaldata[mapWeapon[key]];
        }
        set
        {
            internaldata[mapWeapon[key]] = value;
            RefreshKey();
        }
    }

    /// <summary>
    /// Unlike the other setters here, level and xp do not call RefreshKey. Key therefore lags
    /// behind changes to them until another setter or RefreshKey runs.
    /// </summary>
    public int level
    {
        get
        {
            return internaldata[inGamedata.level];
        }
        set
        {
            internaldata[inGamedata.level] = value;
        }
    }
    public int xp
    {
        get
        {
            return internaldata[inGamedata.xp];
        }
        set
        {
            internaldata[inGamedata.xp] = value;
        }
    }

    public int kill
    {
        get
        {
            return internaldata[inGamedata.kill];
        }
        set
        {
            internaldata[inGamedata.kill] = value;
            RefreshKey();
        }
    }

    public int gold
    {
        get
        {
            return internaldata[inGamedata.gold];
        }
        set
        {
            internaldata[inGamedata.gold] = value;
            RefreshKey();
        }
    }

    public int cash
    {
        get
        {
            return internaldata[inGamedata.cash];
        }
        set
        {
            internaldata[inGamedata.cash] = value;
            RefreshKey();
        }
    }

    public int rankScore
    {
        get
        {
            return internaldata[inGamedata.RS];
        }
        set
        {
            internaldata[inGamedata.RS] = value;
            RefreshKey();
        }
    }

    public int spendtime
    {
        get
        {
            return internaldata[inGamedata.EST];
        }
        set
        {
            internaldata[inGamedata.EST] = value;
            RefreshKey();
        }
    }

    public int headShot
    {
        get
        {
            return internaldata[inGamedata.HS];
        }
        set
        {
            internaldata[inGamedata.HS] = value;
            RefreshKey();
        }
    }

    public int clearmap
    {
        get
        {
            return internaldata[inGamedata.CM];
        }
        set
        {
            internaldata[inGamedata.CM] = value;
            RefreshKey();
        }
    }
    public int newclearmap
    {
        get
        {
            return internaldata[inGamedata.NCM];
        }
        set
        {
            internaldata[inGamedata.NCM] = value;
            RefreshKey();
        }
    }
    public int fullupgradegun
    {
        get
        {
            return internaldata[inGamedata.FUPG];
        }
        set
        {
            internaldata[inGamedata.FUPG] = value;
            RefreshKey();
        }
    }
    public int fullupgradeskill
    {
        get
        {
            return internaldata[inGamedata.FUPS];
        }
        set
        {
            internaldata[inGamedata.FUPS] = value;
            RefreshKey();
        }
    }
    #endregion


    private PlayInformation manager;

    /// <summary>
    /// Interface shares internaldata, so reads through it see live values. It stays linked through
    /// Reset, which refills the same instance, but not after the Dictionary setter swaps in a new
    /// one.
    /// </summary>
    public RecordGameData()
    {
        Interface = new RecordDataInterface(internaldata);
    }

    /// <summary>
    /// Behaves the same as the base Reset. Because neither is virtual, the base Load and Restore
    /// methods call the base version.
    /// </summary>
    public void Reset()
    {
        internaldata.Clear();

        foreach (inGamedata eType in Enum.GetValues(typeof(inGamedata)))
        {
            internaldata.Add(eType, 0);
        }
    }

    /// <summary>
    /// Zeroes the entries for numeric values 0 through 30 and the four per-part kill counts. It
    /// does not call RefreshKey, so Key keeps its previous sum.
    /// </summary>
    public void Clear()
    {
        for (int h = 0; h < 31; h++)
        {
            internaldata[(inGamedata)h] = 0;
        }

        for (int h = 0; h < m_iPartsKillCount.Length; h++)
        {
            m_iPartsKillCount[h] = 0;
        }
    }

    /// <summary>
    /// Per-hit-point kill tally indexed by the eHitPoint numeric value (0..3). It is kept outside
    /// internaldata, so the persistence methods neither save nor restore it.
    /// </summary>
    int[] m_iPartsKillCount = new int[4];

    public void IncPartsKillCount(HitPoint.eHitPoint ePoint)
    {
        m_iPartsKillCount[(int)ePoint]++;
    }

    public int GetPartsKillCount(HitPoint.eHitPoint ePoint)
    {
        return m_iPartsKillCount[(int)ePoint];
    }

    /// <summary>
    /// Exposes getters only, so holders of Interface can read counters but cannot change them or
    /// Key.
    /// </summary>
    public class RecordDataInterface
    {
        Dictionary<inGamedata, int> internaldata;
        RecordGameData parent;

        public RecordDataInterface(Dictionary<inGamedata, int> resource)
        {
            internaldata = resource;
        }

        #region IndexAccess

        public int this[HitPoint.eHitPoint key]
        {
            get
            {

                return internaldata[RecordGameData.mapHit[key]];
            }
        }

        public int this[inGamedata key]
        {
            get
            {

                return internaldata[key];
            }
        }

        public int this[ZombieBase.ZombieType key]
        {
            get
            {

                return internaldata[RecordGameData.mapZombie[key]];
            }
        }

        public int this[WeaponScript.WeaponType key]
        {
            get
            {

                return internaldata[RecordGameData.mapWeapon[key]];
            }
        }

        public int xp
        {
            get
            {
                return internaldata[inGamedata.xp];
            }
        }

        public int kill
        {
            get
            {
                return internaldata[inGamedata.kill];
            }
        }

        public int gold
        {
            get
            {
                return internaldata[inGamedata.gold];
            }
        }

        public int rankScore
        {
            get
            {
                return internaldata[inGamedata.RS];
            }
        }

        public int cash
        {
            get
            {
                return internaldata[inGamedata.cash];
            }
        }

        public int spendtime
        {
            get
            {
                return internaldata[inGamedata.EST];
            }
        }

        public int headshot
        {
            get
            {
                return internaldata[inGamedata.HS];
            }
        }

        public int clearmap
        {
            get
            {
                return internaldata[inGamedata.CM];
            }
        }
        public int newclearmap
        {
            get
            {
                return internaldata[inGamedata.NCM];
            }
        }
        public int fullupgradegun
        {
            get
            {
                return internaldata[inGamedata.FUPG];
            }
        }
        public int fullupgradeskill
        {
            get
            {
                return internaldata[inGamedata.FUPS];
            }
        }
        #endregion
    }
}

/// <summary>
/// One gun's six stats plus four socket slots, each holding an ability kind and a value.
/// </summary>
[System.Serializable]
[Expandable]
public class GunAbilityElement
{
    [Inspect]

    public int Index;
    [Inspect]

    public int Damage;
    [Inspect]

    public int Recoil;
    [Inspect]

    public int Accuracy;
    [Inspect]

    public int Reload;
    [Inspect]

    public int Critical;
    [Inspect]

    public int Bullet;
    [Inspect]

    public List<GunAbilitySkill> m_kSocketSlot = null;

    /// <summary>
    /// Every element starts with four default slots, which the loaders fill by position.
    /// </summary>
    public GunAbilityElement()
    {
        List<GunAbilitySkill> kSocketSlot = new List<GunAbilitySkill>();
        kSocketSlot.Add(new GunAbilitySkill());
        kSocketSlot.Add(new GunAbilitySkill());
        kSocketSlot.Add(new GunAbilitySkill());
        kSocketSlot.Add(new GunAbilitySkill());

        m_kSocketSlot = kSocketSlot;
    }

    /// <summary>
    /// Sums the values of every slot whose kind matches. Two matching slots holding 1.5 and 2.0
    /// give 3.5; no match gives 0.
    /// </summary>
    public float FindAbilityValue(Ability.Kind kind)
    {
        float fValue = 0;

        for (int h = 0; h < m_kSocketSlot.Count; h++)
        {
            if (kind == m_kSocketSlot[h].abilityKind)
            {
                fValue += m_kSocketSlot[h].abilityValue;
            }
        }

        return fValue;
    }

    /// <summary>
    /// slotNumer must be 0..3 to address the four slots built by the constructor.
    /// </summary>
    public void SetSkillAbility(int slotNumer, Ability.Kind kind, float value)
    {
        m_kSocketSlot[slotNumer].abilityKind = kind;
        m_kSocketSlot[slotNumer].abilityValue = value;
    }

    /// <summary>
    /// True only when all six stats are at least level; equal counts as passing.
    /// </summary>
    public bool IsAllLevelGreat(int level)
    {
        return Damage >= level && Recoil >= level && Accuracy >= level && Reload >= level && Critical >= level && Bullet >= level;
    }

    [System.Serializable]
    [Expandable]
    public class GunAbilitySkill
    {
        [Inspect]

        public Ability.Kind abilityKind;
        [Inspect]
        public float abilityValue;
    }
}

/// <summary>
/// Gun records keyed by gun index, saved both as XML text entries and as a binary blob. Key is the
/// sum of the indexes.
/// </summary>
[System.Serializable]
[Expandable]
public class RecordGunAbilityList : RecordBase
{
    private int key;
    private MemoryStream m_kStream = null;

    protected string prefixName = "Gun";
    protected string prefixName_SaveData = "GAD";

    private Dictionary<int/*index*/, GunAbilityElement> dataList = new Dictionary<int, GunAbilityElement>();
    #region Inspect_Front
    [Inspect]
    public Dictionary<int, GunAbilityElement> Dictionary
    {
        get
        {
            return dataList;
        }

        set
        {
            dataList = value;
        }
    }
    #endregion

    /// <summary>
    /// Dictionary.Add throws when the index is already present. Key is recomputed after each
    /// change.
    /// </summary>
    public void Add(int key, GunAbilityElement value)
    {
        dataList.Add(key, value);

        RefreshKey();
    }

    public void Add(GunAbilityElement value)
    {
        dataList.Add(value.Index, value);

        RefreshKey();
    }

    public void Remove(int value)
    {
        dataList.Remove(value);

        RefreshKey();
    }

    #region IndexAccess

    /// <summary>
    /// Returns null rather than throwing when the index is absent.
    /// </summary>
    public GunAbilityElement this[int key]
    {
        get
        {
            if (dataList.ContainsKey(key))
                return dataList[key];

            return null;
        }
    }
    #endregion


    /// <summary>
    /// Keys are collected first because removing from a Dictionary while enumerating it throws
    /// InvalidOperationException.
    /// </summary>
    public void Remove(Predicate<int> func)
    {
        List<int> delKeyList = new List<int>();

        foreach (KeyValuePair<int, GunAbilityElement> pairs in dataList)
        {
            if (func(pairs.Key))
                delKeyList.Add(pairs.Key);
        }

        foreach (int key in delKeyList)
        {
            dataList.Remove(key);
        }

        RefreshKey();
    }

    public bool IsHave(int value)
    {
        return dataList.ContainsKey(value);
    }

    /// <summary>
    /// Counts the guns whose six stats all reach maxLevel, using IsAllLevelGreat.
    /// </summary>
    public int GetMaxLevelUpgradeCount(int maxLevel)
    {
        int count = 0;
        foreach (KeyValuePair<int, GunAbilityElement> pairs in dataList)
        {
            if (pairs.Value.IsAllLevelGreat(maxLevel))
                ++count;
        }

        return count;

    }

    #region InterFace
    public int Key
    {
        get
        {
            return key;
        }

        set
        {
            key = value;
        }
    }
    public string PrefixName
    {
        get
        {
            return prefixName;
        }
    }
    public string PrefixName_SaveData
    {
        get
        {
            return prefixName_SaveData;
        }
    }
    #endregion

    public void Reset()
    {
        dataList.Clear();
    }

    /// <summary>
    /// Reads the PrefixName child. A child named Key sets Key; every other child is one gun written
    /// as "index|ability|kind|value|kind|value...". Example: "3|7|2|1.5" gives index 3, all six
    /// stats 7, and slot 0 with kind 2 and value 1.5, while the other slots keep their defaults. A
    /// trailing kind without a value sets only that slot's kind.
    /// </summary>
    public void Load(XmlNode kRootElement, int iDummy = -1)
    {
        XmlElement rootElement = kRootElement[PrefixName];

        if (null == rootElement)
            return;

        dataList.Clear();

        foreach (XmlElement element in rootElement.ChildNodes)
        {
            if (element.LocalName == "Key")
            {
                key = Convert.ToInt32(element.InnerText);
                continue;
            }

            GunAbilityElement newValue = new GunAbilityElement();

            string[] splitText = element.InnerText.Split('|');

            newValue.Index = Convert.ToInt32(splitText[0]);

            // Only one ability number is stored, so every stat is set to it.
            int iAbilityValue = Convert.ToInt32(splitText[1]);

            newValue.Damage = iAbilityValue;
            newValue.Accuracy = iAbilityValue;
            newValue.Recoil = iAbilityValue;
            newValue.Reload = iAbilityValue;
            newValue.Critical = iAbilityValue;
            newValue.Bullet = iAbilityValue;

            int splitIndex = 2;

            for (int h = 0; h < newValue.m_kSocketSlot.Count; h++)
            {
                if (splitIndex >= splitText.Length)
                    break;

                newValue.m_kSocketSlot[h].abilityKind = (Ability.Kind)Convert.ToInt32(splitText[splitIndex++]);

                if (splitIndex >= splitText.Length)
                    break;

                // Convert.ToSingle parses with the current culture, as Save's ToString formats
                // with it, so saving and loading need compatible cultures.
                newValue.m_kSocketSlot[h].abilityValue = Convert.ToSingle(splitText[splitIndex++]);
            }

            dataList.Add(newValue.Index, newValue);
        }
    }

    /// <summary>
    /// Same length-prefixed copy as in the int record: it writes only a zero length until Save has
    /// built the blob.
    /// </summary>
    public void WriteSaveData(BinaryWriter kWriter)
    {
        if (null == m_kStream)
        {
            kWriter.Write((Int16)0);
            return;
        }

        byte[] kSaveData = m_kStream.ToArray();
        Int16 sLength = (Int16)kSaveData.Length;

        kWriter.Write(sLength);

        if (0 < sLength)
        {
            kWriter.Write(kSaveData);
        }
    }

    /// <summary>
    /// Reads Save's layout: an Int16 count, then for each gun a byte index, a byte ability value
    /// copied into all six stats, a slot count byte, and that many kind-byte and float pairs. The
    /// index is written as sbyte and read as byte, which keeps the bit pattern, so indexes 0..255
    /// round-trip; 200 goes out as -56 and comes back as 200. A slot count above 4 would index past
    /// the slots.
    /// </summary>
    public void RestoreSaveData(BinaryReader kReader)
    {
        Reset();

        Int16 sLength = kReader.ReadInt16();

        if (0 < sLength)
        {
            Int16 sCount = kReader.ReadInt16();

            for (int h = 0; h < sCount; h++)
            {
                GunAbilityElement newValue = new GunAbilityElement();

                newValue.Index = (int)kReader.ReadByte();

                int iAbilityValue = (int)kReader.ReadByte();

                newValue.Damage = iAbilityValue;
                newValue.Accuracy = iAbilityValue;
                newValue.Recoil = iAbilityValue;
                newValue.Reload = iAbilityValue;
                newValue.Critical = iAbilityValue;
                newValue.Bullet = iAbilityValue;

                byte abilityCount = kReader.ReadByte();

                for (int index = 0; index < abilityCount; index++)
                {
                    byte iKind = kReader.ReadByte();

                    newValue.m_kSocketSlot[index].abilityKind = (Ability.Kind)iKind;

                    float fValue = kReader.ReadSingle();

                    newValue.m_kSocketSlot[index].abilityValue = fValue;
                }

                dataList.Add(newValue.Index, newValue);
            }
        }
    }

    /// <summary>
    /// Builds the XML node and the binary blob together. After a 2-byte count, each gun takes 3
    /// bytes plus 5 per slot, which is 23 with four slots; two guns give 2 + 46 = 48 bytes. Only
    /// Damage is stored as the ability value, and Load and RestoreSaveData copy it into all six
    /// stats. Key goes only into the XML, as a trailing Key element.
    /// </summary>
    public void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iDummy = -1)
    {
        XmlNode parentNode = kXmlDoc.CreateNode(XmlNodeType.Element, PrefixName, String.Empty);
        kXmlNode.AppendChild(parentNode);

        m_kStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(m_kStream);


        Int16 sCount = (Int16)dataList.Count;

        writer.Write(sCount);

        int count = 0;

        foreach (KeyValuePair<int, GunAbilityElement> pair in dataList)
        {
            String name = PrefixName_SaveData + count.ToString();

            // Every gun element gets the same name, taken from the GunAbilityKind.Index member
            // name; Load looks at child names only to find Key.
            XmlElement element = kXmlDoc.CreateElement(GunAbilityKind.Index.ToString());

            String writeData = string.Format("{0}|{1}", pair.Value.Index, pair.Value.Damage);

            sbyte index = (sbyte)pair.Value.Index;
            writer.Write(index);

            // The byte cast keeps the low 8 bits, so a Damage above 255 wraps.
            byte iAbolityValue = (byte)pair.Value.Damage;
            writer.Write(iAbolityValue);

            byte count1 = (byte)(pair.Value.m_kSocketSlot.Count);
            writer.Write(count1);

            for (int h = 0; h < count1; h++)
            {
                writeData += "|" + ((int)(pair.Value.m_kSocketSlot[h].abilityKind)).ToString();
                writeData += "|" + (pair.Value.m_kSocketSlot[h].abilityValue).ToString();

                byte iKind = (byte)(int)(pair.Value.m_kSocketSlot[h].abilityKind);
                float fValue = (float)(pair.Value.m_kSocketSlot[h].abilityValue);


                writer.Write(iKind);
                writer.Write(fValue);
            }
            
            element.InnerText = writeData;
            parentNode.AppendChild(element);
            ++count;
        }

        XmlElement keyNode = kXmlDoc.CreateElement("Key");
        keyNode.InnerText = key.ToString();

        parentNode.AppendChild(keyNode);
    }


    #region Key
    /// <summary>
    /// Example: indexes 2, 5 and 9 give Key 16; stats do not affect it.
    /// </summary>
    public void RefreshKey()
    {
        Key = 0;

        foreach (KeyValuePair<int, GunAbilityElement> pair in dataList)
        {
            Key += pair.Key;
        }
    }

    public void KeySave()
    {
        PlayerPrefs.SetInt(PrefixName + "Key", key);
    }

    public void KeyLoad()
    {
        key = PlayerPrefs.GetInt(PrefixName + "Key");
    }
    #endregion
}
