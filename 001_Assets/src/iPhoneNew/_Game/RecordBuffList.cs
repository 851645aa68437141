/*
 * Keeps a list of gun ability skills, each a kind and a float value, together with a key that
 * RefreshKey sets to the sum of their kind numbers, and moves the list to and from XML and a
 * compact binary form. Save writes the XML and, in the same pass, fills a private memory stream
 * with the binary form. WriteSaveData can only emit that form after Save has run; otherwise it
 * writes a zero length. RestoreSaveData reads back what WriteSaveData wrote, and KeySave and
 * KeyLoad keep the key alone in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using AdvancedInspector;
using System.IO;	// for byteStream

[System.Serializable]
[Expandable]
public class RecordBuffList : RecordBase
{
	// ----------------------------------------------------------
	// 리스트 데이터 키
	// ----------------------------------------------------------
	int key = 0;


	// ----------------------------------------------------------
	// 세이브데이터 관련
	// ----------------------------------------------------------
	MemoryStream m_kStream = null;



	// ----------------------------------------------------------
	// 리스트 이름 설정
	// ----------------------------------------------------------
	protected string prefixName = "BuffAbilitys";
	/// <summary>
	/// Each saved skill is written as an element named with this prefix plus a running index (BA0,
	/// BA1, ...), and Load uses the prefix to tell a new entry apart from its kind and value
	/// children.
	/// </summary>
	protected string prefixName_SaveData = "BA";



	// ----------------------------------------------------------
	// 리스트 데이터
	// ----------------------------------------------------------
	[Inspect]
	private List<GunAbilityElement.GunAbilitySkill>	dataList = new List<GunAbilityElement.GunAbilitySkill>();


	// ------------------------------------------------------------------------
	// 프라퍼티 설정
	// ------------------------------------------------------------------------
	public int Key { get { return key; } set{ key = value; } }
	public string PrefixName { get { return prefixName; } }
	public string PrefixName_SaveData { get { return prefixName_SaveData; } }
	/// <summary>
	/// Returns the live list, so changes made through it do not run RefreshKey and leave Key as it
	/// was.
	/// </summary>
	public List<GunAbilityElement.GunAbilitySkill> List { get { return dataList; } }

	// ------------------------------------------------------------------------
	// 리스트 데이터 추가/제거 관련 함수
	// ------------------------------------------------------------------------
	public void Add(GunAbilityElement.GunAbilitySkill  value)
	{
		dataList.Add(value);
		RefreshKey();
	}
	public void Add(Ability.Kind kind, float value)
	{
		dataList.Add(new GunAbilityElement.GunAbilitySkill() { abilityKind = kind, abilityValue = value});
		RefreshKey();
	}
	public void Remove(GunAbilityElement.GunAbilitySkill  value)
	{
		// List.Remove drops only the first matching entry.
		dataList.Remove(value);
		RefreshKey();
	}
	public void Reset()
	{
		// Unlike Add and Remove, this does not recompute Key, so the old sum stays until the next
		// RefreshKey.
		dataList.Clear();
	}

	// ------------------------------------------------------------------------
	// 리스트 데이터 세이브/로드 관련 함수
	// ------------------------------------------------------------------------
	public void Load(XmlNode kRootElement, int iDummy = -1)
	{
		XmlElement element = kRootElement[PrefixName];
		// When the element is missing, both the list and the key stay untouched.
		if (element == null)	return;

		dataList.Clear();

		foreach (XmlElement child in element.ChildNodes)
		{
			if (child.LocalName == "Key")
			{
				key = Convert.ToInt32(child.InnerText);
			}
			else
			{
				// A child whose name starts with the save prefix opens a new skill; kind and value
				// children take the list's last entry, so they must follow such an element, or the
				// Count - 1 lookup fails on an empty list.
				GunAbilityElement.GunAbilitySkill tempdata = child.LocalName.StartsWith(PrefixName_SaveData) ? new GunAbilityElement.GunAbilitySkill() : dataList[dataList.Count - 1];
				if ("kind" == child.LocalName)
				{
					int iTemp = Convert.ToInt32(child.InnerText);
					tempdata.abilityKind = (Ability.Kind)iTemp;
				}
				else
				{
					// Every child other than kind lands here, including the prefixed opener whose
					// text is "1", so an opener is first parsed as value 1 before its value child
					// is read.
					float value = Convert.ToSingle(child.InnerText);
					tempdata.abilityValue = value;
				}

				// Only opener elements are added, after their text has been parsed.
				if (child.LocalName.StartsWith(PrefixName_SaveData)) dataList.Add(tempdata);
			}
		}
	}
	/// <summary>
	/// Writes a short byte count, then the bytes Save put in m_kStream; for example, two skills
	/// give 2 + 2 × 5 = 12 bytes, so 12 is written, then those 12 bytes.
	/// </summary>
	public void WriteSaveData(BinaryWriter kWriter)
	{
		// 데이터 없음
		if (m_kStream == null)
		{
			// A zero length tells RestoreSaveData that there is no block to read.
			kWriter.Write((short)0);
			return ;
		}

		// 데이터 있음
		byte[] listtembyte = m_kStream.ToArray();
		short listsize = (short)listtembyte.Length;	
		kWriter.Write(listsize);					// 전체 바이트 배열 길이
		kWriter.Write(listtembyte);					// 리스트 세이브 데이터
	}
	public void RestoreSaveData(BinaryReader kReader)
	{
		// 기초 데이터 초기화 
		Reset();

		//  리스트 크기 확인
		short datasize = kReader.ReadInt16();
		// datasize only decides whether to read; the contents are then read as a short count plus
		// one kind byte and one float per item, in the same order Save wrote them.
		if (datasize > 0)
		{
			// 데이터 총 길이 : 데이터 길이를 제외한 byte 수 없음

			// 리스트 데이터 저장개수
			short listSize = kReader.ReadInt16();

			// 리스트 아이템 만큼 반복
			for (int i = 0 ; i < listSize ; i++)
			{
				// 1. 종류
				byte abilityType = kReader.ReadByte();

				// 2. 수치
				float abilityValue = kReader.ReadSingle();


				GunAbilityElement.GunAbilitySkill tempdata = new GunAbilityElement.GunAbilitySkill();
				tempdata.abilityKind = (Ability.Kind)abilityType;
				tempdata.abilityValue = abilityValue;

				dataList.Add(tempdata);
			}
		}
	}
	/// <summary>
	/// Writes a PrefixName element holding, for each skill, a prefixed opener, a kind and a value
	/// as siblings, with Key last; it also rebuilds m_kStream with the count and the byte/float
	/// pairs.
	/// </summary>
	public void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iDummy = -1)
	{
		XmlNode node = kXmlDoc.CreateNode(XmlNodeType.Element, PrefixName, string.Empty);
		kXmlNode.AppendChild(node);


		// 스트림(bin) 데이터 생성 --------------------------------------------------------
		// 1. 스트림 데이터 
		m_kStream = new MemoryStream();

		// 2. 바이너리 라이터 생성
		BinaryWriter kWriter = new BinaryWriter(m_kStream);


		// 리스트 데이터 갯수를 일단 세이브
		short datalistsize = (short)(dataList.Count);
		kWriter.Write(datalistsize);


		// XML(txt) 데이터 생성 -----------------------------------------------------
		int iSaveCount = 0;
		foreach (GunAbilityElement.GunAbilitySkill data in dataList)
		{
			string strxmlname = PrefixName_SaveData + iSaveCount.ToString();
			XmlElement element = kXmlDoc.CreateElement(strxmlname);
			element.InnerText = "1";
			node.AppendChild(element);

			element = kXmlDoc.CreateElement("kind");
			element.InnerText = ((int)data.abilityKind).ToString();
			node.AppendChild(element);

			element = kXmlDoc.CreateElement("value");
			element.InnerText = data.abilityValue.ToString();
			node.AppendChild(element);



			// 스트림 저장 -----------------------------------------------------
			// 1. 종류
			byte type = (byte)data.abilityKind;
			// The kind is stored in one byte, so only kind numbers 0 to 255 come back unchanged.
			kWriter.Write(type);

			// 2.값
			float value = data.abilityValue;
			kWriter.Write(value);

			iSaveCount++;
		}


		// 그외 XML 데이터
		XmlElement keyelement = kXmlDoc.CreateElement("Key");
		keyelement.InnerText = key.ToString();
		// The key field is written as it stands and is not recomputed here.
		node.AppendChild(keyelement);
	}
	/// <summary>
	/// Example: kinds 3 and 5 give Key 8; an empty list gives 0.
	/// </summary>
	public void RefreshKey()
	{
		Key = 0;
		foreach (GunAbilityElement.GunAbilitySkill data in dataList)
		{
			Key += (int)data.abilityKind;
		}
	}

	// ------------------------------------------------------------------------
	// 키만 세이브/로드 관련 함수
	// ------------------------------------------------------------------------
	public void KeySave()
	{
		// Stored under PrefixName plus "Key"; KeyLoad reads the same name and gets 0 when nothing
		// was saved.
		PlayerPrefs.SetInt(PrefixName + "Key", key);
	}
	public void KeyLoad()
	{
		key = PlayerPrefs.GetInt(PrefixName + "Key");
	}
}
