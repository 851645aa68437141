/*
 * Intro notice popup. Awake stores the static instance, finds its widgets by name, binds the
 * buttons and then hides itself. IntroNoticeSet hides IntroMain's fire effect, shows the popup
 * with text and picks the buttons for the notice type. ClosedWindow reverses this. OK opens the
 * market, No quits, and Retry restarts IntroMain loading.
 */
using UnityEngine;
using GardeVio;
using LitJson;

public class PagaIntroNotice : MonoBehaviour
{
	public static PagaIntroNotice ms_kSelf;
	private UILabel labelDesc;
	private UIButton btnOK;
	private UIButton btnNO;
	private UIButton btnRetry;	// 네트워크 에러시

	void Awake()
	{
		ms_kSelf = this;
		// GameObject.Find searches the whole scene for active objects, so these lookups work only
		// while the named objects are active. They therefore run before the SetActive(false) at
		// the end.
		labelDesc = GameObject.Find ("Title").GetComponent<UILabel>();
		btnOK = GameObject.Find("Btn_Ok").GetComponent<UIButton>();
		btnNO = GameObject.Find("Btn_No").GetComponent<UIButton>();
		btnRetry = GameObject.Find("Btn_Retry").GetComponent<UIButton>();
		
		EventDelegate dele = new EventDelegate(this, "OpenMarket");
		EventDelegate.Add(btnOK.onClick, dele);
		
		dele = new EventDelegate(this, "CloseGame");
		EventDelegate.Add(btnNO.onClick, dele);

		dele = new EventDelegate(this, "LoginRetry");
		EventDelegate.Add(btnRetry.onClick, dele);

		gameObject.SetActive(false);
	}
	
	public void OpenMarket()
	{
		AObsanorPlatform.R().OpenMarket();
	}
	public void CloseGame()
	{
		Application.Quit();
	}
	//네트워크 에러시 재시도 버튼 누를 경우
	public void LoginRetry()
	{
		MonoSingletone<IntroMain>.Instance.LoadStart();

	}
	public void ClosedWindow()
	{	
		gameObject.SetActive(false);		
		MonoSingletone<IntroMain>.Instance.m_kFireEffect.SetActive(true);
	}
	public void IntroNoticeSet(string szType, string szText)
	{	
		MonoSingletone<IntroMain>.Instance.m_kFireEffect.SetActive(false);
		gameObject.SetActive(true);
		labelDesc.text = szText;
		
		// An unknown type leaves the buttons as the previous call set them.
		switch(szType)
		{
		case "Inspect":
			btnOK.gameObject.SetActive(false);
			btnNO.gameObject.SetActive(true);
			// For maintenance notices only No is shown, at x 0. Update and NetworkError offset it
			// to x 96.2 while OK or Retry is also shown.
			btnNO.transform.localPosition = new Vector3(0,-60.6f,0);
			btnRetry.gameObject.SetActive(false);
			break;
		case "Update":
			btnOK.gameObject.SetActive(true);
			btnNO.gameObject.SetActive(true);
			btnNO.transform.localPosition = new Vector3(96.2f,-60.6f,0);
			btnRetry.gameObject.SetActive(false);
			break;
		case "NetworkError":
			btnOK.gameObject.SetActive(false);
			btnNO.gameObject.SetActive(true);
			btnNO.transform.localPosition = new Vector3(96.2f,-60.6f,0);
			btnRetry.gameObject.SetActive(true);
			break;
		default:
			break;
		}
		
	}
}
