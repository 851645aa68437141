/*
 * Shows the player's main and sub weapons in two PlayerWeapon slots, filled from PlayInformation
 * whenever the panel is enabled or Refresh is called. Clicking either slot's gun button raises
 * PageGun's lobby-move flag, switches LobbyMain to PageGun, starts selection for the main (true)
 * or sub (false) weapon, and hides the bottom bar. SetGrid moves both slots under the vertical
 * grid while PageMain is active in the hierarchy, otherwise under the horizontal grid.
 */
using UnityEngine;

/// <summary>
/// 로비 화면의 나의 주무기와 보조무기를 표시하는
/// 렝가 패널을 제어
/// </summary>
public class MyWeaponInfo : UISingletone<MyWeaponInfo>
{
	[SerializeField]
	private UIGrid gridVertical;
	[SerializeField]
	private UIGrid gridHorizontal;


	[SerializeField]
	private PlayerWeapon MainWeapon;
	[SerializeField]
	private PlayerWeapon SubWeapon;
	
	void Init()
	{
		// EventDelegate binds by method name, so renaming PageMainGunClick or PageSubGunClick
		// silently breaks the button.
		EventDelegate dele = new EventDelegate(this, "PageMainGunClick");
		EventDelegate.Add(MainWeapon.btnGun.onClick , dele);
		
		dele = new EventDelegate(this, "PageSubGunClick");
		EventDelegate.Add(SubWeapon.btnGun.onClick, dele);
	}

	void OnEnable()
	{
		Refresh();
	}

	//강제로 리프레쉬
	public void Refresh()
	{
		MainWeapon.Refresh(MonoSingletone<PlayInformation>.Instance.mainWeapon);
		SubWeapon.Refresh(MonoSingletone<PlayInformation>.Instance.subWeapon);
	}

	public void PageMainGunClick()
	{
		//무기창 이동 플래그 상승.
		UISingletone<PageGun>.Instance.bLobbyMove = true;

		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageGun>.Instance);
		UISingletone<PageGun>.Instance.StartSelect(true);
		UISingletone<BarBottom>.Instance.IsShow = false;
	}

	public void PageSubGunClick()
	{
		//무기창 이동 플래그 상승.
		UISingletone<PageGun>.Instance.bLobbyMove = true;

		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageGun>.Instance);
		UISingletone<PageGun>.Instance.StartSelect(false);
		UISingletone<BarBottom>.Instance.IsShow = false;
	}

	//메인화면 전용. 무기정보 바꾸기
	public void SetGrid()
	{
		if(UISingletone<PageMain>.Instance.gameObject.activeInHierarchy)
		{
			// Assigning transform.parent keeps world scale, which changes localScale under the new
			// grid.
			MainWeapon.transform.parent = gridVertical.transform;
			SubWeapon.transform.parent = gridVertical.transform;
			gridVertical.Reposition();
		}
		else
		{
			MainWeapon.transform.parent = gridHorizontal.transform;
			SubWeapon.transform.parent = gridHorizontal.transform;
			gridHorizontal.Reposition();
		}
		
		// The scale is set back to one after the move so the slots keep their size.
		MainWeapon.transform.localScale = Vector3.one;
		SubWeapon.transform.localScale = Vector3.one;		
	}
}
