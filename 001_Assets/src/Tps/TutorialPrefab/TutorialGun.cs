/*
 * Runs a scripted gun tutorial as a chain of numbered steps. Init loads the overlay prefab,
 * registers the static instance, and either records gun 2 as already handled or opens the main gun
 * page and starts step 102. Steps 103 to 106 each lift one UI element (the gun 2 entry, the equip
 * button, then the upgrade button) onto the overlay's front panel and attach the click effect to
 * it. The next step puts that element back under the parent saved in kObjTransform[0], so these
 * steps must run in order. Step_1_7 hides the overlay and clears both the static instance and the
 * lobby's reference.
 */
using UnityEngine;

public class TutorialGun
{
	/// <summary>
	/// Holds 100 plus the sub-step number, e.g. Step_1_4 sets 104; stays -1 until a step runs.
	/// </summary>
	public int m_iStep = -1;
	GameObject PrefabTutorial = null;
	public GameObject ObjTutorial = null;
	public TutorialText m_kTuTorial = null;
	public static TutorialGun instance = null;

	/// <summary>
	/// Only index 0 is read or written here: it holds the original parent of the element currently
	/// lifted onto the front panel.
	/// </summary>
	Transform[] kObjTransform = null;

	public void Init()
	{
		// Loaded first because TextShow and Show instantiate the overlay from this prefab.
		PrefabTutorial = (GameObject)Resources.Load("SystemPrefab/Prefab_Tutorial");

		instance = this;

		kObjTransform = new Transform[2];

		// If gun 2 is not owned, nothing happens. If it is equipped in either slot, StageFirstFail
		// becomes 2 and is saved. Otherwise the tutorial starts only while its damage level is
		// below the table's MaxUpgradeLevel.
		if (MonoSingletone<PlayInformation>.Instance.HaveGun(2) == true)
		{
			if (MonoSingletone<PlayInformation>.Instance.mainWeapon == 2 ||
				MonoSingletone<PlayInformation>.Instance.subWeapon == 2)
			{
				MonoSingletone<PlayInformation>.Instance.StageFirstFail = 2;
				MonoSingletone<PlayInformation>.Instance.Save(true);
				return;
			}

			int iLevel = MonoSingletone<PlayInformation>.Instance.GetGunLevel(2, GunAbilityKind.Damage);
			WeaponTable.WeaponInfo kWeaponInfo = MonoSingletone<TableIndex>.Instance.tableWeapon[2];

			if (iLevel < kWeaponInfo.MaxUpgradeLevel)
			{
				UISingletone<MyWeaponInfo>.Instance.PageMainGunClick();
				// Goes through instance, which was set to this a few lines above.
				instance.Step_1_2();
			}
		}
	}

	void TextShow(string szText)
	{
		// The overlay is rebuilt if either reference is missing. It is parented under LobbyMain
		// when present, otherwise under PlayMain.
		if (ObjTutorial == null || m_kTuTorial == null)
		{
			ObjTutorial = Object.Instantiate(PrefabTutorial) as GameObject;
			if (MonoSingletone<LobbyMain>.Instance != null)
				ObjTutorial.transform.parent = (MonoSingletone<LobbyMain>.Instance as LobbyMain).gameObject.transform;
			else if (MonoSingletone<PlayMain>.Instance != null)
				ObjTutorial.transform.parent = (MonoSingletone<PlayMain>.Instance as PlayMain).gameObject.transform;


			// Reset after reparenting so the overlay sits at the parent's origin at unit scale.
			ObjTutorial.transform.localPosition = Vector3.zero;
			ObjTutorial.transform.localScale = Vector3.one;

			m_kTuTorial = ObjTutorial.GetComponent<TutorialText>();
			// Only TextShow hides the skip button; Show keeps the prefab's own state.
			m_kTuTorial.m_kBtn_Skip.gameObject.SetActive(false);           
        }

		ObjTutorial.gameObject.SetActive(true);
		m_kTuTorial.TextShow(szText);
	}

	void Show()
	{
		if (ObjTutorial == null || m_kTuTorial == null)
		{
			ObjTutorial = Object.Instantiate(PrefabTutorial) as GameObject;
			if (MonoSingletone<LobbyMain>.Instance != null)
				ObjTutorial.transform.parent = (MonoSingletone<LobbyMain>.Instance as LobbyMain).gameObject.transform;
			else if (MonoSingletone<PlayMain>.Instance != null)
				ObjTutorial.transform.parent = (MonoSingletone<PlayMain>.Instance as PlayMain).gameObject.transform;


			ObjTutorial.transform.localPosition = Vector3.zero;
			ObjTutorial.transform.localScale = Vector3.one;

			m_kTuTorial = ObjTutorial.GetComponent<TutorialText>();
        }

		ObjTutorial.gameObject.SetActive(true);
		// Show leaves the overlay visible but hides the dialog box.
		m_kTuTorial.m_kObjDialog.SetActive(false);
	}

	public void Step_1_1()
	{
		m_iStep = 101;
		MonoSingletone<PlayInformation>.Instance.StageFirstFail = 1;
		MonoSingletone<PlayInformation>.Instance.Save(false);
    }

	public void Step_1_2()
	{
		MonoSingletone<LobbyMain>.Instance.bTutorialGunEvent = true;
		m_iStep = 102;
		MonoSingletone<PlayInformation>.Instance.StageFirstFail = 1;
		MonoSingletone<PlayInformation>.Instance.Save(false);
		// The string table entry is passed through Convert before display. BtnSet then binds the
		// "Gun_Step_1_2" key to the overlay button.
		string szTemp = StringTable.Instance["GunTutorial_1"];
		TextShow(StringTableExtensionClass.Convert(szTemp));
		m_kTuTorial.BtnSet("Gun_Step_1_2", true);
	}

	public void Step_1_3()
	{
		m_iStep = 103;
		if (m_kTuTorial != null)
			m_kTuTorial.bDialogActive = false;

		m_kTuTorial.m_kObjDialog.SetActive(false);

		if (UISingletone<PageGun>.Instance.listObject[2] != null)
		{
			// Saves the entry's parent so that Step_1_4 can put it back.
			kObjTransform[0] = UISingletone<PageGun>.Instance.listObject[2].transform.parent;
			UISingletone<PageGun>.Instance.listObject[2].transform.parent = m_kTuTorial.m_kFrontPanel.transform;

			// The off/on toggle re-runs the panel's activation with the moved element now inside
			// it.
			m_kTuTorial.m_kFrontPanel.SetActive(false);
			m_kTuTorial.m_kFrontPanel.SetActive(true);

			// The click effect becomes a child of the target at local zero, so it follows the
			// element's position.
			m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageGun>.Instance.listObject[2].transform;
			m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
			m_kTuTorial.m_kClickEffect.gameObject.SetActive(true);
		}
	}

	public void Step_1_4()
	{
		m_iStep = 104;
		if (m_kTuTorial != null)
			m_kTuTorial.bDialogActive = false;

		m_kTuTorial.m_kClickEffect.gameObject.SetActive(false);

		if (UISingletone<PageGun>.Instance.listObject[2] != null)
		{
			// Restores the parent saved by Step_1_3. It must run before kObjTransform[0] is
			// overwritten below.
			UISingletone<PageGun>.Instance.listObject[2].transform.parent = kObjTransform[0];
			UISingletone<PageGun>.Instance.listObject[2].gameObject.SetActive(false);
			UISingletone<PageGun>.Instance.listObject[2].gameObject.SetActive(true);
		}

		kObjTransform[0] = UISingletone<PageGun>.Instance.btnEquip.transform.parent;
		UISingletone<PageGun>.Instance.btnEquip.transform.parent = m_kTuTorial.m_kFrontPanel.transform;

		m_kTuTorial.m_kFrontPanel.SetActive(false);
		m_kTuTorial.m_kFrontPanel.SetActive(true);

		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageGun>.Instance.btnEquip.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive(true);
	}

	public void Step_1_5()
	{
		m_iStep = 105;
		if (m_kTuTorial != null)
			m_kTuTorial.bDialogActive = false;

		m_kTuTorial.m_kClickEffect.gameObject.SetActive(false);

		UISingletone<PageGun>.Instance.btnEquip.transform.parent = kObjTransform[0];
		UISingletone<PageGun>.Instance.btnEquip.gameObject.SetActive(false);
		UISingletone<PageGun>.Instance.btnEquip.gameObject.SetActive(true);

		// Raises the equip menu's panel depth. Step_1_6 sets it back to 2, so the two values stay
		// paired.
		UISingletone<GunEquipMenu>.Instance.gameObject.GetComponent<UIPanel>().depth = 2002;
		// Called with false here and with true in Step_1_6, both for index 1.
		UISingletone<GunEquipMenu>.Instance.TutorialBtnEnable(false, 1);

		// Points the player at the first equip slot.
		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<GunEquipMenu>.Instance.btnSlot[0].transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive(true);
	}

	public void Step_1_6()
	{
		m_iStep = 106;
		if (m_kTuTorial != null)
			m_kTuTorial.bDialogActive = false;

		m_kTuTorial.m_kClickEffect.gameObject.SetActive(false);

		UISingletone<GunEquipMenu>.Instance.gameObject.GetComponent<UIPanel>().depth = 2;
		UISingletone<GunEquipMenu>.Instance.TutorialBtnEnable(true, 1);

		kObjTransform[0] = UISingletone<PageGun>.Instance.btnUpgrade.transform.parent;
		UISingletone<PageGun>.Instance.btnUpgrade.transform.parent = m_kTuTorial.m_kFrontPanel.transform;

		m_kTuTorial.m_kFrontPanel.SetActive(false);
		m_kTuTorial.m_kFrontPanel.SetActive(true);

		m_kTuTorial.m_kClickEffect.transform.parent = UISingletone<PageGun>.Instance.btnUpgrade.transform;
		m_kTuTorial.m_kClickEffect.transform.localPosition = Vector3.zero;
		m_kTuTorial.m_kClickEffect.gameObject.SetActive(true);

		// The progress flag is set to 2 and saved with true here, one step before the tutorial
		// closes.
		MonoSingletone<PlayInformation>.Instance.StageFirstFail = 2;
		MonoSingletone<PlayInformation>.Instance.Save(true);
	}

	public void Step_1_7()
	{
		m_iStep = 107;
		if (m_kTuTorial != null)
			m_kTuTorial.bDialogActive = false;

		m_kTuTorial.m_kClickEffect.gameObject.SetActive(false);

		// Puts the upgrade button back under the parent saved in Step_1_6.
		UISingletone<PageGun>.Instance.btnUpgrade.transform.parent = kObjTransform[0];
		UISingletone<PageGun>.Instance.btnUpgrade.gameObject.SetActive(false);
		UISingletone<PageGun>.Instance.btnUpgrade.gameObject.SetActive(true);

		ObjTutorial.gameObject.SetActive(false);

		// Once both references are cleared, no further step is reachable until Init runs again on
		// a new object.
		instance = null;
		MonoSingletone<LobbyMain>.Instance.m_kTutorialGun = null;
	}
}
