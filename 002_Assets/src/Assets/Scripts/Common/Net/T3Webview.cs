using UnityEngine;

public class T3Webview : MonoBehaviour {

	public delegate void DelegateSuccess(UniWebViewMessage message);
	public delegate void DelegateError(string strError);
	public delegate void DelegateClose();

	public DelegateSuccess _delegateSuccess = null;
	public DelegateError _delegateError = null;
	public DelegateClose _delegateClose = null;

	public bool closeButtonEnable = true;
	public string url = string.Empty;

	UniWebView _webView = null;

	public static T3Webview Instantiate(GameObject parent)
	{
		GameObject go = new GameObject("T3Webview");
		go.transform.parent = parent.transform;

		T3Webview web = go.AddComponent<T3Webview>();
		web._webView = go.AddComponent<UniWebView>();
		web._webView.OnReceivedMessage += web.ReceivedMessage;
		web._webView.OnLoadComplete += web.LoadComplete;
		web._webView.OnWebViewShouldClose += web.WebViewShouldClose;
		return web;
	}

	public void Load()
	{
		_webView.url = url;
		_webView.backButtonEnable = closeButtonEnable;
		_webView.Load();
	}

	public void Visible(bool bVisible)
	{
		if(bVisible)
			_webView.Show();
		else
			_webView.Hide();
	}

	public void Show()
	{
		Visible(true);
	}

	public void Clear()
	{
		_webView.Hide();
		Destroy(gameObject);
	}

	public void CleanCache()
	{
		_webView.CleanCache();
	}

	void ReceivedMessage(UniWebView webView, UniWebViewMessage message)
	{
		if(_delegateSuccess != null)
			_delegateSuccess(message);
	}

	void LoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if(!success && _delegateError != null)
			_delegateError(errorMessage);
	}

	bool WebViewShouldClose(UniWebView webView)
	{
		if(_delegateClose != null)
			_delegateClose();
		return true;
	}
}

public class T3WebView2 : MonoBehaviour {
}
