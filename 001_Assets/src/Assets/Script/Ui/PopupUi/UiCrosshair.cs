using UnityEngine;

/// <summary>
/// The crosshair is a script that controls the crosshair UI which is displayed to the user in the center of the screen.
/// 조준선은 화면 중앙에 사용자에게 표시되는 조준선 UI를 제어하는 스크립트입니다
/// </summary>
public class UiCrosshair : UISingletone<UiCrosshair>
{

	public Transform rootCrosshair;  // UI for crosshair
	public UISprite spriteUp;  // The upper crosshair sprite
	public UISprite spriteDown;  // The lower crosshair sprite
	public UISprite spriteLeft;  // The left crosshair sprite
	public UISprite spriteRight;  // The right crosshair sprite

	public Transform rootCrosshair2;
	public Transform rootCrosshair3;
	public Transform rootHeightMeasure;
	public AUICrossHairAuto m_kCrosshairAuto;

	private float distance; // The distance between the crosshair
	private WeaponManager weaponManager; // The weapon manager script
	private WeaponScript weaponScript; // The weapon script
	private WeaponScript.sightType currentType;  // The type of weapon sight (currently backup)
	private bool bSightActive = false;


	private bool crosshair = true;  // Whether or not the crosshair is active

	private Vector3 vtRight = Vector3.right;
	private Vector3 vtUp = Vector3.up;
	// ㄱ 다른 무기로 변경되었는지 검사용
	private int m_iWeaponInstance = -1;


	void Awake()
	{
		weaponManager = WeaponManager.GInstance;
	}

	/// <summary>
	/// weaponScript keeps the last weapon when the manager has none selected, so the crosshair
	/// stays on it.
	/// </summary>
	void Update()
	{
		// Get the current weapon from the weapon manager
		if (weaponManager && weaponManager.SelectedWeapon)
		{
			weaponScript = weaponManager.SelectedWeapon;
		}
		// If there's no weapon, stop
		if (weaponScript == null) return;

		// Stop if paused
		if (Time.timeScale < 0.01f) return;

		// If the current weapon is different from the stored weapon, update to the new weapon's information
		if (m_iWeaponInstance != weaponScript.GetInstanceID() || currentType != weaponScript.sight)
		{
			// 저장하기 & 변경하기
			m_iWeaponInstance = weaponScript.GetInstanceID();
			ChangeSight(weaponScript);
		}

		// 조준선 계산
		distance = weaponScript.CrossHairAngle * 100f + weaponScript.ErrorAngle * 10f;
		// 원이나 박스는 45만큼 줄이고 0 밑으로는 내려가지 않게
		if (currentType == WeaponScript.sightType.CIRCLE_CROSSHAIR || currentType == WeaponScript.sightType.BOX_CROSSHAIR)
		{
			distance -= 45f;
			if (distance < 0)
				distance = 0;
		}
		else if (currentType == WeaponScript.sightType.AUTO_TARGET_CROSSHAIR && !bSightActive)
		{
			this.AllHide();
			bSightActive = true;
		}

		// Update the UI
		UpdateCrosshair();

		// 조준 중에는 조준선을 숨기고, 조준이 풀리면 다시 보여준다
		if (weaponScript)
		{
			// crosshair holds the previous frame's not-aimed state. Only the transitions hide the
			// sight when aiming starts and restore it when aiming ends.
			bool bNotAimed = !weaponScript.aimed;
			if (crosshair && !bNotAimed)
				AllHide();
			if (!crosshair && bNotAimed)
				ChangeSight(weaponScript);
			crosshair = bNotAimed;
		}
	}

	// 모두 숨기고
	void AllHide()
	{
		this.rootCrosshair.gameObject.SetActive(false);
		this.rootCrosshair2.gameObject.SetActive(false);
		this.rootCrosshair3.gameObject.SetActive(false);
		this.rootHeightMeasure.gameObject.SetActive(false);
		this.m_kCrosshairAuto.gameObject.SetActive(false);
	}

	// 바꾸기
	public void ChangeSight(WeaponScript kWeaponScript)
	{
		// Update the current sight
		WeaponScript.sightType kNewSight = kWeaponScript.sight;

		// Hide objects from the previous sight type
		AllHide();

		// Show new sight type
		currentType = kNewSight;
		if (currentType == WeaponScript.sightType.AUTO_TARGET_CROSSHAIR)
		{
			this.m_kCrosshairAuto.gameObject.SetActive(true);
			kWeaponScript.ResetAutoTargetCrossHair();
			m_kCrosshairAuto.SetPositon(kWeaponScript.m_kPosCrossHairLU, kWeaponScript.m_kPosCrossHairRD);
		}
		else if (currentType == WeaponScript.sightType.NORMAL_CROSSHAIR)
		{
			this.rootCrosshair.gameObject.SetActive(true);
		}
		else if (currentType == WeaponScript.sightType.CIRCLE_CROSSHAIR)
		{
			this.rootCrosshair2.gameObject.SetActive(true);
		}
		else if (currentType == WeaponScript.sightType.BOX_CROSSHAIR)
		{
			this.rootCrosshair3.gameObject.SetActive(true);
		}
	}

	// Update the crosshair distances
	void UpdateCrosshair()
	{
		// 일반 조준선
		if (distance <= Screen.height / 2 && crosshair)
		{
			spriteLeft.transform.localPosition = -vtRight * distance;
			spriteRight.transform.localPosition = vtRight * distance;
			spriteUp.transform.localPosition = vtUp * distance;
			spriteDown.transform.localPosition = -vtUp * distance;
		}
	}

	// 오토 크로스 헤어에 적을 타겟했다는 표시.
	public void ShotCrosshair(Vector3 kTarget)
	{
		// 타입이 오토 크로스 헤어인 경우.
		if (currentType == WeaponScript.sightType.AUTO_TARGET_CROSSHAIR)
		{
			// 초기화 할 기약을 지워주고,
			CancelInvoke("ResetCrosshair");

			// 3차원을 2차원 화면으로 이동 시켜
			Vector3 kScreen = Camera.main.WorldToScreenPoint(kTarget);

			// 그 위치에 표시해 준다.
			this.m_kCrosshairAuto.m_kSprDot.transform.localPosition = new Vector3(
				kScreen.x - (Screen.width * 0.5f),
				kScreen.y - (Screen.height * 0.5f)
			);

			// 그리고 초기화 호출.
			Invoke("ResetCrosshair", 0.5f);
		}

		// 아닌 경우 아무것도 안한다.
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the delayed reset.
	/// </summary>
	private void ResetCrosshair()
	{
		this.m_kCrosshairAuto.m_kSprDot.transform.localPosition = Vector3.zero;
	}


}
