using UnityEngine;
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using AdvancedInspector;
using System.IO;	// for byteStream

[System.Serializable]
[Expandable]
public class RecordIntList : RecordBase, ListValueBase<int>
{
	// ------------------------------------------------------------------------
	// 리스트 데이터 키
	// ------------------------------------------------------------------------
	int key = 0;

	// ------------------------------------------------------------------------
	// 리스트 데이터
	// ------------------------------------------------------------------------
	List<int> dataList = new List<int>();


	// ------------------------------------------------------------------------
	// 세이브데이터 관련
	// ------------------------------------------------------------------------
	MemoryStream m_kStream = null;

	protected string prefixName = "Sample";
	protected string prefixName_SaveData = "Sample";

	// ------------------------------------------------------------------------
	// 프라퍼티 설정
	// ------------------------------------------------------------------------
	public int Key { get { return key; } set{ key = value; } }
	public string PrefixName { get { return prefixName; } }
	public string PrefixName_SaveData { get { return prefixName_SaveData; } }

	[Inspect]
	public List<int> ListData
	{
		get { return dataList; }
		set { dataList = value; }
	}


	// ------------------------------------------------------------------------
	// 리스트 데이터 추가/제거 관련 함수
	// ------------------------------------------------------------------------
	public void Add(int value)
	{
		dataList.Add(value);
		RefreshKey();
	}
	public void Remove(int value)
	{
		// Removes every copy of the value, not only the first.
		dataList.RemoveAll((int data)=>
			{
				return data == value;
			});
		RefreshKey();
	}
	public void Remove(Predicate<int> func)
	{
		dataList.RemoveAll(func);
		RefreshKey();
	}

	// ------------------------------------------------------------------------
	// 찾고 리스트 구조가 일치하는지 검사
	// ------------------------------------------------------------------------
	// 현재 구조는 같은 값이 있으면 있다고 체크
	public bool IsHave(int value)
	{
		var checktem = dataList.Find((int data)=>
			{
				return data == value;
			});
		return checktem != 0;
	}

	// ------------------------------------------------------------------------
	// 리스트 데이터 세이브/로드 관련 함수
	// ------------------------------------------------------------------------
	public void Load(XmlNode kRootElement, int iTag = -1)
	{
		// A tag of 0 or more is appended to the element name, so tag 3 gives "Sample3". The
		// default -1 uses the bare name. Save and Load must be given the same tag.
		string strname = PrefixName;
		if (iTag >=0)	strname += iTag.ToString();

		XmlElement element = kRootElement[strname];
		if (element == null)	return;

		dataList.Clear();

		char[] splitch = new char[] { '|' };

		XmlAttribute node = element.GetAttributeNode("KEY");
		// The KEY and Values attributes must both exist. Save always writes both, even for an
		// empty list.
		key = Convert.ToInt32(node.Value);
		node = element.GetAttributeNode("Values");
		// An empty Values means an empty list. Splitting it would give one empty string that
		// Convert.ToInt32 cannot parse.
		if (node.Value.Length > 0)
		{
			// Values are joined with '|', e.g. [4, 7, 9] is stored as "4|7|9".
			string[] atempsplitdata = node.Value.Split(splitch);
			for (int i = 0 ; i < atempsplitdata.Length ; i++)
			{
				int value = Convert.ToInt32(atempsplitdata[i]);
				dataList.Add(value);
			}
		}
	}
	public void Reset()
	{
		dataList.Clear();
	}
	/// <summary>
	/// Before any Save only a zero length is written, and RestoreSaveData turns that into an empty
	/// list.
	/// </summary>
	public void WriteSaveData(BinaryWriter kWriter)
	{
		// 데이터 없음 ---------------------------------
		// 개행 구문까지 합쳐서 0으로 하나만 저장한다.
		if (m_kStream == null)
		{
			kWriter.Write((short)0);
			return ;
		}

		// 데이터 있음 ---------------------------------
		byte[] listtembyte = m_kStream.ToArray();
		short listsize = (short)listtembyte.Length;	// 총 길이
		kWriter.Write(listsize);					// 전체 바이트 배열 길이

		if (listsize > 0)
		{
			kWriter.Write(listtembyte);				// 리스트 세이브 데이터
		}
	}
	/// <summary>
	/// The block is the count, then each value as a 2-byte short. [4, 7, 9] gives 2 + 3*2 = 8
	/// bytes, preceded by 8. The read order must match Save.
	/// </summary>
	public void RestoreSaveData(BinaryReader kReader)
	{
		// 기초 데이터 초기화 
		Reset();

		//  리스트 크기 확인
		short datasize = kReader.ReadInt16();
		if (datasize > 0)
		{
			// 데이터 총 길이 : 데이터 길이를 제외한 byte 수 없음

			// 리스트 데이터 저장개수
			short listSize = kReader.ReadInt16();

			// 리스트 아이템 만큼 반복
			for (int i = 0 ; i < listSize ; i++)
			{
				short listitem = kReader.ReadInt16();
				dataList.Add((int)listitem);
			}
		}
	}

	public void Save(XmlDocument kXmlDoc, XmlNode kXmlNode, int iTag = -1)
	{
		string strname = PrefixName;
		if (iTag >=0)	strname += iTag.ToString();
		XmlElement node = kXmlDoc.CreateElement(strname);
		XmlAttribute atr = kXmlDoc.CreateAttribute("KEY");
		atr.Value = key.ToString();
		node.SetAttributeNode(atr);

		// 스트림(bin) 데이터 생성 --------------------------------------------------------
		// 1. 스트림 데이터 
		m_kStream = new MemoryStream();
		BinaryWriter kWriter = new BinaryWriter(m_kStream);
		short listsize = (short)(dataList.Count);					// 리스트 길이
		// The count goes first so RestoreSaveData knows how many shorts to read.
		kWriter.Write(listsize);

		// XML(txt) 데이터 생성 -----------------------------------------------------
		string xmldata = string.Empty;
		atr = kXmlDoc.CreateAttribute("Values");
		if (dataList.Count > 0)	// 존재하지 않는 경우 PASS
		{
			// 비어있지 않을때 ------------------------------------
			// ------------------------------------
			xmldata = dataList[0].ToString();

			// 스트림 데이터 저장
			short listitem = (short)dataList[0];
			kWriter.Write(listitem);

			// 저장된 index 부터 리스트의 끝까지  --------------------
			for ( int i = 1 ; i < dataList.Count ; i++ )
			{
				xmldata += "|";
				xmldata += dataList[i].ToString();

				// 스트림 데이터 저장
				listitem = (short)dataList[i];
				kWriter.Write(listitem);
			}
		}

		atr.Value = xmldata;
		node.SetAttributeNode(atr);

		kXmlNode.AppendChild(node);
	}

	/// <summary>
	/// [4, 7, 9] gives key 20.
	/// </summary>
	public void RefreshKey()
	{
		Key = 0;
		for ( int i = 0 ; i < dataList.Count ; i++ )
			Key += dataList[i];
	}
	// ------------------------------------------------------------------------
	// 키만 세이브/로드 관련 함수
	// ------------------------------------------------------------------------
	public void KeySave()
	{
		PlayerPrefs.SetInt(PrefixName + "Key", key);
	}
	public void KeyLoad()
	{
		key = PlayerPrefs.GetInt(PrefixName + "Key");
	}
}
