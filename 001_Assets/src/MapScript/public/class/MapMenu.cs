/*
 * In-game HUD for the pause button, buff icons, headshot combo counter and weapon-switch icon. The
 * isPause field is mirrored into Time.timeScale through the Pause property. PauseMethod flips the
 * state and shows or hides GamePause, and TogglePauseGame does nothing while GameResult is
 * showing. OnApplicationPause pauses the game when the app goes to the background and FpsUiProcess
 * allows it, then sets bAndroidHomeButton.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MapMenu : UISingletone<MapMenu>
{
#region 변수
	[SerializeField]
	private UIButton btnPause;
	[SerializeField]
	private List<UISprite> listSpriteBuffs;

	[SerializeField]
	private GameObject objHeadShot;
	[SerializeField]
	private List<UISprite> listSpriteHeadShot;

    [SerializeField]
    private UISprite spriteSwitchBtn;

	public bool isPause = false;

	private TweenAlpha kTweenAlpha;
	private TweenScale kTweenScale;
	public bool bAndroidHomeButton = false;	//안드로이드 중지 버튼에서 돌아온건지 구분을 위하여 작성한다.
#endregion
	void Init()
	{
		EventDelegate dele = new EventDelegate(this, "PauseMethod");
		EventDelegate.Add(btnPause.onClick, dele);
	}

	void Start()
	{
		objHeadShot.SetActive(false);
		ShowBuffIcon();
	}

	public void ShowBuffIcon()
	{
		foreach (var item in listSpriteBuffs) {
			item.transform.parent.gameObject.SetActive(false);
		}

		// BuffList must not hold more entries than listSpriteBuffs, or the indexer throws.
		for (int index = 0; index < MonoSingletone<PlayInformation>.Instance.BuffList.Count; index++) {
			listSpriteBuffs[index].transform.parent.gameObject.SetActive(true);

			// HealthPointRate buffs get icon_buyitem0, and every other kind gets icon_buyitem1.
			if (MonoSingletone<PlayInformation>.Instance.BuffList[index].abilityKind == Ability.Kind.HealthPointRate)
				listSpriteBuffs[index].spriteName = "icon_buyitem0";
			else
				listSpriteBuffs[index].spriteName = "icon_buyitem1";
		}
	}

	public void RefreshHeadShot(int Count)
	{
		if (!objHeadShot.activeSelf)
			objHeadShot.SetActive(true);

		// The tweens are reused or added once, and each is reset to the start so the effect
		// replays on every call.
		kTweenAlpha = objHeadShot.GetComponent<TweenAlpha>();

		if(kTweenAlpha == null)
			kTweenAlpha = objHeadShot.AddComponent<TweenAlpha>();

		kTweenAlpha.ResetToBeginning();
		kTweenAlpha.PlayForward();

		kTweenScale = objHeadShot.GetComponent<TweenScale>();

		if(kTweenScale == null)
			kTweenScale = objHeadShot.AddComponent<TweenScale>();

		kTweenScale.ResetToBeginning();
		kTweenScale.PlayForward();
		
		string szCount = Count.ToString();
		
		// Digits fill the slots from the right: 47 becomes "47", slot 0 gets txt_combo7, slot 1
		// gets txt_combo4 and slot 2 is hidden. Counts above 999 show only their last three
		// digits.
		for (int i = 0; i < 3; i++) {


			if (i < szCount.Length) {
				listSpriteHeadShot[i].enabled = true;
				listSpriteHeadShot[i].spriteName = "txt_combo" + szCount[szCount.Length -1 -i];
			} else {
				listSpriteHeadShot[i].enabled = false;
			}
		}
	}

    public void RefreshSwitchBtn()
    {
        WeaponScript kWeaponScript = MonoSingletone<WeaponManager>.Instance.GetNextWeapon();
        // The next weapon's gunIndex selects the table row whose nameIcon builds the button
        // sprite.
        WeaponTable.WeaponInfo kwWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[kWeaponScript.gunIndex];

        spriteSwitchBtn.spriteName = "icon_white" + kwWeaponInfo.nameIcon;
    }

	void PauseMethod()
	{
		
		isPause = !isPause;

		UISingletone<GamePause>.Instance.Show (isPause);
		Pause = isPause;
	}

	//튜토리얼 전용 포즈.
	public void TutorialPause()
	{
		isPause = !isPause;
		Pause = isPause;
	}

	//퍼즈 설정
	public void TogglePauseGame()
	{
		if (UISingletone<GameResult>.Instance.IsShow)
			return;

		PauseMethod();
	}

	void ForgiveMethod(UiEvent evt)
	{
		// Time scale is set back to normal before the current scene is reloaded.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	public bool Pause 
	{
		get 
		{
			return isPause;
		}
		set
		{
			isPause = value;
				// Pausing sets timeScale to a tiny value, not zero.
				if (isPause)
					Time.timeScale = 0.0001f;
				else
					Time.timeScale = 1;
		}
	}

	void OnApplicationPause(bool bPauseStatus)
	{
		// This only reacts to entering the background, so resuming does not unpause the game.
		if(MonoSingletone<FpsUiProcess>.Instance.bAndroidPause && bPauseStatus)
		{
			isPause = bPauseStatus;
			UISingletone<GamePause>.Instance.Show (isPause);
			Pause = isPause;
			bAndroidHomeButton = true;
		}
	}
}
