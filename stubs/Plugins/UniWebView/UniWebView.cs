// Stand-in of the UniWebView plug-in (a native web view), written from T3Webview's calls. Nothing is drawn: a shown page
// is fetched (through WWW, so the platform's pages come from its server stand-in); a page that cannot load reports the
// error; on a page with a uniwebview:// link the user taps that link (UniWebView sends it as a message: path and args);
// on any other page the user backs out (the back button), where the page lets it close.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

public struct UniWebViewMessage
{
	public string path;
	public Dictionary<string, string> args;
}

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event ReceivedMessageDelegate OnReceivedMessage;
	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public bool backButtonEnable = true;
	WWW m_kPage;

	public void Load() { m_kPage = string.IsNullOrEmpty(url) ? null : new WWW(url); }
	public void Show() { StartCoroutine(UserOnPage()); }
	public void Hide() { }
	public void CleanCache() { }

	IEnumerator UserOnPage()
	{
		yield return null;
		WWW kPage = m_kPage;
		m_kPage = null;
		if (kPage != null)
		{
			yield return kPage;
			if (OnLoadComplete != null) OnLoadComplete(this, kPage.error == null, kPage.error);
			if (kPage.error != null) yield break;
			Match kLink = Regex.Match(kPage.text, "uniwebview://([^\"'<>\\s]*)");
			if (kLink.Success)
			{
				if (OnReceivedMessage != null) OnReceivedMessage(this, Message(WebUtility.HtmlDecode(kLink.Groups[1].Value)));
				yield break;
			}
		}
		if (backButtonEnable && (OnWebViewShouldClose == null || OnWebViewShouldClose(this)))
			Destroy(this);
	}

	static UniWebViewMessage Message(string stLink)
	{
		string[] arr = stLink.Split(new[] { '?' }, 2);
		UniWebViewMessage kMessage = new UniWebViewMessage { path = arr[0], args = new Dictionary<string, string>() };
		if (arr.Length > 1)
			foreach (string stPair in arr[1].Split('&'))
			{
				string[] kv = stPair.Split(new[] { '=' }, 2);
				kMessage.args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
			}
		return kMessage;
	}
}
