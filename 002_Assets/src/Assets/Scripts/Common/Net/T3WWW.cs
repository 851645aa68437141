/*
 * Sends GET or form POST requests with Unity's WWW and reports the outcome through the two
 * callbacks given at construction. Each request runs as a coroutine on the supplied MonoBehaviour,
 * so it ends if that object is destroyed or deactivated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class T3WWW {

	public delegate void DelegateSuccess(string astr);
	public delegate void DelegateError(string strError);

	DelegateSuccess _delegateSuccess = null;
	DelegateError _delegateError = null;

	MonoBehaviour _mono = null;

	public T3WWW(MonoBehaviour go, DelegateSuccess delegateSuccess, DelegateError delegateError)
	{
		_mono = go;
		_delegateSuccess = delegateSuccess;
		_delegateError = delegateError;
	}

	public void Get(string strUrl)
	{
		WWW www = new WWW(strUrl);
		_mono.StartCoroutine(WaitForRequest(www));
	}
	
	public void Post(string url, Dictionary<string, string> dicPost)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> post_arg in dicPost)
		{
			form.AddField(post_arg.Key, post_arg.Value);
			GardeVio.DebugLog.Log(post_arg.Key + "     " + post_arg.Value);
		}
		
		GardeVio.DebugLog.Log("url  "+url);
		WWW www = new WWW(url, form);
		
		_mono.StartCoroutine(WaitForRequest(www));
	}
	
	/// <summary>
	/// Resumes once the download finishes, and the break makes the loop run at most once. A null
	/// error sends the text to the success callback. Otherwise the error string goes to the error
	/// callback. A null callback is skipped.
	/// </summary>
	private IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		while(www.isDone == true)
		{
			if(www.error == null)
			{
				string str = www.text;
				if(_delegateSuccess != null)
					_delegateSuccess(str);
			}
			else
			{
				if(_delegateError != null)
					_delegateError(www.error);
			}
			www = null;
			break;
		}
	}

}
