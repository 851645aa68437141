// Stand-in of the game's ranking server (UDP, port 12001): rankings by XP (world, own country, countries), the endless
// (sub rank 100, most rounds first) and Hell Lift (sub rank = area, fewest seconds first) rankings, the endless "kings"
// (honor), cloud save and gold medals, written from the packets of 001_Assets/src/Assets/Scripts/ANetwork.cs and its
// callers (PageRanking, PageInfiniteMode, PopupHellLiftRanking, StartRankingPopup). It keeps what it is sent in ranking.json
// in its data folder (the setting GAME_SERVER_DATA, else game-servers in the system's temp folder), which every start on
// this machine shares: read at the start, written after each change.
// A request is [34][Int16 random][checksum][type][body...]: bytes from 3 on are XORed with (byte)(random ^ 0x5678) and
// the checksum is the XOR of the plain bytes from 4 on. A reply is [type][body...], little-endian, at most 1600 bytes
// (ANetwork's receive buffer); long lists go out in several replies (the first with the request's type, then its "Ack").
// Saves, sub rank updates and the rest that ANetwork does not read get no reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace RankingServer
{
    public static class Server
    {
        public const int DefaultPort = 12001;
        public const byte CLIENT_TAG = 34;
        public const short ENDLESS_RANK = 100;
        const int MAX_REPLY = 1600;

        class User
        {
            public string m_stUserID, m_stNickName = string.Empty;
            public short m_nCountry;
            public int m_iXp, m_iGoldMedal, m_iKing, m_iOrder;
            public bool m_bXp;
            public byte[] m_pbySave;
            public Dictionary<short, int> m_dicSubScore = new Dictionary<short, int>();
        }

        static readonly object ms_kLock = new object();
        static Socket ms_kSocket;
        static Dictionary<string, User> ms_dicUser = new Dictionary<string, User>();
        static string ms_stSaved;
        static readonly JsonSerializerOptions ms_kJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static int Port { get; private set; }
        public static TextWriter Log { get; set; }

        // port 0 takes a free port; the port in use is returned (and kept in Port).
        public static int Start(int port)
        {
            lock (ms_kLock)
            {
                if (ms_kSocket != null) throw new InvalidOperationException("ranking server already started on port " + Port);
                string stFile = DataFile();
                Directory.CreateDirectory(Path.GetDirectoryName(stFile));
                ms_stSaved = File.Exists(stFile) ? File.ReadAllText(stFile) : null;
                ms_dicUser = ms_stSaved == null ? new Dictionary<string, User>() : JsonSerializer.Deserialize<Dictionary<string, User>>(ms_stSaved, ms_kJson);
                Socket kSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                kSocket.Bind(new IPEndPoint(IPAddress.Loopback, port));
                ms_kSocket = kSocket;
                Port = ((IPEndPoint)kSocket.LocalEndPoint).Port;
                Thread kThread = new Thread(() => Serve(kSocket)) { IsBackground = true, Name = "RankingServer" };
                kThread.Start();
                return Port;
            }
        }

        // ranking.json in the data folder that every start on this machine shares.
        static string DataFile()
        {
            string stFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            return Path.Combine(string.IsNullOrEmpty(stFolder) ? Path.Combine(Path.GetTempPath(), "game-servers") : stFolder, "ranking.json");
        }

        // ranking.json written anew when the state changed.
        static void Save()
        {
            string stText = JsonSerializer.Serialize(ms_dicUser, ms_kJson);
            if (stText == ms_stSaved) return;
            File.WriteAllText(DataFile(), stText);
            ms_stSaved = stText;
        }

        public static void Stop()
        {
            lock (ms_kLock)
            {
                if (ms_kSocket == null) return;
                ms_kSocket.Close();
                ms_kSocket = null;
            }
        }

        static void Serve(Socket kSocket)
        {
            byte[] pbyBuffer = new byte[65536];
            while (true)
            {
                EndPoint kFrom = new IPEndPoint(IPAddress.Any, 0);
                int iSize;
                try { iSize = kSocket.ReceiveFrom(pbyBuffer, ref kFrom); }
                catch (SocketException) { if (ms_kSocket == kSocket) continue; return; }
                catch (ObjectDisposedException) { return; }
                try
                {
                    List<byte[]> kReplies;
                    lock (ms_kLock) { kReplies = Handle(pbyBuffer, iSize); Save(); }
                    foreach (byte[] pbyReply in kReplies)
                        kSocket.SendTo(pbyReply, kFrom);
                }
                catch (ObjectDisposedException) { return; }
                catch (Exception e) { Write("bad packet from " + kFrom + ": " + e.Message); }
            }
        }

        static List<byte[]> Handle(byte[] pbyBuffer, int iSize)
        {
            List<byte[]> kReplies = new List<byte[]>();
            if (iSize < 5 || pbyBuffer[0] != CLIENT_TAG) return kReplies;
            byte[] pbyData = new byte[iSize];
            Array.Copy(pbyBuffer, pbyData, iSize);
            byte byKey = (byte)(BitConverter.ToInt16(pbyData, 1) ^ 0x5678);
            byte byCheckSum = 0;
            for (int i = 3; i < iSize; ++i) pbyData[i] ^= byKey;
            for (int i = 4; i < iSize; ++i) byCheckSum ^= pbyData[i];
            if (byCheckSum != pbyData[3]) { Write("checksum mismatch, dropped"); return kReplies; }

            BinaryReader kReader = new BinaryReader(new MemoryStream(pbyData, 4, iSize - 4));
            byte byType = kReader.ReadByte();
            switch (byType)
            {
                case 1: // PACKET_MY_RANK: id, xp, country -> world rank, country rank, endless rank, gold medals
                    {
                        User kUser = GetUser(ReadString(kReader));
                        kUser.m_iXp = kReader.ReadInt32();
                        kUser.m_nCountry = kReader.ReadInt16();
                        kUser.m_bXp = true;
                        Write("my rank " + kUser.m_stUserID + " xp " + kUser.m_iXp);
                        List<User> kWorld = XpRanking(null);
                        List<User> kCountry = XpRanking(kUser.m_nCountry);
                        kReplies.Add(Reply(byType, w =>
                        {
                            w.Write(kWorld.IndexOf(kUser) + 1);
                            w.Write(kCountry.IndexOf(kUser) + 1);
                            w.Write(SubRank(ENDLESS_RANK, kUser));
                            w.Write(kUser.m_iGoldMedal);
                        }));
                    }
                    break;
                case 2: // PACKET_SAVE_DATA: id, nick, device, model, clan, state, country, version, gold, gem, xp, spot, length, save
                    {
                        User kUser = GetUser(ReadString(kReader));
                        kUser.m_stNickName = ReadString(kReader);
                        ReadString(kReader);
                        ReadString(kReader);
                        kReader.ReadInt16();
                        kReader.ReadByte();
                        kUser.m_nCountry = kReader.ReadInt16();
                        kReader.ReadInt16();
                        kReader.ReadInt32();
                        kReader.ReadInt32();
                        kUser.m_iXp = kReader.ReadInt32();
                        kUser.m_bXp = true;
                        kReader.ReadInt32();
                        kReader.ReadInt16();
                        kUser.m_pbySave = kReader.ReadBytes((int)(kReader.BaseStream.Length - kReader.BaseStream.Position));
                        Write("save " + kUser.m_stUserID + " " + kUser.m_pbySave.Length + " bytes");
                    }
                    break;
                case 3: // PACKET_LOAD_DATA: id -> Int16 (save length + 2, 0 when none), save
                    {
                        User kUser = GetUser(ReadString(kReader));
                        byte[] pbySave = kUser.m_pbySave;
                        Write("load " + kUser.m_stUserID + " " + (pbySave == null ? "none" : pbySave.Length + " bytes"));
                        byte[] pbyReply = Reply(byType, w =>
                        {
                            w.Write(pbySave == null ? (short)0 : (short)Math.Min(short.MaxValue, pbySave.Length + 2));
                            if (pbySave != null) w.Write(pbySave);
                        });
                        if (pbyReply.Length > MAX_REPLY) Write("load reply of " + pbyReply.Length + " bytes exceeds the client's " + MAX_REPLY + "-byte buffer");
                        kReplies.Add(pbyReply);
                    }
                    break;
                case 6: // PACKET_UPDATE_SUB_RANK: id, sub rank, score, country, nick
                    {
                        User kUser = GetUser(ReadString(kReader));
                        short nSubType = kReader.ReadInt16();
                        int iScore = kReader.ReadInt32();
                        kUser.m_nCountry = kReader.ReadInt16();
                        kUser.m_stNickName = ReadString(kReader);
                        User kKing = nSubType == ENDLESS_RANK ? SubRanking(nSubType).FirstOrDefault() : null;
                        int iOld;
                        if (!kUser.m_dicSubScore.TryGetValue(nSubType, out iOld) || Better(nSubType, iScore, iOld))
                            kUser.m_dicSubScore[nSubType] = iScore;
                        if (nSubType == ENDLESS_RANK && kKing != kUser && SubRanking(nSubType).FirstOrDefault() == kUser)
                            ++kUser.m_iKing;
                        Write("sub rank " + nSubType + " " + kUser.m_stUserID + " " + iScore);
                    }
                    break;
                case 7: // PACKET_MY_SUB_RANK: id, sub rank -> sub rank, rank (-1 when none)
                    {
                        User kUser = GetUser(ReadString(kReader));
                        short nSubType = kReader.ReadInt16();
                        int iRank = SubRank(nSubType, kUser);
                        kReplies.Add(Reply(byType, w => { w.Write(nSubType); w.Write(iRank); }));
                    }
                    break;
                case 8: // PACKET_ADJUST_MEDALS: id, request type, change -> error, request type, medals (a change below 0 is refused)
                    {
                        User kUser = GetUser(ReadString(kReader));
                        byte byRequest = kReader.ReadByte();
                        short nAdjust = kReader.ReadInt16();
                        byte byError = 0;
                        if (kUser.m_iGoldMedal + nAdjust < 0) byError = 1;
                        else kUser.m_iGoldMedal += nAdjust;
                        Write("medals " + kUser.m_stUserID + " " + nAdjust + " -> " + kUser.m_iGoldMedal + (byError != 0 ? " (refused)" : ""));
                        kReplies.Add(Reply(byType, w => { w.Write(byError); w.Write(byRequest); w.Write(kUser.m_iGoldMedal); }));
                    }
                    break;
                case 17: // world by XP: rank, country, nick, xp
                case 19: // own country (code) by XP
                case 21: // countries by their players' XP: rank, country, XP sum, players
                case 22: // sub rank (code): rank, nick, score, country
                case 24: // endless kings: rank, nick, times king, country
                    {
                        short nCode = kReader.ReadInt16();
                        int iStart = Math.Max(1, kReader.ReadInt32());
                        int iCount = Math.Max((short)0, kReader.ReadInt16());
                        Write("list " + byType + " code " + nCode + " from " + iStart + " count " + iCount);
                        kReplies.AddRange(List(byType, nCode, iStart, iCount));
                    }
                    break;
                default:
                    Write("unknown packet " + byType);
                    break;
            }
            return kReplies;
        }

        static IEnumerable<byte[]> List(byte byType, short nCode, int iStart, int iCount)
        {
            List<Action<BinaryWriter>> kEntries = new List<Action<BinaryWriter>>();
            if (byType == 21)
            {
                var kCountries = ms_dicUser.Values.Where(u => u.m_bXp).GroupBy(u => u.m_nCountry)
                    .Select(g => new { nCountry = g.Key, iSum = g.Sum(u => u.m_iXp), iUsers = g.Count(), iOrder = g.Min(u => u.m_iOrder) })
                    .OrderByDescending(c => c.iSum).ThenBy(c => c.iOrder).ToList();
                for (int i = iStart - 1; i < kCountries.Count && i < iStart - 1 + iCount; ++i)
                {
                    int iRank = i + 1;
                    var c = kCountries[i];
                    kEntries.Add(w => { w.Write(iRank); w.Write(c.nCountry); w.Write(c.iSum); w.Write(c.iUsers); });
                }
            }
            else
            {
                List<User> kRanking = byType == 17 ? XpRanking(null) : byType == 19 ? XpRanking(nCode)
                    : byType == 22 ? SubRanking(nCode) : ms_dicUser.Values.Where(u => u.m_iKing > 0).OrderByDescending(u => u.m_iKing).ThenBy(u => u.m_iOrder).ToList();
                for (int i = iStart - 1; i < kRanking.Count && i < iStart - 1 + iCount; ++i)
                {
                    int iRank = i + 1;
                    User u = kRanking[i];
                    int iScore = byType == 22 ? u.m_dicSubScore[nCode] : byType == 24 ? u.m_iKing : u.m_iXp;
                    if (byType == 17 || byType == 19)
                        kEntries.Add(w => { w.Write(iRank); w.Write(u.m_nCountry); WriteString(w, u.m_stNickName); w.Write(iScore); });
                    else
                        kEntries.Add(w => { w.Write(iRank); WriteString(w, u.m_stNickName); w.Write(iScore); w.Write(u.m_nCountry); });
                }
            }

            // chunks of at most MAX_REPLY bytes: world/local go on as type+1 (Ack), Hell Lift as 23, endless and kings as the same type
            List<byte[]> kReplies = new List<byte[]>();
            int iNext = 0, iChunkStart = iStart;
            do
            {
                byte byChunkType = byType;
                if (kReplies.Count > 0 && (byType == 17 || byType == 19)) byChunkType = (byte)(byType + 1);
                if (kReplies.Count > 0 && byType == 22 && nCode != ENDLESS_RANK) byChunkType = 23;
                MemoryStream kBody = new MemoryStream();
                BinaryWriter kBodyWriter = new BinaryWriter(kBody);
                int iHeader = (byType == 22 || byType == 24) ? 4 : 2, n = 0;
                for (; iNext < kEntries.Count && n < 255; ++iNext, ++n)
                {
                    long lMark = kBody.Position;
                    kEntries[iNext](kBodyWriter);
                    if (iHeader + kBody.Position > MAX_REPLY && n > 0) { kBody.SetLength(lMark); break; }
                }
                int iCountInChunk = n;
                short nHeader = byType == 22 ? nCode : (short)iChunkStart;
                byte[] pbyBody = kBody.ToArray();
                kReplies.Add(Reply(byChunkType, w => { w.Write((byte)iCountInChunk); if (iHeader == 4) w.Write(nHeader); w.Write(pbyBody); }));
                iChunkStart += n;
            } while (iNext < kEntries.Count);
            return kReplies;
        }

        static User GetUser(string stUserID)
        {
            User kUser;
            if (!ms_dicUser.TryGetValue(stUserID, out kUser))
            {
                kUser = new User { m_stUserID = stUserID, m_iOrder = ms_dicUser.Count };
                ms_dicUser[stUserID] = kUser;
            }
            return kUser;
        }

        static List<User> XpRanking(short? nCountry)
        {
            return ms_dicUser.Values.Where(u => u.m_bXp && (nCountry == null || u.m_nCountry == nCountry.Value))
                .OrderByDescending(u => u.m_iXp).ThenBy(u => u.m_iOrder).ToList();
        }

        // endless (100): most rounds first; Hell Lift areas: fewest seconds first
        static bool Better(short nSubType, int iScore, int iThan)
        {
            return nSubType == ENDLESS_RANK ? iScore > iThan : iScore < iThan;
        }

        static List<User> SubRanking(short nSubType)
        {
            IEnumerable<User> kUsers = ms_dicUser.Values.Where(u => u.m_dicSubScore.ContainsKey(nSubType));
            IOrderedEnumerable<User> kOrdered = nSubType == ENDLESS_RANK ? kUsers.OrderByDescending(u => u.m_dicSubScore[nSubType]) : kUsers.OrderBy(u => u.m_dicSubScore[nSubType]);
            return kOrdered.ThenBy(u => u.m_iOrder).ToList();
        }

        static int SubRank(short nSubType, User kUser)
        {
            int iIndex = SubRanking(nSubType).IndexOf(kUser);
            return iIndex < 0 ? -1 : iIndex + 1;
        }

        static byte[] Reply(byte byType, Action<BinaryWriter> kBody)
        {
            MemoryStream kMemory = new MemoryStream();
            BinaryWriter kWriter = new BinaryWriter(kMemory);
            kWriter.Write(byType);
            kBody(kWriter);
            return kMemory.ToArray();
        }

        static string ReadString(BinaryReader kReader)
        {
            short nLength = kReader.ReadInt16();
            return nLength > 0 ? Encoding.UTF8.GetString(kReader.ReadBytes(nLength)) : string.Empty;
        }

        static void WriteString(BinaryWriter kWriter, string stValue)
        {
            byte[] pbyValue = Encoding.UTF8.GetBytes(stValue ?? string.Empty);
            kWriter.Write((short)pbyValue.Length);
            kWriter.Write(pbyValue);
        }

        static void Write(string stLine)
        {
            TextWriter kLog = Log;
            if (kLog != null) lock (kLog) kLog.WriteLine("[ranking] " + stLine);
        }
    }
}
