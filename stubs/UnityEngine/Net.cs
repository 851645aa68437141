// Stand-in of the Unity engine's WWW and WWWForm, written from the game's calls: real HTTP through the BCL's HttpClient
// (file:// URLs read the file). The environment variable GAME_SERVER_HOST (for example 127.0.0.1:8080), when set,
// replaces the host:port of every http(s) URL requested, so the game's servers can be stand-ins on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<Tuple<string, byte[], string, string>> m_listFields = new List<Tuple<string, byte[], string, string>>();
        readonly string m_stBoundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { m_listFields.Add(Tuple.Create(fieldName, Encoding.UTF8.GetBytes(value ?? ""), (string)null, (string)null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_listFields.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        bool Multipart { get { return m_listFields.Any(f => f.Item3 != null); } }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + m_stBoundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (!Multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", m_listFields.Select(f => Uri.EscapeDataString(f.Item1) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.Item2)))));
                var ms = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in m_listFields)
                {
                    write("--" + m_stBoundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"");
                    if (f.Item3 != null) write("; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4);
                    else write("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                    write("\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    write("\r\n");
                }
                write("--" + m_stBoundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    // A coroutine's "yield return www" resumes once the answer is in (the frame that looks waits for it, so runs repeat),
    // and, as on a device, no earlier than the frame after the request is sent.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient ms_kClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly string m_stUrl;
        readonly Task m_kTask;
        readonly int m_iFrame = Time.frameCount + (Engine.ms_bInFrame ? 1 : 2);   // the first frame it may be done in
        volatile bool m_bDone;
        byte[] m_arrBytes = new byte[0];
        string m_stError;
        Dictionary<string, string> m_dicResponseHeaders = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_stUrl = url;
            m_kTask = Task.Run(() => Fetch(url, postData, headers));
        }

        internal static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
            Uri uri;
            if (string.IsNullOrEmpty(host) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return url;
            return "http://" + host.TrimEnd('/') + uri.PathAndQuery + uri.Fragment;
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) throw new ArgumentException("<url> malformed");
                if (uri.IsFile)
                {
                    // The Android app's own assets are the game's StreamingAssets, copied beside the assemblies;
                    // file:////path (file:/// before an absolute path) names that path, as the engine reads it.
                    string path = uri.IsUnc ? "/" + uri.Host + Uri.UnescapeDataString(uri.AbsolutePath) : uri.LocalPath;
                    path = path.StartsWith("/android_asset/") ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets", path.Substring(15)) : path;
                    m_arrBytes = File.ReadAllBytes(path);
                    return;
                }
                if (uri.Scheme != "http" && uri.Scheme != "https") throw new ArgumentException("<url> malformed");
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
                if (postData != null) request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                if (request.Content != null && request.Content.Headers.ContentType == null)
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (HttpResponseMessage response = await ms_kClient.SendAsync(request).ConfigureAwait(false))
                {
                    m_arrBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var dic = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase } };
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) dic[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_dicResponseHeaders = dic;
                    if (!response.IsSuccessStatusCode) m_stError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_stError = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
            }
            finally { m_bDone = true; }
        }

        public string url { get { return m_stUrl; } }
        public bool isDone { get { return m_bDone && Time.frameCount >= m_iFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? m_stError : null; } }
        public byte[] bytes { get { return isDone ? m_arrBytes : new byte[0]; } }
        public string text
        {
            get
            {
                if (!isDone) return "";
                int skip = m_arrBytes.Length >= 3 && m_arrBytes[0] == 0xEF && m_arrBytes[1] == 0xBB && m_arrBytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_arrBytes, skip, m_arrBytes.Length - skip);
            }
        }

        public override bool keepWaiting
        {
            get
            {
                if (Time.frameCount < m_iFrame) return true;
                if (!m_bDone) m_kTask.Wait(ms_kClient.Timeout + TimeSpan.FromSeconds(1));
                return !m_bDone;
            }
        }

        public void Dispose() { }
    }
}
