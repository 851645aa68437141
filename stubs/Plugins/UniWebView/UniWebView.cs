// Stand-in of the UniWebView plug-in (a native web view), written from T3Webview's calls. Nothing is drawn or loaded
// here: one frame after a page is shown, the user backs out of it (the back button), where the page lets it close.
using System.Collections;
using System.Collections.Generic;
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

	public void Load() { }
	public void Show() { StartCoroutine(BackByUser()); }
	public void Hide() { }
	public void CleanCache() { }

	IEnumerator BackByUser()
	{
		yield return null;
		if (backButtonEnable && (OnWebViewShouldClose == null || OnWebViewShouldClose(this)))
			Destroy(this);
	}
}
