/*
 * A quit confirmation popup: Yes exits the application, and No hides the popup and tidies up
 * whichever lobby or intro scene is present.
 */
using UnityEngine;

public class CommonPopup : UISingletone<CommonPopup> {
	[SerializeField] private UIButton btnYes;
	[SerializeField] private UIButton btnNo;
	[SerializeField] private UILabel Message;

	private void Init(){
		UiEvent.Attach<UIButton>(btnYes, YesMethod, UiEvent.eEventType.PressUp);
		UiEvent.Attach<UIButton>(btnNo, CloseMethod, UiEvent.eEventType.PressUp);
		gameObject.SetActive(false);
    }

	public void Set(string Msg) {
		Message.text = Msg;
	}

	/// <summary>
	/// Each singleton is null-checked, so closing works when either scene is absent.
	/// </summary>
	public void CloseMethod(UiEvent evt) {
		IsShow = false;
		if (MonoSingletone<LobbyMain>.Instance != null) {
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		}
		if (MonoSingletone<IntroMain>.Instance != null) {
			MonoSingletone<IntroMain>.Instance.m_kFireEffect.SetActive(true);
		}
	}

	public void YesMethod(UiEvent evt) {
		Application.Quit();
    }
}
