// Stand-in of the GardeVio platform's web API (the api/testapi and app/testapp/appapi hosts), written from the calls of the
// SDK's Client (002_Assets/src/GardeVio/Client.cs) and BillingClient (002_Assets/src/GardeVio/BillingClient.cs).
// It keeps members, their tokens, game registrations, push set-ups, cash and purchases in platform.json in its data folder
// (the setting GAME_SERVER_DATA, else game-servers in the system's temp folder), which every start on this machine shares:
// read at the start, written after each change. Its own data, which a user edits, is game.json there (written with the
// defaults when missing, read at each request): RunningMode and InspectFinishTime (/Game/Check; a maintenance, 1, ends
// at that time), Config (the game's config file) and Events (the event banners' keys). Replies are plain text
// "code|..." padded to six fields (Client reads field 4 before it looks at the code), except the JSON of /Billing/Goods.
// ClientAppEncData is JSON encrypted with the app secret: AES-CBC for Client, AES-ECB for BillingClient, PKCS7, Base64.
// The key is the secret's UTF-8 bytes zero-padded (or cut) to 16 bytes and the CBC IV is that same key; other common
// derivations (32/24-byte padded key, SHA-256 or MD5 of the secret; IV = key or zeros) are accepted too.
// There is no store here: a receipt never verifies, so purchases stay unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace PlatformServer
{
    public static class Server
    {
        public const string DefaultSecret = "GardeVioStandInAppSecret";
        public static readonly string[] Goods = { "10000", "10001", "10002", "10003", "40000", "40001", "50000", "50001", "50002", "50003", "50004", "50005", "50006", "70001" };

        class Member
        {
            public string m_stUserID, m_stUserKey, m_stAuthToken, m_stUserType, m_stSnsType, m_stSnsKey, m_stPushToken;
            public int m_iCash;
            public Dictionary<string, string> m_dicCharacter = new Dictionary<string, string>();
        }

        class Order
        {
            public string m_stUserID, m_stItemNo, m_stAmount;
            public bool m_bPaid;
        }

        static readonly object ms_kLock = new object();
        static HttpListener ms_kListener;
        // The apps registered on the platform: the game's ClientAppID and secret.
        static readonly Dictionary<string, string> ms_dicSecret = new Dictionary<string, string> { { "10021", "ObsanorHellgateFps2015AppSecrete" } };
        static readonly Dictionary<string, string> ms_dicReply = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, Member> ms_dicMember = new Dictionary<string, Member>();
        static Dictionary<string, Order> ms_dicOrder = new Dictionary<string, Order>();
        static int ms_iSeq;
        static string ms_stSaved;

        // What platform.json holds.
        class Saved
        {
            public Dictionary<string, Member> Members = new Dictionary<string, Member>();
            public Dictionary<string, Order> Orders = new Dictionary<string, Order>();
            public int Seq;
        }

        static readonly JsonSerializerOptions ms_kJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        const string DefaultGame = "{\n  \"RunningMode\": 0,\n  \"InspectFinishTime\": \"\",\n"
            + "  \"Config\": { \"LastVersion\": \"1\", \"MinVersion\": \"1\", \"UnityAD\": \"0\", \"LunchingEvent\": \"0\" },\n  \"Events\": []\n}\n";

        public static int Port { get; private set; }
        public static TextWriter Log { get; set; }

        // port 0 takes a free port; the port in use is returned (and kept in Port).
        public static int Start(int port)
        {
            lock (ms_kLock)
            {
                if (ms_kListener != null) throw new InvalidOperationException("platform server already started on port " + Port);
                if (port == 0)
                {
                    TcpListener kProbe = new TcpListener(IPAddress.Loopback, 0);
                    kProbe.Start();
                    port = ((IPEndPoint)kProbe.LocalEndpoint).Port;
                    kProbe.Stop();
                }
                ms_dicReply.Clear();
                Directory.CreateDirectory(DataFile(""));
                if (!File.Exists(DataFile("game.json"))) File.WriteAllText(DataFile("game.json"), DefaultGame);
                ms_stSaved = File.Exists(DataFile("platform.json")) ? File.ReadAllText(DataFile("platform.json")) : null;
                Saved kSaved = ms_stSaved == null ? new Saved() : JsonSerializer.Deserialize<Saved>(ms_stSaved, ms_kJson);
                ms_dicMember = kSaved.Members; ms_dicOrder = kSaved.Orders; ms_iSeq = kSaved.Seq;
                HttpListener kListener = new HttpListener();
                kListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                kListener.Start();
                ms_kListener = kListener;
                Port = port;
                Task.Run(() => Serve(kListener));
                return port;
            }
        }

        // A file in the data folder that every start on this machine shares.
        public static string DataFile(string stName)
        {
            string stFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            return Path.Combine(string.IsNullOrEmpty(stFolder) ? Path.Combine(Path.GetTempPath(), "game-servers") : stFolder, stName);
        }

        // platform.json written anew when the state changed.
        static void Save()
        {
            string stText = JsonSerializer.Serialize(new Saved { Members = ms_dicMember, Orders = ms_dicOrder, Seq = ms_iSeq }, ms_kJson);
            if (stText == ms_stSaved) return;
            File.WriteAllText(DataFile("platform.json"), stText);
            ms_stSaved = stText;
        }

        // A value of game.json (the default's when the file lacks it); a list is joined with '|'.
        static string Game(string stKey)
        {
            string stFile = DataFile("game.json");
            foreach (string stText in new[] { File.Exists(stFile) ? File.ReadAllText(stFile) : "{}", DefaultGame })
                using (JsonDocument kDoc = JsonDocument.Parse(stText))
                {
                    JsonElement kValue;
                    if (kDoc.RootElement.TryGetProperty(stKey, out kValue))
                        return kValue.ValueKind == JsonValueKind.Array ? string.Join("|", kValue.EnumerateArray()) : kValue.ToString();
                }
            return "";
        }

        public static void Stop()
        {
            lock (ms_kLock)
            {
                if (ms_kListener == null) return;
                ms_kListener.Close();
                ms_kListener = null;
            }
        }

        // The secret of one ClientAppID (null: the one used for any other ID).
        public static void SetSecret(string clientAppID, string secret)
        {
            lock (ms_kLock) ms_dicSecret[clientAppID ?? ""] = secret;
        }

        // A fixed reply for a path (a test's error code, e.g. "/Member/Check" -> "11|Invalid user or auth token"); null clears it.
        public static void SetReply(string path, string reply)
        {
            lock (ms_kLock) { if (reply == null) ms_dicReply.Remove(path); else ms_dicReply[path] = reply; }
        }

        static async Task Serve(HttpListener kListener)
        {
            while (kListener.IsListening)
            {
                HttpListenerContext kContext;
                try { kContext = await kListener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { break; }
                _ = Task.Run(() => Handle(kContext));
            }
        }

        static void Handle(HttpListenerContext kContext)
        {
            string stPath = kContext.Request.Url.AbsolutePath, stReply, stType = "text/plain; charset=utf-8";
            try
            {
                Dictionary<string, string> dicForm = ParseForm(kContext.Request.Url.Query.TrimStart('?'));
                string stBody;
                using (StreamReader kReader = new StreamReader(kContext.Request.InputStream, Encoding.UTF8)) stBody = kReader.ReadToEnd();
                if (!(kContext.Request.ContentType ?? "").StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
                    foreach (KeyValuePair<string, string> kv in ParseForm(stBody)) dicForm[kv.Key] = kv.Value;
                lock (ms_kLock) { stReply = Answer(stPath, dicForm); Save(); }
                if (stReply.StartsWith("<")) stType = "text/html; charset=utf-8";
            }
            catch (Exception e)
            {
                stReply = Pipe("-1", "Server error: " + e.Message.Replace('|', ' '));
            }
            if (Log != null) lock (Log) Log.WriteLine(kContext.Request.HttpMethod + " " + stPath + " -> " + stReply);
            try
            {
                byte[] arrBody = Encoding.UTF8.GetBytes(stReply);
                kContext.Response.ContentType = stType;
                kContext.Response.ContentLength64 = arrBody.Length;
                kContext.Response.OutputStream.Write(arrBody, 0, arrBody.Length);
                kContext.Response.Close();
            }
            catch (Exception) { }
        }

        static Dictionary<string, string> ParseForm(string stText)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string stPair in stText.Split('&'))
            {
                if (stPair.Length == 0) continue;
                int i = stPair.IndexOf('=');
                string stKey = i < 0 ? stPair : stPair.Substring(0, i), stValue = i < 0 ? "" : stPair.Substring(i + 1);
                dic[Uri.UnescapeDataString(stKey.Replace('+', ' '))] = Uri.UnescapeDataString(stValue.Replace('+', ' '));
            }
            return dic;
        }

        static string Pipe(params string[] arr)
        {
            List<string> list = new List<string>(arr);
            while (list.Count < 6) list.Add("");
            return string.Join("|", list);
        }

        static string Now() { return DateTime.UtcNow.ToString("yyyyMMddHHmmss"); }

        static string Answer(string stPath, Dictionary<string, string> dicForm)
        {
            string stFixed;
            if (ms_dicReply.TryGetValue(stPath, out stFixed)) return stFixed;

            switch (stPath.ToLowerInvariant())
            {
                case "/default.aspx":
                    string stPage;
                    if (!dicForm.TryGetValue("pageName", out stPage))
                    {
                        Member kNew = NewMember("5", "", "");
                        return Page("Login", "uniwebview://register?registerInfo=" + Uri.EscapeDataString(MemberReply(kNew)));
                    }
                    return Page(stPage, "uniwebview://close");
                case "/app/appmaineventgetpar.aspx": return Game("Events");
                case "/app/uploadimgfiles": return Pipe("0", "OK");
                case "/config/10021.json": return Game("Config");
            }
            if (stPath.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase) || stPath.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                return Page(stPath, "uniwebview://close");

            if (!Apis.Contains(stPath)) return Pipe("-1", "Unknown API " + stPath);
            bool bBilling = stPath.StartsWith("/Billing/", StringComparison.OrdinalIgnoreCase);
            string stAppID, stEnc;
            if (!dicForm.TryGetValue("ClientAppID", out stAppID) || !dicForm.TryGetValue("ClientAppEncData", out stEnc))
                return Pipe("-1", "Missing ClientAppID or ClientAppEncData");
            Dictionary<string, string> d = Decrypt(stEnc, stAppID, bBilling ? CipherMode.ECB : CipherMode.CBC);
            if (d == null) return Pipe("-1", "ClientAppEncData does not decrypt with the app secret");
            Func<string, string> f = k => { string v; return d.TryGetValue(k, out v) ? v : ""; };

            Member kMember;
            ms_dicMember.TryGetValue(f("UserID"), out kMember);
            switch (stPath.ToLowerInvariant())
            {
                case "/game/check":     // maintenance ends at InspectFinishTime (yyyyMMddHHmm, UTC as Now)
                    string stMode = Game("RunningMode"), stFinish = Game("InspectFinishTime");
                    bool bOver = stMode == "1" && stFinish.Length > 0 && string.CompareOrdinal(stFinish.PadRight(14, '0'), Now()) <= 0;
                    return Pipe(bOver ? "0" : stMode, stFinish);
                case "/game/currentutctime": return Pipe("0", Now());
                case "/member/register":
                    string stUserType = f("UserType");
                    if (stUserType != "4" && stUserType != "5") return Pipe("-1", "Bad UserType");
                    string stSnsKey = f("SnsID").Length > 0 ? f("SnsID") : f("SnsEmail");
                    Member kFound = stUserType == "5" && stSnsKey.Length > 0
                        ? ms_dicMember.Values.FirstOrDefault(m => m.m_stSnsType == f("SnsType") && m.m_stSnsKey == stSnsKey) : null;
                    return MemberReply(kFound ?? NewMember(stUserType, f("SnsType"), stSnsKey));
                case "/member/check":
                    if (kMember == null || kMember.m_stAuthToken != f("AuthToken")) return Pipe("11", "Invalid user or auth token");
                    return MemberReply(kMember);
                case "/game/register":
                    if (kMember == null) return Pipe("11", "Unknown user");
                    kMember.m_dicCharacter[f("ZoneID")] = f("CharacterName");
                    return Pipe("0", "OK");
                case "/push/setup":
                case "/push/cancel":
                    Member kPush = ms_dicMember.Values.FirstOrDefault(m => m.m_stUserKey == f("UserID"));
                    if (kPush == null) return Pipe("11", "Unknown user");
                    kPush.m_stPushToken = stPath.EndsWith("SetUp", StringComparison.OrdinalIgnoreCase) ? f("PushToken") : null;
                    return Pipe("0", "OK");
            }
            if (stPath.Equals("/Billing/Goods", StringComparison.OrdinalIgnoreCase))
                return "{\"status\":\"0\",\"product\":[" + string.Join(",", Goods.Select(g => "{\"GOOD_NO\":\"" + g + "\"}")) + "]}";
            if (kMember == null) return Pipe("11", "Unknown user");
            int iAmount;
            switch (stPath.ToLowerInvariant())
            {
                case "/billing/check":
                    if (!Goods.Contains(f("ItemNo"))) return Pipe("5", "Unknown item");
                    string stOrderNo = "GV" + Now() + (++ms_iSeq).ToString("D6");
                    ms_dicOrder[stOrderNo] = new Order { m_stUserID = kMember.m_stUserID, m_stItemNo = f("ItemNo"), m_stAmount = f("Amount") };
                    return Pipe("0", stOrderNo);
                case "/billing/charge":
                    Order kOrder;
                    if (!ms_dicOrder.TryGetValue(f("OrderNum"), out kOrder) || kOrder.m_stUserID != kMember.m_stUserID || kOrder.m_stItemNo != f("ItemNo"))
                        return Pipe("5", "Unknown order");
                    if (kOrder.m_bPaid) return Pipe("3", "Already paid");
                    kOrder.m_bPaid = VerifyReceipt(f("AcptNo"), f("ActEncryt"));
                    return kOrder.m_bPaid ? Pipe("0", "OK") : Pipe("2", "Receipt not verified by the store");
                case "/billing/balance":
                    return Pipe("0", kMember.m_iCash.ToString());
                case "/billing/apply":
                case "/billing/bonus":
                    if (!int.TryParse(f("Amount"), out iAmount)) return Pipe("-1", "Bad Amount");
                    if (kMember.m_iCash + iAmount < 0) return Pipe("4", "Not enough cash");
                    kMember.m_iCash += iAmount;
                    return Pipe("0", kMember.m_iCash.ToString());
                case "/billing/coupon":
                    return Pipe("6", "Invalid coupon");
            }
            return Pipe("-1", "Unknown API " + stPath);
        }

        static readonly HashSet<string> Apis = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "/Game/Check", "/Game/CurrentUTCTime", "/Game/Register", "/Member/Register", "/Member/Check", "/Push/SetUp", "/Push/Cancel",
            "/Billing/Goods", "/Billing/Check", "/Billing/Charge", "/Billing/Balance", "/Billing/Apply", "/Billing/Bonus", "/Billing/Coupon"
        };

        // No store answers here, so no receipt verifies.
        static bool VerifyReceipt(string stOrderID, string stPurchaseToken) { return false; }

        static Member NewMember(string stUserType, string stSnsType, string stSnsKey)
        {
            int iKey = 100000 + ms_dicMember.Count + 1;
            Member k = new Member
            {
                m_stUserID = (stUserType == "4" ? "guest" : "member") + iKey, m_stUserKey = iKey.ToString(),
                m_stAuthToken = Guid.NewGuid().ToString("N"), m_stUserType = stUserType, m_stSnsType = stSnsType, m_stSnsKey = stSnsKey
            };
            ms_dicMember[k.m_stUserID] = k;
            return k;
        }

        static string MemberReply(Member k) { return Pipe("0", "OK", k.m_stUserID, k.m_stAuthToken, k.m_stUserType, k.m_stUserKey); }

        static string Page(string stTitle, string stLink)
        {
            return "<html><head><title>GardeVio " + WebUtility.HtmlEncode(stTitle) + "</title></head><body><a href=\"" + WebUtility.HtmlEncode(stLink) + "\">OK</a></body></html>";
        }

        static byte[] Fit(byte[] arr, int iLength)
        {
            byte[] arrOut = new byte[iLength];
            Array.Copy(arr, arrOut, Math.Min(arr.Length, iLength));
            return arrOut;
        }

        static Dictionary<string, string> Decrypt(string stData, string stAppID, CipherMode eMode)
        {
            byte[] arrCipher;
            try { arrCipher = Convert.FromBase64String(stData.Replace(' ', '+')); }
            catch (FormatException) { return null; }
            if (arrCipher.Length == 0 || arrCipher.Length % 16 != 0) return null;
            string stSecret;
            if (!ms_dicSecret.TryGetValue(stAppID, out stSecret) && !ms_dicSecret.TryGetValue("", out stSecret)) stSecret = DefaultSecret;
            byte[] arrSecret = Encoding.UTF8.GetBytes(stSecret);
            foreach (byte[] arrKey in new[] { Fit(arrSecret, 16), Fit(arrSecret, 32), Fit(arrSecret, 24), SHA256.HashData(arrSecret), MD5.HashData(arrSecret) })
                foreach (byte[] arrIV in new[] { Fit(arrKey, 16), new byte[16] })
                {
                    try
                    {
                        using (Aes kAes = Aes.Create())
                        {
                            kAes.Key = arrKey;
                            byte[] arrPlain = eMode == CipherMode.ECB ? kAes.DecryptEcb(arrCipher, PaddingMode.PKCS7) : kAes.DecryptCbc(arrCipher, arrIV, PaddingMode.PKCS7);
                            using (JsonDocument kDoc = JsonDocument.Parse(arrPlain))
                            {
                                if (kDoc.RootElement.ValueKind != JsonValueKind.Object) continue;
                                Dictionary<string, string> dic = new Dictionary<string, string>();
                                foreach (JsonProperty p in kDoc.RootElement.EnumerateObject())
                                    dic[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ValueKind == JsonValueKind.Null ? "" : p.Value.GetRawText();
                                return dic;
                            }
                        }
                    }
                    catch (CryptographicException) { }
                    catch (JsonException) { }
                    if (eMode == CipherMode.ECB) break;
                }
            return null;
        }
    }
}
