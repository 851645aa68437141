/*
 * Sends requests to a ranking and save server over one UDP socket and applies the replies to game
 * state and UI screens. Requests are built the same way: a writer skips four header bytes, writes
 * a packet type and fields, and SendStart fills the header and masks the bytes before an
 * asynchronous send. Replies arrive on socket callback threads, where only those from the server
 * endpoint are wrapped in readers and queued under a lock. LateUpdate drains that queue on the
 * main thread and switches on the first byte. Medal adjustments add a retry coroutine whose flag
 * arrays, indexed by request type, are shared with the reply handler.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class ANetwork : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so R() returns null until this component has awoken.
	/// </summary>
	static ANetwork ms_kInstance;
	EndPoint remoteEP;
	//タグ
	public const byte CLIENT_TAG = 34;
	//ゲーム内で使っているパケット
	public const byte PACKET_MY_RANK = 1;
	public const byte PACKET_SAVE_DATA = 2;
	public const byte PACKET_LOAD_DATA = 3;
	public const byte PACKET_UPDATE_SUB_RANK = 6;
	public const byte PACKET_MY_SUB_RANK = 7;
	public const byte PACKET_ADJUST_MEDALS = 8;
	public const byte PACKET_WORLD_RANK = 17;
	public const byte PACKET_COUNTRY_RANK = 19;
	public const byte PACKET_COUNTRIES_RANK = 21;
	public const byte PACKET_SUB_RANKERS = 22;
	public const byte PACKET_HONOR_RANKS = 24;
	/// <summary>
	/// Resolved once and synchronously when the component instance is created, before Awake, so a
	/// slow lookup delays creation.
	/// </summary>
	System.Net.IPAddress ServerIP = ServerAddress(System.Environment.GetEnvironmentVariable("RANKING_SERVER_HOST") ?? "ranking-server.example");
	const int ServerPortNumber = 12001;
	//UDPソケット
	public System.Net.Sockets.Socket m_kUdpSocket = null;
	//受信キュー
	Queue<BinaryReader> m_kRecvQ = new Queue<BinaryReader>();

	public enum MedalRequestType{
		FirstCallBack,
		EndlessModeReward,
		WeaponUpgrade,

		eMax
	}
	/// <summary>
	/// Both arrays are indexed by a MedalRequestType value from 0 to 2. The server flag is set when
	/// an ADJUST_MEDALS reply of that type arrives and ends the retry loop. The event flag is set
	/// while a MedalRequest of that type is pending and blocks a second one.
	/// </summary>
	bool[] m_isServerCallBack = new bool[3];
	bool[] m_isEventCallBack = new bool[3];

	/// <summary>
	/// Last values passed to MedalRequest. They are shared by all request types, so a newer request
	/// overwrites them; -1 means no request yet.
	/// </summary>
	public int m_iRequestTypeNum = -1;
	public int m_iRequestPrice;
	public int m_iRequestValue;
	/// <summary>
	/// One-shot routing flags: MY_RANK and MY_SUB_RANK replies look at them to pick the screen to
	/// update, and each flag is cleared once a reply has been applied.
	/// </summary>
	public bool bStartRanking;
	public bool bHellLiftMyRanking;
	public bool bInfiniteMyRanking;

	public static ANetwork R()
	{
		return ms_kInstance;
	}

	void Awake ()
    {
		ms_kInstance = this;
		DontDestroyOnLoad(this.gameObject);

        // Binding to port 0 gives an OS-chosen local port, so BeginReceiveFrom can be called
        // before anything has been sent.
        m_kUdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        m_kUdpSocket.Bind(new IPEndPoint(IPAddress.Any, 0));
        remoteEP = new IPEndPoint(ServerIP, ServerPortNumber);
    }

    //サーバーのIPv4アドレス（ソケットはIPv4専用、引けなければどこにも届かないアドレス）
    static IPAddress ServerAddress(string szHost)
    {
        try
        {
            // Only the first IPv4 result is used because the socket is created for InterNetwork;
            // IPv6-only hosts fall through to IPAddress.None.
            return Array.Find(Dns.GetHostAddresses(szHost), kAddress => kAddress.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.None;
        }
        catch (SocketException)
        {
            return IPAddress.None;
        }
    }

    //スタート時
    void Start ()
    {
        // Starts the single receive chain; each completed receive starts the next from
        // RecvCallBack.
        ReceiveStart();
    }

    private void SendCallBack(IAsyncResult aResult)
    {
        try
        {
            // Send failures are swallowed, so a lost request produces no reply. Only medal
            // requests are resent, by MedalRequesttoServer.
            m_kUdpSocket.EndSendTo(aResult);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds a 13-byte little-endian request: bytes 0 to 3 left for SendStart's header, then type
    /// at 4, code at 5 to 6, start rank at 7 to 10, rank count at 11 to 12.
    /// </summary>
    byte[] SendPacketMaker(byte byPacketType, Int16 nCode, int iStartRank, Int16 nRankCount)
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        //ヘッダ分だけ空けておく
        kBinaryWriter.Seek(4, SeekOrigin.Begin);

        kBinaryWriter.Write(byPacketType);
        kBinaryWriter.Write(nCode);
        kBinaryWriter.Write(iStartRank);
        kBinaryWriter.Write(nRankCount);

        return kMemoryBuffer.ToArray();
    }

    //受信開始
    void ReceiveStart()
    {
        try //エラーで強制終了されるのを防ぐ
        {
	        // A datagram larger than this buffer fails EndReceiveFrom, and the catch in
	        // RecvCallBack then restarts receiving.
	        byte[] buffer = new byte[1600];

            m_kUdpSocket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref remoteEP, new AsyncCallback(RecvCallBack), buffer);
        }
        catch (Exception)
        {
        }
    }

    //受信完了時
    void RecvCallBack(IAsyncResult aResult)
    {
        try
        {
            RecvPacket kPacket = new RecvPacket();
			kPacket.m_pbyData = (byte[])aResult.AsyncState;
            EndPoint kFromEP = new IPEndPoint(IPAddress.Any, 0);
			// kFromEP receives the real sender's address; the Equals check below uses it so only
			// datagrams from the server endpoint are queued.
			kPacket.m_iRecvBytes = m_kUdpSocket.EndReceiveFrom(aResult, ref kFromEP);
            // The reader covers only the received byte count, so handlers checking
            // BaseStream.Length see the datagram size, not 1600.
            kPacket.m_kReader = new BinaryReader(new MemoryStream(kPacket.m_pbyData, 0, kPacket.m_iRecvBytes));

            if (kFromEP.Equals(remoteEP))
            {
                lock (m_kRecvQ)
                {
                    m_kRecvQ.Enqueue(kPacket.m_kReader);
                }
            }
	        //次の受信を開始
			byte[] pbyRecvBuffer = new byte[1600];
            m_kUdpSocket.BeginReceiveFrom(pbyRecvBuffer, 0, pbyRecvBuffer.Length, SocketFlags.None, ref remoteEP, new AsyncCallback(RecvCallBack), pbyRecvBuffer);
        }
        catch (Exception)
        {
            // Any failure in completing or queueing restarts the receive chain, so one bad
            // datagram does not stop reception.
            ReceiveStart();
        }
    }

    /// <summary>
    /// Drains every queued reply each frame. The lock is held only for Dequeue, so UI work does not
    /// block the receive thread. A return inside a case leaves the remaining packets for the next
    /// call.
    /// </summary>
    public void RecvDeQueue()
    {
        while (true)
        {
            BinaryReader kReader = null;

            lock (m_kRecvQ)
            {
                if (m_kRecvQ.Count == 0)
                {
                    break;
                }
                kReader = m_kRecvQ.Dequeue();
            }

            // The first byte is the packet type. Every case reads its fields in wire order, so
            // changing a read shifts all later fields.
            int nPacketType = kReader.ReadByte();
            switch ((int) nPacketType)
            {
                case PACKET_HONOR_RANKS:
                    {
                        // Entry count for the loop; the Int16 after it is read only to advance the
                        // stream.
                        int nCateogory = kReader.ReadByte();
                        Int16 nStartRank = kReader.ReadInt16();
                        
                        for (int n = 0; n < nCateogory; n++) 
                        {
                            // Honor entries are experience, name (Int16 byte count, then UTF-8),
                            // time, country. A length of 0 or less gives an empty name with no
                            // bytes consumed.
                            int iExpTemp  = kReader.ReadInt32();                     
                            Int16 nLength = kReader.ReadInt16();
                            string szName = string.Empty;
                            if (nLength > 0)
                            {
                                byte[] pszUTF8 = kReader.ReadBytes((int)nLength);
                                szName = System.Text.Encoding.UTF8.GetString(pszUTF8);
                            }
                            int iTime = kReader.ReadInt32();
                            Int16 nCountry = kReader.ReadInt16();

                            UISingletone<PageInfiniteMode>.Instance.KingRankingItemSet(iExpTemp, nCountry, szName, iTime);
                        }

                        UISingletone<PageInfiniteMode>.Instance.m_kScroll_KingActiveTrue.ResetPosition();
                        UISingletone<PageInfiniteMode>.Instance.m_kScroll_KingActiveTrue.panel.clipOffset = Vector3.zero;
                        // The x position is copied from the other scroll view
                        // (m_kScroll_ActiveTrue), while y is forced to 100.
                        UISingletone<PageInfiniteMode>.Instance.m_kScroll_KingActiveTrue.transform.localPosition = new Vector3(UISingletone<PageInfiniteMode>.Instance.m_kScroll_ActiveTrue.transform.localPosition.x, 100f, 0f);
                        UISingletone<PageInfiniteMode>.Instance.m_kGrid_KingActiveTrue.Reposition();
                        UISingletone<PageInfiniteMode>.Instance.m_kMyRanking.gameObject.SetActive(false);
                    }
                    break;
                case PACKET_SUB_RANKERS:
                    {
                        int nCateogory = kReader.ReadByte();
                        Int16 nRankType = kReader.ReadInt16();

                        // Rank type 100 selects the infinite-mode list, with entries ordered
                        // experience, name, time, country. Any other value is treated as an area
                        // number, with entries ordered time, name, experience, country.
                        if (nRankType == 100)
                        {
                            for (int n = 0; n < nCateogory; n++)
                            {
                                int iExpTemp = kReader.ReadInt32();
                                Int16 nLength = kReader.ReadInt16();
                                string szName = string.Empty;
                                if (nLength > 0)
                                {
                                    byte[] pszUTF8 = kReader.ReadBytes((int)nLength);
                                    szName = System.Text.Encoding.UTF8.GetString(pszUTF8);
                                }
                                int iTime = kReader.ReadInt32();
                                Int16 nCountry = kReader.ReadInt16();

                                UISingletone<PageInfiniteMode>.Instance.RankingItemSet(iExpTemp, nCountry, szName, iTime);
                            }

                            UISingletone<PageInfiniteMode>.Instance.m_kScroll_ActiveTrue.ResetPosition();
                            UISingletone<PageInfiniteMode>.Instance.m_kScroll_ActiveTrue.panel.clipOffset = Vector3.zero;
                            UISingletone<PageInfiniteMode>.Instance.m_kScroll_ActiveTrue.transform.localPosition = new Vector3(UISingletone<PageInfiniteMode>.Instance.m_kScroll_ActiveTrue.transform.localPosition.x, 100f, 0f);
                            UISingletone<PageInfiniteMode>.Instance.m_kGrid_ActiveTrue.Reposition();

                            // My-ranking row is shown for this list but hidden after the honor
                            // list.
                            UISingletone<PageInfiniteMode>.Instance.m_kMyRanking.gameObject.SetActive(true);
                        }
                        else
                        {
                            for (int n = 0; n < nCateogory; n++)
                            {
                                int iTime = kReader.ReadInt32();
                                Int16 nLength = kReader.ReadInt16();
                                string szName = string.Empty;
                                if (nLength > 0)
                                {
                                    byte[] pszUTF8 = kReader.ReadBytes((int)nLength);
                                    szName = System.Text.Encoding.UTF8.GetString(pszUTF8);
                                }
                                int iExp = kReader.ReadInt32();
                                Int16 nCountry = kReader.ReadInt16();
                                UISingletone<PopupHellLiftRanking>.Instance.RankingItemSet(nRankType, iTime, nCountry, szName, iExp);
                            }

                            // The area number is formatted into the localized title string.
                            UISingletone<PopupHellLiftRanking>.Instance.m_kLabel_Title.text = string.Format(StringTable.Instance["UIL_AreaName"], nRankType);
                            UISingletone<PopupHellLiftRanking>.Instance.m_kScroll_ActiveTrue.ResetPosition();
                            UISingletone<PopupHellLiftRanking>.Instance.m_kGrid_ActiveTrue.Reposition();
                        }
                    }
                    break;
                // Type 23 is parsed and displayed exactly like the non-100 branch of
                // PACKET_SUB_RANKERS.
                case 23:
                    {
                        int nCateogory = kReader.ReadByte();
                        Int16 nRankType = kReader.ReadInt16();

                        for (int n = 0; n < nCateogory; n++)
                        {
                            int iTime = kReader.ReadInt32();
                            Int16 nLength = kReader.ReadInt16();
                            string szName = string.Empty;
                            if (nLength > 0)
                            {
                                byte[] pszUTF8 = kReader.ReadBytes((int)nLength);
                                szName = System.Text.Encoding.UTF8.GetString(pszUTF8);
                            }
                            int iExp = kReader.ReadInt32();
                            Int16 nCountry = kReader.ReadInt16();
                            UISingletone<PopupHellLiftRanking>.Instance.RankingItemSet(nRankType, iTime, nCountry, szName, iExp);
                        }

                        UISingletone<PopupHellLiftRanking>.Instance.m_kLabel_Title.text = string.Format(StringTable.Instance["UIL_AreaName"], nRankType);
                        UISingletone<PopupHellLiftRanking>.Instance.m_kScroll_ActiveTrue.ResetPosition();
                        UISingletone<PopupHellLiftRanking>.Instance.m_kGrid_ActiveTrue.Reposition();
                    }
                    break;
                case PACKET_MY_SUB_RANK:
                    {
                        Int16 nRankType = kReader.ReadInt16();
                        int iExp = kReader.ReadInt32();
                        // The flags pick the receiver. If neither is set, the fields are read and
                        // the reply is discarded. Infinite mode has priority when both are set.
                        if(bInfiniteMyRanking)
                        {
                            // An experience of -1 from the server resets the stored infinite-mode
                            // round to 0 before the row is updated.
                            if(iExp == -1)
                            {
                                MonoSingletone<PlayInformation>.Instance.InfinityModeRound = 0;
                            }

                            UISingletone<PageInfiniteMode>.Instance.MyRankingSet(iExp);
                            bInfiniteMyRanking = false;
                        }
                        else if(bHellLiftMyRanking)
                        {
                            if (iExp == -1)
                            {
                                MonoSingletone<PlayInformation>.Instance.HellLiftSecondReset(nRankType);
                                // Area slots are indexed from 0 while rank types count from 1, so
                                // area 1 uses m_AreaSlot[0].
                                UISingletone<PageHellLiftMode>.Instance.m_AreaSlot[nRankType-1].m_kLabel_MyRankTime.text = "--:--:--";
                            }
                            UISingletone<PopupHellLiftRanking>.Instance.MyRankingSet(nRankType, iExp);
                            bHellLiftMyRanking = false;
                        }
                    }
                    break;
                case PACKET_MY_RANK:
                    {
                        int iWorldRank = kReader.ReadInt32();
                        int iCountryRank = kReader.ReadInt32();
                        int iRound = 0;

                        // Round and gold medal fields are optional; they are read only if bytes
                        // remain after the two ranks. Otherwise iRound stays 0.
                        if (kReader.BaseStream.Position < kReader.BaseStream.Length)    // the length data existed
                        {
                            iRound = kReader.ReadInt32();
                            if(iRound < 1)
                            {
                                MonoSingletone<PlayInformation>.Instance.InfinityModeRound = 0;
                            }
                            int iGlodMedal = kReader.ReadInt32();
                            MonoSingletone<PlayInformation>.Instance.GoldMedal = iGlodMedal;
                            if (MonoSingletone<LobbyMain>.Instance != null)
                            {
                                // The top bar label is refreshed only when the lobby exists.
                                UISingletone<BarTop>.Instance.labelGoldMedal.text = string.Format("{0:N0}", MonoSingletone<PlayInformation>.Instance.GetGoldMedalCount());
                            }
                        }
                        // Ranks are stored and shown only at tutorial step 6; at other steps the
                        // reply only updates the round and medals read above.
                        if (MonoSingletone<PlayInformation>.Instance.TutorialStep == 6)
                        {
                            string szPrefKey_World = AObsanorPlatform.R().GetPrefKey("_WORLD_RANK");
                            string szPrefKey_Country = AObsanorPlatform.R().GetPrefKey("_COUNTRY_RANK");
                            // The default is the new rank, so with no stored rank the offset is 0.
                            // With a stored world rank of 120 and a new one of 100, the offset is
                            // 120 - 100 = 20, a positive climb.
                            int iPreWorldRank = PlayerPrefs.GetInt(szPrefKey_World, iWorldRank);
                            int iPreCountryRank = PlayerPrefs.GetInt(szPrefKey_Country, iCountryRank);

                            PlayerPrefs.SetInt(szPrefKey_World, iWorldRank);
                            PlayerPrefs.SetInt(szPrefKey_Country, iCountryRank);
                            PlayerPrefs.Save();

                            int iWorldRankOffset = iPreWorldRank - iWorldRank;
                            int iCountryRankOffset = iPreCountryRank - iCountryRank;

                            if (bStartRanking)
                            {
                                UISingletone<StartRankingPopup>.Instance.MyRankingShow(iWorldRank, iCountryRank, iWorldRankOffset, iCountryRankOffset, iRound);
                                bStartRanking = false;
                            }
                            else
                            {
                                UISingletone<PageRanking>.Instance.MyRankingSet(iWorldRank, iCountryRank);
                            }
                        }
                    }
                    break;
                case PACKET_ADJUST_MEDALS:
                    {
                        // The error byte is read only to advance the stream. The type byte indexes
                        // the three-element flag arrays.
                        byte byError = kReader.ReadByte();
                        byte byType = kReader.ReadByte();
                        int iGoldSum = kReader.ReadInt32();
                        // Setting this flag ends the MedalRequesttoServer retry loop for this type
                        // at its next check.
                        m_isServerCallBack[byType] = true;

                        MonoSingletone<PlayInformation>.Instance.GoldMedal = iGoldSum;
                        if (byType != 0)
                        {
                            // Requests other than FirstCallBack (type 0) also set the baseline
                            // PreGoldMedal to the server total.
                            MonoSingletone<PlayInformation>.Instance.PreGoldMedal = iGoldSum;
                        }

                        if (MonoSingletone<LobbyMain>.Instance != null)
                        {
                            UISingletone<BarTop>.Instance.labelGoldMedal.text = string.Format("{0:N0}", MonoSingletone<PlayInformation>.Instance.GetGoldMedalCount());
                        }

						// Local follow-up runs only if this client has a pending MedalRequest of
						// this type. Replies without one map to eMax and do nothing. Only
						// WeaponUpgrade has a follow-up.
						switch(m_isEventCallBack[byType] ? (MedalRequestType)byType : MedalRequestType.eMax)
						{
						case MedalRequestType.WeaponUpgrade:
							{
							int nGunId = UISingletone<PageGun>.Instance.currentGunInfo.indexId;
                            for (int i = (int)GunAbilityKind.Damage; i < (int)GunAbilityKind.MAX; ++i)
                            {
                                // Every ability kind from Damage up to MAX is incremented once for
                                // the selected gun.
                                MonoSingletone<PlayInformation>.Instance.GunAbilityInc(nGunId, (GunAbilityKind)i);
                            }
                            // Uses the shared m_iRequestValue, which holds whatever the latest
                            // MedalRequest stored.
                            MonoSingletone<PlayInformation>.Instance.UsedGold(m_iRequestValue);
                            MonoSingletone<PlayInformation>.Instance.Save();

                            UISingletone<PageGun>.Instance.SelectGunRefresh();
                            UISingletone<PageGun>.Instance.SelectSure(false);

                            UISingletone<PageEffect>.Instance.WeaponUpgradeEffect(UISingletone<PageEffect>.Instance.WeaponUpgradePoint);
                            UISingletone<PageGun>.Instance.UpgradeLoading.SetActive(false);

                            }
							break;
						default:
							break;
						}
                        // Clears the pending flag so a new MedalRequest of this type can start.
                        m_isEventCallBack[byType] = false;
                    }
                    break;
                case PACKET_LOAD_DATA:
                    {
                        short nError = kReader.ReadInt16();
                        if (nError <= 0)
                        {
                            // A zero or negative status ends the whole drain for this frame.
                            return;
                        }
                        // Before the tutorial has passed GAME_START, a notice is shown instead of
                        // restoring, and the save data is not read.
                        if (MonoSingletone<PlayInformation>.Instance.TutorialStep <= (int)PlayInformation.TutorialType.GAME_START)
                        {
                            UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_LoadOK"].Convert(), "SaveFileLoad");
                            return;
                        }

                        // The reader is positioned just after the status field, so
                        // RestoreSaveAllData consumes the rest of the datagram.
                        MonoSingletone<PlayInformation>.Instance.RestoreSaveAllData(kReader);

                        if (TutorialManager.instance)
                        {
                            // A running tutorial is removed after a restore; references to it are
                            // cleared on both TutorialManager and LobbyMain.
                            Destroy(TutorialManager.instance.ObjTutorial);
                            TutorialManager.instance = null;
                            MonoSingletone<LobbyMain>.Instance.m_kTutorialManager = null;
                        }
                        UISingletone<GameOption>.Instance.SaveLanguage(MonoSingletone<PlayInformation>.Instance.language);
                        UISingletone<BarTop>.Instance.labelStar.text = string.Format("{0}", MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint());
                        UISingletone<MyWeaponInfo>.Instance.Refresh();
                        MonoSingletone<PlayInformation>.Instance.DataRecordAchievementSet();
                        UISingletone<BarBottom>.Instance.Refresh();
                        MonoSingletone<PlayInformation>.Instance.Save();
                    }
                    break;
                default:
                    {
                        // Other packet types go to the ranking page with the reader placed just
                        // after the type byte. Without that page, the packet is dropped.
                        if (null != UISingletone<PageRanking>.Instance)
                        {
                            UISingletone<PageRanking>.Instance.RecvRankingPacket(kReader, nPacketType);	
                        }
                    }
                    break;
            }
        }
    }

    void SendStart(byte[] pbySendBuffer)
    {
        try
        {
            // The stream wraps the finished buffer and cannot grow, so these writes overwrite the
            // four reserved header bytes in place.
            MemoryStream kMemoryBuffer = new MemoryStream(pbySendBuffer);
            BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);
            // Header layout: tag at byte 0, key at bytes 1 to 2, checksum at byte 3, and payload
            // from byte 4.
            kBinaryWriter.Write(CLIENT_TAG);

            Int16 nRandom = (Int16)UnityEngine.Random.Range(0x1111, 0x7fff);
            kBinaryWriter.Write(nRandom);
            // The key is written before this XOR, so the mask is the low byte of the key XORed
            // with 0x5678. For example, key 0x1234 gives 0x444C, and each byte is XORed with 0x4C.
            nRandom ^= 0x5678;

            byte byCheckSum = 0;
            // The checksum is the XOR of all payload bytes from index 4 on and is computed before
            // masking.
            for (int i = 4; i < pbySendBuffer.Length; ++i)
            {
                byCheckSum ^= pbySendBuffer[i];
			}
            kBinaryWriter.Write((byte)byCheckSum);

            // Masking starts at index 3, so the checksum is masked but the tag and key stay
            // readable.
            for (int i = 3; i < pbySendBuffer.Length; ++i)
            {
                pbySendBuffer[i] ^= (byte)nRandom;
            }

            SendPacket kSendPacket = new SendPacket();
            kSendPacket.m_iOffset = 0;
            kSendPacket.m_iSize = pbySendBuffer.Length;
            kSendPacket.m_pbyData = pbySendBuffer;
            // The finished buffer is sent asynchronously to the server endpoint and completed in
            // SendCallBack.
            m_kUdpSocket.BeginSendTo(kSendPacket.m_pbyData, 0, kSendPacket.m_iSize, SocketFlags.None, remoteEP, new AsyncCallback(SendCallBack), kSendPacket.m_pbyData);
        }
        catch (System.Net.Sockets.SocketException e)
        {
            System.Console.WriteLine(e.Message);
        }
    }

    public void SendStart(byte byPacketType, int iCode, int iStartRank, Int16 nRankCount)
    {
        // Only the low 16 bits of iCode are kept, so values outside the Int16 range wrap.
        Int16 nCode = (Int16)iCode;
        byte[] pbySendBuffer = SendPacketMaker(byPacketType, nCode, iStartRank, nRankCount);

        SendStart(pbySendBuffer);
    }

    public void Send_PACKET_UPDATE_SUB_RANK(Int16 nSubRankType, int iScore)
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        // Every request builder skips the four header bytes so that SendStart can fill them after
        // the payload is complete.
        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_UPDATE_SUB_RANK);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);
        kBinaryWriter.Write(nSubRankType);
        kBinaryWriter.Write(iScore);
        // Like the other builders, this one fetches user ID, country and nickname from the
        // platform singletons, whose R() must already be set.
        Int16 nCountry = (Int16)AJavaPlugin.R().GetCountryCode();
        kBinaryWriter.Write(nCountry);
        string stNickName = AObsanorPlatform.R().GetNickName();
        WriteString(kBinaryWriter, stNickName);

        SendStart(kMemoryBuffer.ToArray());
    }

    public void Send_PACKET_MY_SUB_RANK(Int16 nSubRankType)
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_MY_SUB_RANK);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);
        kBinaryWriter.Write(nSubRankType);

        SendStart(kMemoryBuffer.ToArray());
    }

    public void Send_PACKET_ADJUST_MEDALS(Int16 nAdjCount, byte byRequestType)
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_ADJUST_MEDALS);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);
        kBinaryWriter.Write(byRequestType);
        // The price is sent as an Int16 after the request type; MedalRequesttoServer truncates the
        // int price to fit.
        kBinaryWriter.Write(nAdjCount);

        SendStart(kMemoryBuffer.ToArray());
    }

    /// <summary>
    /// Writes an Int16 UTF-8 byte count followed by the bytes, so "abc" becomes 03 00 61 62 63. An
    /// empty string writes only 0, and a null one throws on Length.
    /// </summary>
    void WriteString(BinaryWriter kWriter, string stValue)
    {
	    int len = stValue.Length + 1;
        if (len > 1)
        {
			byte[] ptr = Encoding.UTF8.GetBytes(stValue);
			// The count is in bytes, not characters, so multi-byte text gives a larger prefix than
			// stValue.Length.
			Int16 nTemp = (Int16)ptr.Length;
            kWriter.Write(nTemp);
            kWriter.Write(ptr);
        }
        else
        {
            Int16 nTemp = 0;
            kWriter.Write(nTemp);
        }

        return;
    }

    public void SendGameData()
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_SAVE_DATA);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);
        string stNickName = AObsanorPlatform.R().GetNickName();
        WriteString(kBinaryWriter, stNickName);
        string stDeviceName = SystemInfo.deviceName;
        WriteString(kBinaryWriter, stDeviceName);
		string model = SystemInfo.deviceModel;
		WriteString(kBinaryWriter, model);
		// Clan 0, state 2 and spot 0 below are fixed values written in their field positions.
		short nClan = (short)0;
		kBinaryWriter.Write(nClan);
        byte uiState = 2;
        kBinaryWriter.Write(uiState);
        Int16 nCountry = (Int16)AJavaPlugin.R().GetCountryCode();
        kBinaryWriter.Write(nCountry);
        Int16 nAppVersion = (Int16)AObsanorPlatform.R().GetAppVersion();
        kBinaryWriter.Write(nAppVersion);
        int iGold = MonoSingletone<PlayInformation>.Instance.gold;
        kBinaryWriter.Write(iGold);

        int iGem = MonoSingletone<PlayInformation>.Instance.cash;
        kBinaryWriter.Write(iGem);

        int iXp = MonoSingletone<PlayInformation>.Instance.xp;
        kBinaryWriter.Write(iXp);
        int ispot = 0;
        kBinaryWriter.Write(ispot);
        Int16 nLength = (Int16)0;
        // Position of a placeholder length that is patched after the save data is written.
        long lengthPosition = kBinaryWriter.BaseStream.Position;
        kBinaryWriter.Write(nLength);
        MonoSingletone<PlayInformation>.Instance.WriteSaveAllData(kBinaryWriter);
        long endPosition = kBinaryWriter.BaseStream.Position;

        // The length counts from the placeholder itself, so it includes its own 2 bytes. With 100
        // bytes of save data, the value written is 102.
        nLength = (Int16)(endPosition - lengthPosition);
        // The stream is moved back only to patch the length. ToArray returns the whole stream, so
        // the earlier seek position does not matter.
        kBinaryWriter.Seek((int)lengthPosition, SeekOrigin.Begin);
        kBinaryWriter.Write(nLength);

        SendStart(kMemoryBuffer.ToArray());
    }

    public void RequestMyRanking()
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_MY_RANK);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);
        int iXp = MonoSingletone<PlayInformation>.Instance.xp;
        kBinaryWriter.Write(iXp);
        Int16 nCountry = (Int16)AJavaPlugin.R().GetCountryCode();
        kBinaryWriter.Write(nCountry);
        
        SendStart(kMemoryBuffer.ToArray());
    }

    public void RequestBackupData()
    {
        MemoryStream kMemoryBuffer = new MemoryStream();
        BinaryWriter kBinaryWriter = new BinaryWriter(kMemoryBuffer);

        kBinaryWriter.Seek(4, SeekOrigin.Begin);
        kBinaryWriter.Write(PACKET_LOAD_DATA);
        string stUserID = AObsanorPlatform.R().GetUserID();
        WriteString(kBinaryWriter, stUserID);

        SendStart(kMemoryBuffer.ToArray());
    }

	// Update is called once per frame
	void LateUpdate () {
        // Replies are applied in LateUpdate, so UI changes happen on the main thread after this
        // frame's Update calls.
        RecvDeQueue();
	}

	public void MedalRequest(int iRequestTypeNum, int iRequestPrice, int iRequestValue = 0)
    {
        // Only one request of each type may be pending; a duplicate call while the flag is set is
        // ignored.
        if (m_isEventCallBack[iRequestTypeNum])
        {
            return;
        }
        m_isEventCallBack[iRequestTypeNum] = true;
        m_iRequestTypeNum = iRequestTypeNum;
        m_iRequestPrice = iRequestPrice;
        m_iRequestValue = iRequestValue;

        // StartCoroutine runs the coroutine up to its first yield at once, so it copies the fields
        // before another MedalRequest can change them.
        StartCoroutine(MedalRequesttoServer());
    }

    IEnumerator MedalRequesttoServer()
    {
        //このリクエストの種類と価格（待つ間に別のリクエストが書き換える）
        int iRequestTypeNum = m_iRequestTypeNum;
        int iRequestPrice = m_iRequestPrice;
        // The request is sent up to 5 times, 5 seconds apart, stopping once a reply sets the
        // server flag. That is at most about 25 seconds.
        int iCount = 5;
        while (!m_isServerCallBack[iRequestTypeNum] && iCount > 0)
        {
            iCount--;
            ANetwork.R().Send_PACKET_ADJUST_MEDALS((short)iRequestPrice, (byte)iRequestTypeNum);
            yield return new WaitForSeconds(5.0f);
        }

        // With no reply, the pending flag is cleared here. With a reply, the ADJUST_MEDALS handler
        // clears it after its follow-up.
        if (!m_isServerCallBack[iRequestTypeNum])
        {
            m_isEventCallBack[iRequestTypeNum] = false;
        }
        // Reset so the next request of this type starts waiting again.
        m_isServerCallBack[iRequestTypeNum] = false;
        yield break;
    }
}
