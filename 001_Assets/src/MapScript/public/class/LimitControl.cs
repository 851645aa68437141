/*
 * Popup that lists requirement lines, each a localized format string for a LimitKind plus a check
 * toggle. Reset hides every label, rewinds the row counter and shows only the plain close button.
 * AddLabelKind then fills rows in order, and btnSwap(true) swaps in a close button plus a
 * go-to-weapon button. MoveGun closes the popup and opens the main-weapon page through
 * MyWeaponInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitControl : UISingletone<LimitControl>
{
	public enum LimitKind
	{
		None,
		Level,
		OpenRate,
		Weapon,
		MapGroup,
		Damage,
	};
	private Dictionary<LimitKind, string> mapText;

	[SerializeField]
	private UILabel labelTitle;
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private UIButton btnCloseGun;
	[SerializeField]
	private UIButton btnGun;
	[SerializeField]
	private List<UILabel> labelLimits = new List<UILabel>();
	[SerializeField]
	private List<UIToggle> toggleLimits = new List<UIToggle>();

	/// <summary>
	/// Index of the next free row, which must stay below the counts of labelLimits and toggleLimits
	/// or the list indexers throw.
	/// </summary>
	private int lineCount = 0;

	public LimitControl()
	{
		mapText = new Dictionary<LimitKind, string>
	{
			{LimitKind.None,		string.Empty},
			{LimitKind.Level,		"UIL_LimitPopup_Level"},
			{LimitKind.OpenRate,	"UIL_LimitPopup_OpenRate"},
			{LimitKind.Weapon,		"UIL_LimitPopup_Weapon"},
			{LimitKind.MapGroup,	"UIL_LimitPopup_GroupLevel"},
			{LimitKind.Damage,		"UIL_LimitPopup_Weaponpower"},
		};
	}
	
	void Init()
	{
		EventDelegate dele = new EventDelegate(this, "CloseMethod");
		EventDelegate.Add(btnClose.onClick, dele);
		// One delegate serves both close buttons, so either one runs CloseMethod.
		EventDelegate.Add(btnCloseGun.onClick, dele);

		dele = new EventDelegate(this, "MoveGun");
		EventDelegate.Add(btnGun.onClick, dele);
	}
	public void CloseMethod()
	{
		IsShow = false;
		//LobbyMainに戻す
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
	}

	public void MoveGun()
	{
		IsShow = false;
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
		//武器画面へ
		UISingletone<MyWeaponInfo>.Instance.PageMainGunClick();
	}

	public string stTitle {
		set { labelTitle.text = value; }
	}

	public void Reset()
	{
		foreach (var item in labelLimits) {
			item.text = string.Empty;
			item.gameObject.SetActive(false);
		}
		// Toggle values are not cleared here, and each AddLabelKind call overwrites the value of
		// the row it fills.
		lineCount = 0;
		btnSwap(false);
	}

	public void btnSwap( bool weaponValue)
	{
		if (weaponValue) {
			btnClose.gameObject.SetActive(false);
			btnCloseGun.gameObject.SetActive (true);
			btnGun.gameObject.SetActive(true);
		} else {
			btnClose.gameObject.SetActive(true);
			btnCloseGun.gameObject.SetActive (false);
			btnGun.gameObject.SetActive(false);
		}
	}

	public void AddLabelKind(LimitKind kind, string value, bool isCheck)
	{
		labelLimits[lineCount].gameObject.SetActive(true);
		// The localized text is used as a format string, so {0} in it receives value, for example
		// "10" for a level line.
		labelLimits[lineCount].text = string.Format(mapText[kind].Convert(), value);
		toggleLimits[lineCount].enabled = true;
		toggleLimits[lineCount].value = isCheck;
		lineCount++;
	}

	/// <summary>
	/// Unlike the string overload, this one leaves the toggle's enabled state as it is.
	/// </summary>
	public void AddLabelKind(LimitKind kind, int value, bool isCheck)
	{
		labelLimits[lineCount].gameObject.SetActive(true);
		labelLimits[lineCount].text = string.Format(mapText[kind].Convert(), value);
		toggleLimits[lineCount].value = isCheck;
		lineCount++;
	}
}
