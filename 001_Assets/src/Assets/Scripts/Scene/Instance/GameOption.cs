/*
 * Runs the options popup, loading stored settings from PlayInformation into its toggles and slider
 * on enable and writing each change back as the user acts. Init binds buttons by method name
 * through EventDelegate and toggles through UiEvent. The sound toggles map to 100 or 0 and then
 * call AudioPlayer.SetVolume so the change applies at once. The popup switches between an option
 * panel and a language panel. Closing always saves PlayInformation; from the language panel it
 * returns to the options, otherwise it resumes time and hides.
 */
using UnityEngine;
using System.Collections.Generic;
/// =======================================================================================
/// Title : GameOption
/// Desc : 게임 옵션 입니다.
/// =======================================================================================
public class GameOption : UISingletone<GameOption>
{
    [SerializeField]
    private UIButton btnClose;
	
	[SerializeField]
	private UIButton btnLanguage;
	
	// 게시판 버튼
	[SerializeField]
	private UIButton btnForum;
	// 로그아웃 버튼
	[SerializeField]
	private UIButton btnLogout;
	[SerializeField]
	private UIButton btnSave;
	[SerializeField]
	private UIButton btnLoad;
    
	[SerializeField]
	private UIToggle effectToggle;
	[SerializeField]
	private UIToggle bgmToggle;
	[SerializeField]
	private UIToggle damageToggle;
	
	[SerializeField]
	private UISlider mouseSlider;	
	
	[SerializeField]
	private GameObject LanguageSelect;
	[SerializeField]
	private GameObject OptionSelect;
	
	
	[SerializeField]
	private UILabel		labelLanguage; // 현재 언어 라벨
	[SerializeField]
	private UISprite	spriteLanguage;
	[SerializeField]
	private List<LanguageUi> listLanguage  = new List<LanguageUi>();

    /// <summary>
    /// EventDelegate names handlers by string, so renaming any handler means updating its string
    /// here. The forum, logout, save and load buttons are optional, and a field left unassigned is
    /// simply not bound.
    /// </summary>
    private void Init()
    {
        EventDelegate evt = new EventDelegate(this, "OpenLanguage");
        EventDelegate.Add(btnLanguage.onClick, evt);
		
		evt = new EventDelegate(this, "CloseMethod");
        EventDelegate.Add(btnClose.onClick, evt);
		if (null != btnForum)
		{
			evt = new EventDelegate(this, "OpenForum");
			EventDelegate.Add(btnForum.onClick, evt);
		}
		// 로그아웃 동작 추가
		if (null != btnLogout)
		{
			evt = new EventDelegate(this, "OpenLogout");
			EventDelegate.Add(btnLogout.onClick, evt);
		}
		if (null != btnSave)
		{
			evt = new EventDelegate(this, "onClickDataSave");
			EventDelegate.Add( btnSave.onClick, evt);
		}
		if (null != btnLoad)
		{
			evt = new EventDelegate(this, "onClickDataLoad");
			EventDelegate.Add( btnLoad.onClick, evt);
		}
		
        UiEvent.Attach<UIToggle>(effectToggle, EffectOnOFF, UiEvent.eEventType.Toggle);
        UiEvent.Attach<UIToggle>(bgmToggle, BgmOnOFF, UiEvent.eEventType.Toggle);
		UiEvent.Attach<UIToggle>(damageToggle, DamageOnOFF, UiEvent.eEventType.Toggle);
    }

	
	/// <summary>
	/// Each enable resets to the option panel and reloads the controls from stored values, so the
	/// popup opens showing saved state and not leftover edits.
	/// </summary>
	private void OnEnable()
	{
		OptionSelect.SetActive(true);
		LanguageSelect.SetActive(false);
		
		// Sensitivity is stored as an integer percent and the slider runs 0 to 1, so a stored 50
		// shows as 0.5; MouseSensitive converts back.
		mouseSlider.value = MonoSingletone<PlayInformation>.Instance.MouseSensitive * 0.01f;
		// A toggle reads as on only for exactly 100, or exactly 1 for damage display; any other
		// stored value shows as off.
		effectToggle.value = (MonoSingletone<PlayInformation>.Instance.SfxVolume == 100)? true:false;
		bgmToggle.value = (MonoSingletone<PlayInformation>.Instance.BgmVolume == 100)? true:false;
		damageToggle.value = (MonoSingletone<PlayInformation>.Instance.IsShowDamage == 1)? true:false;
		SetLanguage();
	}
	
	private void OnDisable()
	{
	}
	
	public void ToggleReset()
	{
		// optionCanBeNone is set before each value so NGUI lets the toggle be set to false.
		effectToggle.optionCanBeNone = true;
		effectToggle.value = false;
		bgmToggle.optionCanBeNone = true;
		bgmToggle.value = false;
		damageToggle.optionCanBeNone = true;
		damageToggle.value = false;
	}
	
    void EffectOnOFF(UiEvent evt)
    {
        if (effectToggle.value)
            MonoSingletone<PlayInformation>.Instance.SfxVolume = 100;
        else
            MonoSingletone<PlayInformation>.Instance.SfxVolume = 0;

        MonoSingletone<AudioPlayer>.Instance.SetVolume();

    }

    void BgmOnOFF(UiEvent evt)
    {
        if (bgmToggle.value)
            MonoSingletone<PlayInformation>.Instance.BgmVolume = 100;
        else
            MonoSingletone<PlayInformation>.Instance.BgmVolume = 0;

        MonoSingletone<AudioPlayer>.Instance.SetVolume();

    }
	
	void DamageOnOFF(UiEvent evt)
	{
		if(damageToggle.value)
			MonoSingletone<PlayInformation>.Instance.IsShowDamage = 1;
		else
			MonoSingletone<PlayInformation>.Instance.IsShowDamage = 0;
	}
	
	public void MouseSensitive()
	{
		// The slider value is scaled and truncated, so 0.737 stores 73. The mouse input component
		// is notified only when an instance exists.
		MonoSingletone<PlayInformation>.Instance.MouseSensitive = (int)(mouseSlider.value * 100.0f);
		if(MonoSingletone<FPSMouseInputValue>.Instance != null)
			MonoSingletone<FPSMouseInputValue>.Instance.SetSensitive();
		
    }
	
	public void Close()
	{
		CloseMethod();
	}
    public void CloseMethod()
    {
		// The save runs on every close, including the step back from the language panel.
		MonoSingletone<PlayInformation>.Instance.Save(false);
		// Closing takes two steps: first back from the language panel to the options, then out of
		// the popup.
		if(LanguageSelect.activeInHierarchy)
		{
			OptionSelect.SetActive(true);
			LanguageSelect.SetActive(false);
			
		}
		else
		{
			// Restores normal time speed and tells LobbyMain that no popup is current.
			Time.timeScale = 1.0f;
			IsShow = false;
			MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		}
    }
	void OpenLanguage()
	{
		OptionSelect.SetActive(false);
		LanguageSelect.SetActive(true);
		
		// Each language entry receives its own list position as its index.
		for (int i = 0 ; i < listLanguage.Count ; i ++) listLanguage[i].Set(i);
	}
	
	private void OpenForum()
	{
		AObsanorPlatform.R().OpenServiceCenter();
	}
	
	private void OpenLogout()
	{
		UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_Option_Logout"].Convert(),"Logout");
	}
	
	private void onClickDataSave()
	{

	}
	
	private void onClickDataLoad()
	{
		// Data load is offered only when the plugin reports online; otherwise a network error
		// notice is shown.
		if (AJavaPlugin.R().IsOnline())
		{
			UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_Data_Road"].Convert() , "SaveFileLoad");
		}
		else
		{
			UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
		}
	}
	
	/// <summary>
	/// Stores the choice before CloseMethod, so the save inside CloseMethod writes the new
	/// language; SetLanguage then refreshes the label, sprite and applied language.
	/// </summary>
	public void SaveLanguage(eLanguageType e_languageIndex)
	{
		MonoSingletone<PlayInformation>.Instance.language = e_languageIndex;
		
		CloseMethod();
		SetLanguage();
	}
	
	private void SetLanguage()
	{
		// A language with no case leaves the label and sprite as they were, though
		// ALanguage.SetLanguage still runs.
		switch(MonoSingletone<PlayInformation>.Instance.language)
		{
		case eLanguageType.English:
			labelLanguage.text = StringTable.Instance["UIL_Language_English"];
			spriteLanguage.spriteName = "Language_English";
			break;
		case eLanguageType.German:
			labelLanguage.text = StringTable.Instance["UIL_Language_Germany"];
			spriteLanguage.spriteName =  "Language_Germany";
			break;
		case eLanguageType.Korea:
			labelLanguage.text = StringTable.Instance["UIL_Language_Korea"];
			spriteLanguage.spriteName =  "Language_Korea";
			break;
		case eLanguageType.Spanish:
			labelLanguage.text = StringTable.Instance["UIL_Language_Spain"];
			spriteLanguage.spriteName =  "Language_Spain";
			break;
		case eLanguageType.Russia:
			labelLanguage.text = StringTable.Instance["UIL_Language_Russia"];
			spriteLanguage.spriteName =  "Language_Russia";
			break;
		case eLanguageType.Indonesia:
			labelLanguage.text = StringTable.Instance["UIL_Language_Indonesia"];
			spriteLanguage.spriteName =  "Language_Indonesia";
			break;
		}
		ALanguage.R().SetLanguage();
	}
}
