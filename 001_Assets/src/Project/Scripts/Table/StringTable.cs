/*
 * Holds localized strings loaded from XML. Each row has a key and one attribute per language, and
 * the Convert extension reaches them through a static Instance. Init must run after loading. Its
 * first call on any table sets Instance and builds the key dictionary, and later calls return at
 * once. Get works before Init by scanning the list, but the string indexer reads the dictionary
 * directly.
 */
using AdvancedInspector;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[AdvancedInspector]
public class StringTable : ScriptableObject, ILoadXml
{
	[Inspect]
	[SerializeField]
	StringInfoContainer container;
	Dictionary<string, StringInfo> table;

	public StringTable()
	{
	}

	/// <summary>
	/// The string indexer uses this to pick which language column to return. Until set, it holds
	/// the enum's default value.
	/// </summary>
	public eLanguageType LanguageType
	{
		get;
		set;
	}

	static public StringTable Instance
	{
		get;
		set;
	}
	[Expandable]
	[System.Serializable]
	public class StringInfo
	{
		[XmlAttribute("key")]
		[Inspect]
		public string Key;
		[XmlAttribute("kor")]
		[Inspect]
		public string Korea;
		[XmlAttribute("eng")]
		[Inspect]
		public string English;
		[XmlAttribute("spa")]
		[Inspect]
		public string Spanish;
		[XmlAttribute("chi")]
		[Inspect]
		public string Chinese;
		[XmlAttribute("jap")]
		[Inspect]
		public string Japanese;
		[XmlAttribute("fra")]
		[Inspect]
		public string French;
		[XmlAttribute("ger")]
		[Inspect]
		public string German;
		[XmlAttribute("rus")]
		[Inspect]
		public string Russia;
		[XmlAttribute("ind")]
		[Inspect]
		public string Indonesia;

		/// <summary>
		/// Only six languages have a case. Chinese, Japanese, French and any other value return
		/// string.Empty.
		/// </summary>
		public string GetLanguage(eLanguageType data)
		{
			switch (data)
			{
				case eLanguageType.Korea:
					return Korea;
				case eLanguageType.English:
					return English;
				case eLanguageType.Spanish:
					return Spanish;
				case eLanguageType.German:
					return German;
				case eLanguageType.Russia:
					return Russia;
				case eLanguageType.Indonesia:
					return Indonesia;
				default:
					return string.Empty;
			}
		}
		public override string ToString()
		{
			return string.Format("Key:{0} Kor:{1} Eng:{2}", Key, Korea, English);
		}
	}
	[System.Serializable]
	[Expandable]
	[XmlRoot("StringCollection")]
	public class StringInfoContainer
	{
		[Inspect]
		[XmlArray("StringInfos")]
		[XmlArrayItem("StringInfo")]
		public List<StringInfo> tableString = new List<StringInfo>();

		public override string ToString()
		{
			return string.Format("Total:{0} Count Items", tableString.Count);
		}
	}

	public StringInfo Get(string Key)
	{
		if (table == null)
		{
			var ret = container.tableString.Find(data => data.Key == Key);
			if (ret != null)
			{
				return ret;
			}
		}
		else
		{
			if (table.ContainsKey(Key))
			{
				return table[Key];
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the literal "Empty" for an unknown key. Convert treats that as the not-found marker.
	/// </summary>
	public string this[string Key]
	{
		get
		{
			if (table.ContainsKey(Key))
			{
				return table[Key].GetLanguage(LanguageType);
			}
		    return "Empty";
		}
	}
	public void Init()
	{
		if (Instance != null)
		{
			return;
		}
		Instance = this;
		ToDictionary();
	}

	/// <summary>
	/// A repeated Key makes Dictionary.Add throw partway through the loop.
	/// </summary>
	public void ToDictionary()
	{
		table = new Dictionary<string, StringInfo>();
		foreach (var data in container.tableString)
		{
			table.Add(data.Key, data);
		}
	}

	public void LoadXml(string pathXml)
	{
		XmlSerializer ser = new XmlSerializer(typeof(StringInfoContainer));
		using (FileStream stream = new FileStream(pathXml, FileMode.Open))
		{
			container = ser.Deserialize(stream) as StringInfoContainer;
		}

	}
}

static public class StringTableExtensionClass
{
    public static string Convert(this string data)
    {
        var value = StringTable.Instance[data];
        // A missing key returns the key itself. Otherwise, each backslash-n pair in the stored
        // text becomes a real line break, so A, backslash, n, B comes out as two lines.
        return value == "Empty" ? data : value.Replace("\\n", "\n");
    }
}
