/*
 * Shows the world, area and country leaderboards in a page with three toggles. Turning a toggle on
 * sets RankingType and sends a ranking request. Each reply packet is then passed to
 * RecvRankingPacket, which parses the player or country records into a pool of 100 prebuilt
 * RankingSlotUi rows. Rows are moved between a holding grid and the two visible grids by
 * reparenting them, not by creating or destroying objects. MyRankingSet fills the separate "my
 * rank" row and reads RankingType to decide which of its two rank arguments to show.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class PageRanking : UISingletone<PageRanking>
{
	#region SETTER/GETTER
	#endregion
	
	#region PUBLIC_VARIABLES
	public UIGrid m_kGrid = null;
	public UIGrid m_kNationGrid = null;

	public UIScrollView m_kScrollView = null;
	public UIScrollView m_kNationScrollView = null;

	public UIGrid m_kActiveFalseGrid = null;

	public UIToggle m_kTogWouldRanking = null;
	public UIToggle m_kTogAreaRanking = null;
	public UIToggle m_kTogCountryRanking = null;

	/// <summary>
	/// Pool of row widgets filled by RankingObjCreate; a record with rank r is always drawn in
	/// element r - 1.
	/// </summary>
	public List<RankingSlotUi> m_kListObject = new List<RankingSlotUi>();
	public List<List<int>> m_kListRanking = new List<List<int>>();
	#endregion
	
	#region PROTECTED_VARIABLES
	private GameObject m_kPrefabRankingItem = null;
	private GameObject m_kObjRankingItem = null;
	#endregion
	
	#region PRIVATE_VARIABLES
	/// <summary>
	/// Number of records parsed since the last request-type packet; CountryRank starts its loop
	/// from this value.
	/// </summary>
	private int iRankingItemCount = 0;
	public RankingSlotUi m_kMyRanking = null;

	/// <summary>
	/// 0 = world, 1 = area, 2 = country, set by the toggle handlers; it stays -1 until Init runs.
	/// </summary>
	private int RankingType = -1;
	#endregion
	
	#region MONO	
	/// <summary>
	/// Hooks the three toggles to their handlers by method name, so renaming those methods breaks
	/// the link silently. It then loads the row prefab and builds the 100-row pool that the rest of
	/// the page indexes into.
	/// </summary>
	private void Init()
	{
		RankingType = 0;

		EventDelegate kEvent = new EventDelegate(this, "WouldRankingToggle");
		EventDelegate.Add(m_kTogWouldRanking.onChange, kEvent);

		kEvent = new EventDelegate(this, "AreaRankingToggle");
		EventDelegate.Add(m_kTogAreaRanking.onChange, kEvent);

		kEvent = new EventDelegate(this, "CountryRankingToggle");
		EventDelegate.Add(m_kTogCountryRanking.onChange, kEvent);

		m_kPrefabRankingItem = Resources.Load("Ui/Item/Item_Ranking") as GameObject;
		RankingObjCreate(100);
	}

	private void OnEnable()
	{
		// Requests world rankings whenever the page opens; the call does nothing unless the world
		// toggle is currently on.
		WouldRankingToggle();
		UISingletone<BarTop>.Instance.BackShow(true);
	}

	private void OnDisable()
	{
		ToggleReset();
	}
	#endregion

	#region DELEGATE_FUNCTIONS
	#endregion

	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// Grouped toggles refuse to turn off while optionCanBeNone is false. It is raised so the area
	/// and country toggles can be cleared and the world toggle turned on. It is then lowered again
	/// so the user can't leave every tab off.
	/// </summary>
	public void ToggleReset()
	{
		m_kTogCountryRanking.optionCanBeNone = true;
		m_kTogCountryRanking.value = false;
		m_kTogAreaRanking.optionCanBeNone = true;
		m_kTogAreaRanking.value = false;
		m_kTogWouldRanking.optionCanBeNone = true;
		m_kTogWouldRanking.value = true;
		m_kTogCountryRanking.optionCanBeNone = false;
		m_kTogAreaRanking.optionCanBeNone = false;
		m_kTogWouldRanking.optionCanBeNone = false;
	}

	// Ranking GameObject 미리 100개 생성
	private void RankingObjCreate(int iSlotCount)
	{
		for(int i=0; i < iSlotCount; i++)
		{
			GameObject obj = Instantiate(m_kPrefabRankingItem);
			obj.transform.parent = m_kActiveFalseGrid.transform;
			obj.transform.localScale = Vector3.one;
			obj.name = "Item_Ranking" + i;

			RankingSlotUi kUi = obj.GetComponent<RankingSlotUi>();

			if (null != kUi)
			{
				m_kListObject.Add(kUi);
			}
		}
	}

	// 랭킹 게임오브젝트 비활성화!!
	private void ReSetRankingObject()
	{
		// Returns the first 100 pooled rows to the holding grid, clearing both visible grids
		// before a fresh list is drawn.
		for (int i = 0; i < 100; ++i)
		{
			m_kListObject[i].transform.parent = m_kActiveFalseGrid.transform;
		}
	}

	public void Refresh()
	{
		m_kGrid.Reposition();
		m_kScrollView.ResetPosition();

		m_kNationGrid.Reposition();
		m_kNationScrollView.ResetPosition();
	}

	public void MyRankingSet(int iWorldRanking, int iCountryRanking)
	{
		// Ranks 1 to 3 show a medal sprite instead of a number: rank 1 maps to "icon_rank0" and
		// rank 3 to "icon_rank2". When RankingType is 2, the rank display is left as it was.
		if (RankingType == 0)
		{
			if (iWorldRanking < 4)
			{
				m_kMyRanking.m_kLblRank.gameObject.SetActive(false);
				m_kMyRanking.m_kSptRank.gameObject.SetActive(true);
				m_kMyRanking.m_kSptRank.spriteName = "icon_rank" + (iWorldRanking - 1); 
			}
			else
			{
				m_kMyRanking.m_kLblRank.gameObject.SetActive(true);
				m_kMyRanking.m_kSptRank.gameObject.SetActive(false);
				m_kMyRanking.m_kLblRank.text = iWorldRanking.ToString();
			}
		}
		else if (RankingType == 1)
		{
			if (iCountryRanking < 4)
			{
				m_kMyRanking.m_kLblRank.gameObject.SetActive(false);
				m_kMyRanking.m_kSptRank.gameObject.SetActive(true);
				m_kMyRanking.m_kSptRank.spriteName = "icon_rank" + (iCountryRanking - 1);
			}
			else
			{
				m_kMyRanking.m_kLblRank.gameObject.SetActive(true);
				m_kMyRanking.m_kSptRank.gameObject.SetActive(false);
				m_kMyRanking.m_kLblRank.text = iCountryRanking.ToString();
			}
		}


		int iLocal = AJavaPlugin.R().GetCountryCode();
		m_kMyRanking.m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(iLocal).ToLower();
		m_kMyRanking.m_kLblCountry.text = AJavaPlugin.R().GetCountryName(iLocal);
		m_kMyRanking.m_kLblNicName.text = AObsanorPlatform.R().GetNickName();
		// The score shown for the player is their local xp, formatted with thousands separators,
		// not a value taken from the packet.
		m_kMyRanking.m_kLblScore.text = string.Format("{0:N0}", PlayInformation.Instance.xp);
		m_kMyRanking.m_kLblPerson.gameObject.SetActive(false);
	}

	public void RecvRankingPacket(BinaryReader kRecvObj, int iPacketType)
	{
		// The first byte of every ranking packet is the record count, so at most 255 records
		// arrive per packet.
		int iPlayerCount = kRecvObj.ReadByte();

		switch (iPacketType)
		{
		case (int)ENetwork.MsgType.WorldRankingReq:
			{
				// A request-type packet starts a new list, so the pool is cleared and the counter
				// zeroed. Ack-type packets skip this and append to the rows already drawn.
				ReSetRankingObject();
				iRankingItemCount = 0;
			}
			break;
		case (int)ENetwork.MsgType.WorldRankingAck:
			break;
		case (int)ENetwork.MsgType.LocalRankingReq:
			{
				ReSetRankingObject();
				iRankingItemCount = 0;
			}
			break;
		case (int)ENetwork.MsgType.LocalRankingAck:
			break;
		case (int)ENetwork.MsgType.CountryRankingReq:
			{
				ReSetRankingObject();
				iRankingItemCount = 0;
			}
			break;
		case (int)ENetwork.MsgType.CountryRankingAck:
			break;
		}

		// Refresh runs after parsing, so the grids lay out the rows that were just reparented.
		CountryRank(kRecvObj, iPacketType, iPlayerCount);
		Refresh();
	}
	
	/// <summary>
	/// Parses iPlayerCount records from the reader. A country record is int32 rank, int16 country
	/// code, int32 count and int32 player total. Any other record is int32 rank, int16 country
	/// code, int16 name length, that many UTF-8 name bytes and int32 score. Every field is read
	/// even when the record is not drawn, so the reader stays aligned for the next record.
	/// </summary>
	private void CountryRank(BinaryReader kRecvObj, int iPacketType, int iPlayerCount)
	{
		int iStartCount = iRankingItemCount;

		if (iPacketType == (int)ENetwork.MsgType.CountryRankingReq || iPacketType == (int)ENetwork.MsgType.CountryRankingAck )
		{
			for (int i = iStartCount; i < iStartCount + iPlayerCount; ++i)
			{
				++iRankingItemCount;

				// Country lists hide the "my rank" row; the player branch below shows it.
				m_kMyRanking.gameObject.SetActive(false);
				int iRanking = kRecvObj.ReadInt32();
				int iLocal = (int)kRecvObj.ReadInt16();
				int iCount = kRecvObj.ReadInt32();
				int iUserPeolpe = kRecvObj.ReadInt32();

				string szCountryCode = AJavaPlugin.R().GetCountrycode(iLocal);

				// A rank below 1 is read and then skipped, leaving no row for that record.
				if (iRanking >= 1)
				{
					m_kListObject[iRanking - 1].gameObject.SetActive(true);

					if (iRanking < 4)
					{
						m_kListObject[iRanking - 1].m_kLblRank.gameObject.SetActive(false);
						m_kListObject[iRanking - 1].m_kSptRank.gameObject.SetActive(true);
						m_kListObject[iRanking - 1].m_kSptRank.spriteName = "icon_rank" + (iRanking - 1);
					}
					else
					{
						m_kListObject[iRanking - 1].m_kLblRank.gameObject.SetActive(true);
						m_kListObject[iRanking - 1].m_kSptRank.gameObject.SetActive(false);
						m_kListObject[iRanking - 1].m_kLblRank.text = iRanking.ToString();
					}

					m_kListObject[iRanking - 1].m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(iLocal).ToLower();
					m_kListObject[iRanking - 1].m_kLblCountry.text = AJavaPlugin.R().GetCountryName(iLocal);
					m_kListObject[iRanking - 1].m_kLblPerson.text = string.Format("{0:N0}", iUserPeolpe);
					m_kListObject[iRanking - 1].m_kLblScore.text = string.Format("{0:N0}", iCount);

					m_kListObject[iRanking - 1].m_kLblPerson.gameObject.SetActive(true);
					m_kListObject[iRanking - 1].m_kLblNicName.gameObject.SetActive(false);

					// The row moves into the nation grid and its drag is routed to the nation
					// scroll view, so dragging the row scrolls the list it now sits in.
					m_kListObject[iRanking - 1].transform.parent = m_kNationGrid.transform;
					m_kListObject[iRanking - 1].GetComponent<UIDragScrollView>().scrollView = m_kNationScrollView;
				}
			}
		}
		else
		{
			for (int i = iStartCount; i < iStartCount + iPlayerCount; ++i)
			{
				++iRankingItemCount;

				m_kMyRanking.gameObject.SetActive(true);
				int iRanking = kRecvObj.ReadInt32();
				int iLocal = (int)kRecvObj.ReadInt16();
				int iNickNameLen = (int)kRecvObj.ReadInt16();
				string szCountryCode = AJavaPlugin.R().GetCountrycode(iLocal);
				byte[] szName;
				string szNickName;
				// A zero or negative length reads no bytes and gives an empty nickname.
				if (iNickNameLen > 0)
				{
					szName = kRecvObj.ReadBytes(iNickNameLen);
					szNickName = Encoding.UTF8.GetString(szName);
				}
				else
				{
					szNickName = string.Empty;
				}
				int iCount = kRecvObj.ReadInt32();

				if (iRanking >= 1)
				{
					m_kListObject[iRanking - 1].gameObject.SetActive(true);

					if (iRanking < 4)
					{
						m_kListObject[iRanking - 1].m_kLblRank.gameObject.SetActive(false);
						m_kListObject[iRanking - 1].m_kSptRank.gameObject.SetActive(true);
						m_kListObject[iRanking - 1].m_kSptRank.spriteName = "icon_rank" + (iRanking - 1).ToString();
					}
					else
					{
						m_kListObject[iRanking - 1].m_kLblRank.gameObject.SetActive(true);
						m_kListObject[iRanking - 1].m_kSptRank.gameObject.SetActive(false);
						m_kListObject[iRanking - 1].m_kLblRank.text = iRanking.ToString();
					}

					m_kListObject[iRanking - 1].m_kSptCountry.spriteName = AJavaPlugin.R().GetCountrycode(iLocal).ToLower();
					m_kListObject[iRanking - 1].m_kLblCountry.text = AJavaPlugin.R().GetCountryName(iLocal);
					m_kListObject[iRanking - 1].m_kLblNicName.text = szNickName;
					m_kListObject[iRanking - 1].m_kLblScore.text = string.Format("{0:N0}", iCount);

					m_kListObject[iRanking - 1].m_kLblPerson.gameObject.SetActive(false);
					m_kListObject[iRanking - 1].m_kLblNicName.gameObject.SetActive(true);

					// Player rows go to the main grid and scroll view instead of the nation ones.
					m_kListObject[iRanking - 1].transform.parent = m_kGrid.transform;
					m_kListObject[iRanking - 1].GetComponent<UIDragScrollView>().scrollView = m_kScrollView;
				}
			}
		}
	}
	#endregion
	
	#region PROTECTED_FUNCTIONS
	private void WouldRankingToggle()
	{
		// onChange fires when a toggle turns off as well as on, so only the toggle that became
		// active sends a request.
		if (m_kTogWouldRanking.value == false)
			return;

		RankingType = 0;
		int iLocal = AJavaPlugin.R().GetCountryCode();

		// Every tab sends the player's own country code with the same 1 and 100 arguments, then
		// asks separately for the player's own rank.
		ANetwork.R().SendStart((byte)ENetwork.MsgType.WorldRankingReq, iLocal, 1, 100);
		ANetwork.R().RequestMyRanking();
	}

	private void AreaRankingToggle()
	{
		if (m_kTogAreaRanking.value == false)
			return;

		RankingType = 1;
		int iLocal = AJavaPlugin.R().GetCountryCode();

		ANetwork.R().SendStart((byte)ENetwork.MsgType.LocalRankingReq, iLocal, 1, 100);
		ANetwork.R().RequestMyRanking();
	}

	private void CountryRankingToggle()
	{
		if (m_kTogCountryRanking.value == false)
			return;

		RankingType = 2;
		int iLocal = AJavaPlugin.R().GetCountryCode();

		ANetwork.R().SendStart((byte)ENetwork.MsgType.CountryRankingReq, iLocal, 1, 100);
		ANetwork.R().RequestMyRanking();
	}
	#endregion
}
