/*
 * Runs a lobby page for viewing and upgrading skills from two skill categories and armor items,
 * and for buying armor materials. Three toggles choose what the shared row of SkillIconBtn entries
 * in listSkills shows. Tapping an icon goes through SkillBtnMethod into one of the two Set
 * overloads, which fill the detail panel from TableIndex tables and PlayInformation values. The
 * upgrade button checks the network and the tutorial step, then either opens a confirmation notice
 * or the LimitControl popup. UpgradeMethodEvent raises the level, saves and redraws. SkillTypeKey,
 * bArmor and current are shared state: a toggle must set the category, and a selection must set
 * current, before Set or an upgrade runs.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using LitJson;
using GardeVio;

public class PageSkill : UISingletone<PageSkill>
{
	[SerializeField]
	GameObject m_objSkill;
	[SerializeField]
	GameObject m_objArmor;

	[SerializeField]
	UILabel labelDesc;

	[SerializeField]
	UISprite spriteArmor;

	[SerializeField]
	UILabel labelArmorEa;

	[SerializeField]
	UILabel labelGold;
	[SerializeField]
	UILabel labelCash;

	[SerializeField]
	UILabel labelCurrentAbility;
	[SerializeField]
	UILabel labelNextAbility;
	[SerializeField]
	UILabel labelButton;

	[SerializeField]
	public UIButton btnUpgrade;
	[SerializeField]
	UISprite spriteLock;

	[SerializeField]
	GameObject SpriteMax;

	[SerializeField]
	UISprite Spritegold;
	[SerializeField]
	UISprite Spritecash;

	[SerializeField]
	GameObject objectSkillDescRoot;

	[SerializeField]
	UIToggle toggle1;
	[SerializeField]
	public UIToggle toggle2;
	[SerializeField]
	UIToggle toggle3;

	/// <summary>
	/// One icon row serves every tab. Slot i shows SkillKind (i + SkillTypeKey) on the skill tabs
	/// and ArmorKind i on the armor tab.
	/// </summary>
	[SerializeField]
	public List<SkillIconBtn> listSkills = new List<SkillIconBtn>();

	/// <summary>
	/// The icon whose details are shown. UnSelectGuns sets it to null, and Set(SkillKind) and
	/// UpgradeMethodEvent read it, so it must be assigned first.
	/// </summary>
	public SkillIconBtn current;

	/// <summary>
	/// vecUpgrade and sizeUpgrade place labelNextAbility beside the current ability. vecLearn and
	/// sizeLearn are used when there is no current ability to show, and vecLearn is also used for
	/// the max-level layout.
	/// </summary>
	[SerializeField]
	public Vector3 vecUpgrade;
	[SerializeField]
	public Vector3 vecLearn;
	[SerializeField]
	public int sizeUpgrade;
	[SerializeField]
	public int sizeLearn;

	[SerializeField]
	public UISprite SkillImage;


	/// <summary>
	/// Index 0 lights when a skill with enum value 100 or more can be upgraded (the Toggle1 tab).
	/// Index 1 is for values below 100 (the Toggle2 tab), and index 2 is for armor.
	/// </summary>
	[SerializeField]
	UISprite[] m_kSprite_Check;

	private GameObject PrefabUpgradeEffect;

	//병사재료
	[SerializeField]
	UIButton btnBuyArmor;
	[SerializeField]
	UIButton btnBuyArmorNormal;
	[SerializeField]
	public UIButton btnBuyArmorSpecial;

	[SerializeField]
	UILabel labelBuyArmorGold;
	[SerializeField]
	UILabel labelBuyArmorCash;

	[SerializeField]
	UILabel labelBuyArmorGoldDesc;
	[SerializeField]
	UILabel labelBuyArmorCashDesc;

	/// <summary>
	/// Offset added to the slot index in Refresh: 100 after Toggle1, 0 after Toggle2. While bArmor
	/// is true it is left as it was and not read.
	/// </summary>
	int SkillTypeKey = 0;
	bool bArmor = false;

	/// <summary>
	/// Handlers are bound by method-name strings, so renaming UpgradeMethod, Toggle1 to Toggle3 or
	/// the BuyArmor methods silently breaks the binding. The upgrade button and description start
	/// hidden until an icon is selected.
	/// </summary>
	void Init()
	{
		EventDelegate kEventDelegate = new EventDelegate(this, "UpgradeMethod");
		EventDelegate.Add(btnUpgrade.onClick, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "Toggle1");
		EventDelegate.Add(toggle1.onChange, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "Toggle2");
		EventDelegate.Add(toggle2.onChange, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "Toggle3");
		EventDelegate.Add(toggle3.onChange, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "BuyArmor");
		EventDelegate.Add(btnBuyArmor.onClick, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "BuyArmorNormal");
		EventDelegate.Add(btnBuyArmorNormal.onClick, kEventDelegate);

		kEventDelegate = new EventDelegate(this, "BuyArmorSpecial");
		EventDelegate.Add(btnBuyArmorSpecial.onClick, kEventDelegate);

		btnUpgrade.gameObject.SetActive(false);
		objectSkillDescRoot.gameObject.SetActive(false);

		PrefabUpgradeEffect = Resources.Load("Effect/skilllevel") as GameObject;
	}

	/// <summary>
	/// Relies on enum values being consecutive from the offset. With SkillTypeKey 100, slot 2 shows
	/// the SkillKind whose value is 102. The check sprites are recomputed after every redraw.
	/// </summary>
	public void Refresh()
	{
		if (!bArmor)
		{
			for (int i = 0; i < listSkills.Count; i++)
			{
				listSkills[i].Set((SkillKind)(i + SkillTypeKey));
			}
		}
		else
		{
			for (int i = 0; i < listSkills.Count; i++)
			{
				listSkills[i].Set((ArmorKind)i);
			}
		}
		CategoriNewCheck();
	}

	void OnEnable()
	{
		// Reaching the skill-upgrade tutorial step advances the tutorial as soon as the page
		// opens.
		if (TutorialManager.instance != null)
		{
			switch (TutorialManager.instance.m_iStep)
			{
				case FTUE.PLAY.SKILL_UPGRADE:
					{
						TutorialManager.instance.Step_3_5();
					}
					break;
			}
		}

		// The page always opens on the Toggle1 tab (kinds from 100) with the skill panel shown and
		// the material-purchase panel hidden.
		toggle1.value = true;
		Toggle1();

		UISingletone<BarTop>.Instance.BackShow(true);

		m_objSkill.gameObject.SetActive(true);
		m_objArmor.gameObject.SetActive(false);

	}
	void OnDisable()
	{
		// Clears the selection so that the next opening starts with no icon selected and with the
		// description and upgrade button hidden.
		ToggleReset();
		UnSelectGuns();
	}


	/// <summary>
	/// Recomputes the three tab badges. A skill counts only when all three next-level limits are
	/// met, which is the same test LimitCheck makes, but this method does not touch the
	/// LimitControl popup.
	/// </summary>
	void CategoriNewCheck()
	{
		int iSk1 = 0;//스킬 체크
		int iSk2 = 0;

		#region 스킬 업그레이드
		foreach (SkillKind value in Enum.GetValues(typeof(SkillKind)))
		{

			// PM and AM are never counted toward either badge.
			if (value == SkillKind.PM || value == SkillKind.AM)
				continue;

			SkillTable.SkillDataGroup kSkillData = MonoSingletone<TableIndex>.Instance.tableSkill[value];
			int nLevel = MonoSingletone<PlayInformation>.Instance[value];

			// Skills at max level are skipped, so listSkill[nLevel + 1] is read only when a next
			// level exists.
			if (nLevel < MonoSingletone<TableIndex>.Instance.Config.SkillMaxLevel)
			{
				int nLimits = kSkillData.listSkill[nLevel + 1].LimitLevel;
				int nLimits2 = kSkillData.listSkill[nLevel + 1].LimitOpenrate;
				int nLimits3 = kSkillData.listSkill[nLevel + 1].LimitOpenGroup;

				int iStarPoint = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();
				int iLevel = MonoSingletone<PlayInformation>.Instance.level;
				int iLastGroup = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(0);   

				// The order matches LimitCheck: [0] star points against LimitOpenrate, [1] player
				// level against LimitLevel, [2] last opened map group against LimitOpenGroup.
				bool[] arresult = new bool[3] { iStarPoint >= nLimits2, iLevel >= nLimits, iLastGroup >= nLimits3 };

				if (arresult[0] && arresult[1] && arresult[2])
				{
					//T(물리) , P(에너지) 체크
					if ((int)value < 100)//스킬별 Index 범위 확인
					{
						iSk2++;//물리 체크
					}
					else
					{
						iSk1++;//에너지 체크
					}
				}
			}
		}

		if (iSk1 > 0)
			m_kSprite_Check[0].gameObject.SetActive(true);
		else
			m_kSprite_Check[0].gameObject.SetActive(false);

		if (iSk2 > 0)
			m_kSprite_Check[1].gameObject.SetActive(true);
		else
			m_kSprite_Check[1].gameObject.SetActive(false);
		#endregion

		#region 병사재료
		// Off by default. It turns on at the first armor below max level whose owned count reaches
		// the next level's requireValue, and the break skips the remaining armor.
		m_kSprite_Check[2].gameObject.SetActive(false);
		foreach (ArmorKind value in Enum.GetValues(typeof(ArmorKind)))
		{
			ArmorTable.ArmorDataGroup kArmorData = MonoSingletone<TableIndex>.Instance.tableArmor[value];
			int level = MonoSingletone<PlayInformation>.Instance.GetArmorLevel(value);

			if (level < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel &&
				kArmorData.listArmor[level + 1].requireValue <= MonoSingletone<PlayInformation>.Instance.GetArmorCount(value))
			{
				m_kSprite_Check[2].gameObject.SetActive(true);
				break;
			}

		}
		#endregion
	}

	/// <summary>
	/// Empty, but OnDisable still calls it.
	/// </summary>
	public void ToggleReset()
	{
	}
	/// <summary>
	/// A toggle's onChange fires when it turns off as well as on, so the early return lets only the
	/// newly chosen tab rebuild the row.
	/// </summary>
	public void Toggle3()
	{
		if (!toggle3.value)
			return;

		// Switches Refresh and the upgrade path to ArmorKind. Icons are restyled before Refresh
		// sets their content.
		bArmor = true;

		for (int i = 0; i < listSkills.Count; i++)
		{
			listSkills[i].ToggleArmor();
		}
		UnSelectGuns();
		Refresh();
		SkillImage.spriteName = string.Empty;

		m_objSkill.gameObject.SetActive(true);
		m_objArmor.gameObject.SetActive(false);
	}
	public void Toggle2()
	{
		if (!toggle2.value)
			return;

		// Offset 0 selects the SkillKind values below 100.
		SkillTypeKey = 0;
		bArmor = false;

		for (int i = 0; i < listSkills.Count; i++)
		{
			listSkills[i].ToggleBG(true);
		}
		UnSelectGuns();
		Refresh();
		SkillImage.spriteName = string.Empty;

		m_objSkill.gameObject.SetActive(true);
		m_objArmor.gameObject.SetActive(false);

	}
	void Toggle1()
	{
		if (!toggle1.value)
			return;

		// Offset 100 selects the SkillKind values from 100 up.
		SkillTypeKey = 100;
		bArmor = false;

		for (int i = 0; i < listSkills.Count; i++)

		{
			listSkills[i].ToggleBG(false);
		}
		UnSelectGuns();
		Refresh();
		SkillImage.spriteName = string.Empty;

		m_objSkill.gameObject.SetActive(true);
		m_objArmor.gameObject.SetActive(false);

	}


	void UpgradeMethod()
	{
		// Nothing happens offline except a notice, including during the tutorial.
		if (!AJavaPlugin.R().IsOnline())
		{
			UISingletone<PageNotice>.Instance.NoticeSet(StringTable.Instance["UIL_Network_Error"]);
			return;
		}

		#region 튜토리얼 체크
		// At the two upgrade tutorial steps, the upgrade is applied at once without confirmation
		// or limit checks, and the tutorial advances. The return keeps the normal path from
		// running as well.
		if (TutorialManager.instance != null)
		{
			switch (TutorialManager.instance.m_iStep)
			{
				case FTUE.PLAY.SKILL_TOOL_UPGRADE:
					{
						UpgradeMethodEvent();
						TutorialManager.instance.Step_3_8();
					}
					return;
				case FTUE.PLAY.SKILL_ARMOR_UPGRADE:
					{
						UpgradeMethodEvent();
						TutorialManager.instance.Step_3_11();
					}
					return;
			}
		}
		#endregion

		// Skills need all three limits met to reach the confirmation with key "SkillUpgrade".
		// Otherwise the LimitControl popup opens, already filled by the LimitCheck call just above
		// it. Armor goes straight to confirmation, and its requirements are enforced only through
		// the button state set in Set(ArmorKind).
		if (!bArmor)
		{
			bool[] arresult;
			LimitCheck(current.type, out arresult);
			if (arresult[0] && arresult[1] && arresult[2])
				UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_Skill_Upgrade"], "SkillUpgrade");
			else
				MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<LimitControl>.Instance);
		}
		else
			UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_Armor_Upgrade"], "SkillUpgrade");
	}

	/// <summary>
	/// Applies one level to the selected icon and redraws the detail panel with the new level
	/// before saving and rebuilding the row. The icon stays selected, because Refresh does not
	/// clear current.
	/// </summary>
	public void UpgradeMethodEvent()
	{
		if (!bArmor)
		{
			MonoSingletone<PlayInformation>.Instance.IncSkill(current.type);
			Set(current.type);
		}
		else
		{
			MonoSingletone<PlayInformation>.Instance.IncArmor(current.Armortype);
			Set(current.Armortype);
		}

		MonoSingletone<PlayInformation>.Instance.Save();
		Refresh();
		// The effect is parented to the selected icon's sprite with zero local position and unit
		// scale, so it appears centred on that icon at the icon's scale.
		GameObject clone = (GameObject)Instantiate(PrefabUpgradeEffect);

		clone.transform.parent = current.spriteIcon.gameObject.transform;
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localScale = Vector3.one;

		// Clears the notice page's reward flag if it was set.
		if (UISingletone<PageEventNotice>.Instance.m_bRewardOK)
			UISingletone<PageEventNotice>.Instance.m_bRewardOK = false;
	}

	/// <summary>
	/// The parameter bArmor hides the field of the same name, so the Set overload chosen here
	/// follows the argument, not the current tab.
	/// </summary>
	public void SkillBtnMethod(SkillIconBtn skill, bool bArmor)
	{
		// UnSelectGuns sets current to null, so current has to be reassigned before Set, because
		// Set(SkillKind) reads current.type through LimitCheck.
		UnSelectGuns();
		this.current = skill;

		if (!bArmor)
			Set(skill.type);
		else
			Set(skill.Armortype);

		skill.Select(true);
		objectSkillDescRoot.gameObject.SetActive(true);
		SkillImage.spriteName = skill.spriteIcon.spriteName;
	}

	/// <summary>
	/// Deselects every icon and hides the description and upgrade button. Callers that select an
	/// icon afterwards must set current again.
	/// </summary>
	private void UnSelectGuns()
	{
		current = null;

		foreach (SkillIconBtn listSkill in listSkills)
		{
			listSkill.Select(false);
		}
		objectSkillDescRoot.gameObject.SetActive(false);
		btnUpgrade.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the panel for one skill. Gold and cash labels are centred at x 100.4, whereas the
	/// armor layout right-aligns them at x 200.8. Below max level the panel shows the next level's
	/// price and ability; at max it shows the current ability and the Max sprite.
	/// </summary>
	public void Set(SkillKind skill)
	{

		//armor
		spriteArmor.gameObject.SetActive(false);
		labelArmorEa.gameObject.SetActive(false);

		//gold & cash
		labelGold.pivot = UIWidget.Pivot.Center;
		labelGold.transform.localPosition = new Vector3(100.4f, -212, 0);
		labelCash.pivot = UIWidget.Pivot.Center;
		labelCash.transform.localPosition = new Vector3(100.4f, -172.6f, 0);

		int level = 0;
		level = MonoSingletone<PlayInformation>.Instance[skill];
		SkillTable.SkillDataGroup kSkillData = MonoSingletone<TableIndex>.Instance.tableSkill[skill];

		//desc
		labelDesc.text = kSkillData.skillDesc.Convert();
		
		float value;

		if (level < MonoSingletone<PlayInformation>.Instance.Config.SkillMaxLevel)
		{
			// Entry level + 1 is the next level's data and entry level is the current one, so
			// level 0 means not yet learned.
			labelGold.gameObject.SetActive(kSkillData.listSkill[level + 1].price > 0);
			labelCash.gameObject.SetActive(kSkillData.listSkill[level + 1].cashPrice > 0);

			//tool 업그레이드 구매시
			bool bGoldEnough = MonoSingletone<PlayInformation>.Instance.gold >= kSkillData.listSkill[level + 1].price;
			bool bCashEnough = MonoSingletone<PlayInformation>.Instance.cash >= kSkillData.listSkill[level + 1].cashPrice;

			// Both balances must cover their next-level price. A price of 0 passes its test
			// whenever the balance is not negative.
			if (bGoldEnough && bCashEnough)
			{
				btnUpgrade.isEnabled = true;
			}
			else
			{
				btnUpgrade.isEnabled = false;
			}

			if (kSkillData.listSkill[level + 1].price > 0)
			{
				labelGold.text = string.Format("{0:N0}", kSkillData.listSkill[level + 1].price);
				if (kSkillData.listSkill[level + 1].price > MonoSingletone<PlayInformation>.Instance.gold)
					labelGold.color = Color.red;
				else
					labelGold.color = Color.white;
			}

			if (kSkillData.listSkill[level + 1].cashPrice > 0)
			{
				// Unlike the gold label's N0, "{0,0}" is an alignment of width 0, so the cash
				// price prints without group separators: 1500 prints as "1500", while gold prints
				// "1,500" in cultures that use commas.
				labelCash.text = string.Format("{0,0}", kSkillData.listSkill[level + 1].cashPrice);

				if (kSkillData.listSkill[level + 1].cashPrice > MonoSingletone<PlayInformation>.Instance.cash)
					labelCash.color = Color.red;
				else
					labelCash.color = Color.white;
			}


			// A not-yet-learned skill has no current ability, so only the next level is shown, at
			// the learn position and width, and the button reads "UIL_Learn".
			if (level == 0)
			{
				labelButton.text = StringTable.Instance["UIL_Learn"].Convert();
				labelCurrentAbility.gameObject.SetActive(false);

				labelNextAbility.pivot = UIWidget.Pivot.Top;
				labelNextAbility.transform.localPosition = vecLearn;
				labelNextAbility.width = sizeLearn;
			}
			else
			{
				// Values below 1 are shown as whole percentages: 0.25 becomes 25, and 0.123
				// becomes 12 because the cast truncates. Values of 1 or more, such as 3, are shown
				// unchanged.
				value = kSkillData.listSkill[level].value * 100f;
				float currentFirst = kSkillData.listSkill[level].value < 1 ? (int)value : kSkillData.listSkill[level].value;

				value = kSkillData.listSkill[level].secondValue * 100f;
				float currentSec = kSkillData.listSkill[level].secondValue < 1 ? (int)value : kSkillData.listSkill[level].secondValue;
				// Arguments {0} to {3} are the first value, second value, duration and count, and
				// skillParamDesc decides which of them appear.
				labelCurrentAbility.text = string.Format(kSkillData.skillParamDesc.Convert(), currentFirst, currentSec, kSkillData.listSkill[level].timeDuration, kSkillData.listSkill[level].count);
				labelButton.text = StringTable.Instance["UIL_Sk_Upgrade"].Convert();

				labelNextAbility.pivot = UIWidget.Pivot.Top;
				labelNextAbility.transform.localPosition = vecUpgrade;
				labelNextAbility.width = sizeUpgrade;

				labelCurrentAbility.gameObject.SetActive(true);
			}

			value = kSkillData.listSkill[level + 1].value * 100f;
			// This uses <= 1 where the current level uses < 1, so a value of exactly 1 displays as
			// 100 here but as 1 in the current-ability line.
			float next = kSkillData.listSkill[level + 1].value <= 1 ? (int)value : kSkillData.listSkill[level + 1].value;

			value = kSkillData.listSkill[level + 1].secondValue * 100f;
			float nextSec = kSkillData.listSkill[level + 1].secondValue <= 1 ? (int)value : kSkillData.listSkill[level + 1].secondValue;
			labelNextAbility.text = string.Format(kSkillData.skillParamDesc.Convert(), next, nextSec, kSkillData.listSkill[level + 1].timeDuration, kSkillData.listSkill[level + 1].count);

			btnUpgrade.gameObject.SetActive(true);
			labelGold.gameObject.SetActive(true);

			// The lock sprite mirrors LimitCheck's three results. The call also resets and refills
			// the LimitControl popup as a side effect.
			bool[] arresult;
			LimitCheck(current.type, out arresult);
			if (arresult[0] && arresult[1] && arresult[2])
			{
				spriteLock.gameObject.SetActive(false);
			}
			else
			{
				spriteLock.gameObject.SetActive(true);
			}

			SpriteMax.SetActive(false);
		}
		else
		{
			labelGold.gameObject.SetActive(false);
			labelCash.gameObject.SetActive(false);

			// At max level the current level's values go into labelNextAbility, centred at
			// vecLearn, and the upgrade button is hidden.
			value = kSkillData.listSkill[level].value * 100f;
			float currentFirst = kSkillData.listSkill[level].value <= 1 ? (int)value : kSkillData.listSkill[level].value;

			value = kSkillData.listSkill[level].secondValue * 100f;
			float currentSec = kSkillData.listSkill[level].secondValue <= 1 ? (int)value : kSkillData.listSkill[level].secondValue;
			labelNextAbility.text = string.Format(kSkillData.skillParamDesc.Convert(), currentFirst, currentSec, kSkillData.listSkill[level].timeDuration, kSkillData.listSkill[level].count);
			labelNextAbility.pivot = UIWidget.Pivot.Center;
			labelNextAbility.transform.localPosition = vecLearn;

			btnUpgrade.gameObject.SetActive(false);
			SpriteMax.SetActive(true);

			labelCurrentAbility.gameObject.SetActive(false);

			spriteLock.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the panel for one armor item. Unlike skills, it also shows the armor sprite and an
	/// owned/required count, and the upgrade button additionally needs enough owned armor.
	/// </summary>
	public void Set(ArmorKind armor)
	{

		spriteArmor.gameObject.SetActive(true);
		labelArmorEa.gameObject.SetActive(true);

		//gold & cash
		labelGold.pivot = UIWidget.Pivot.Right;
		labelGold.transform.localPosition = new Vector3(200.8f, -212, 0);
		labelCash.pivot = UIWidget.Pivot.Right;
		labelCash.transform.localPosition = new Vector3(200.8f, -172.6f, 0);

		int level = MonoSingletone<PlayInformation>.Instance.GetArmorLevel(armor);
		ArmorTable.ArmorDataGroup kArmorData = MonoSingletone<TableIndex>.Instance.tableArmor[armor];
		labelDesc.text = kArmorData.ArmorDesc.Convert();

		float value;
		float currentEnergy;
		float nextEnergy;

		if (level < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel)
		{

			labelGold.gameObject.SetActive(kArmorData.listArmor[level + 1].price > 0);
			labelCash.gameObject.SetActive(kArmorData.listArmor[level + 1].cashPrice > 0);

			//tool 업그레이드 구매시
			bool bGoldEnough = MonoSingletone<PlayInformation>.Instance.gold >= kArmorData.listArmor[level + 1].price;
			bool bCashEnough = MonoSingletone<PlayInformation>.Instance.cash >= kArmorData.listArmor[level + 1].cashPrice;
			bool bArmorEnough = MonoSingletone<PlayInformation>.Instance.GetArmorCount(armor) >= kArmorData.listArmor[level + 1].requireValue;

            if (bGoldEnough && bCashEnough && bArmorEnough)
            {
                btnUpgrade.isEnabled = true;
            }
            else
            {
                btnUpgrade.isEnabled = false;
            }

			// Repeats the gold and cash visibility already set a few lines above.
			if (kArmorData.listArmor[level + 1].price > 0)
			{
				labelGold.gameObject.SetActive(true);
			}
			else
			{
				labelGold.gameObject.SetActive(false);
			}

			if (kArmorData.listArmor[level + 1].cashPrice > 0)
			{
				labelCash.gameObject.SetActive(true);
			}
			else
			{
				labelCash.gameObject.SetActive(false);
			}
			

			if (kArmorData.listArmor[level + 1].price > 0)
			{
				labelGold.text = string.Format("{0:N0}", kArmorData.listArmor[level + 1].price);
				if (kArmorData.listArmor[level + 1].price > MonoSingletone<PlayInformation>.Instance.gold)
					labelGold.color = Color.red;
				else
					labelGold.color = Color.white;
			}

			if (kArmorData.listArmor[level + 1].cashPrice > 0)
			{
				labelCash.text = string.Format("{0,0}", kArmorData.listArmor[level + 1].cashPrice);

				if (kArmorData.listArmor[level + 1].cashPrice > MonoSingletone<PlayInformation>.Instance.cash)
					labelCash.color = Color.red;
				else
					labelCash.color = Color.white;
			}

			// With a requirement of 0 the count label keeps whatever colour it had before.
			if (kArmorData.listArmor[level + 1].requireValue > 0)
			{
				if (kArmorData.listArmor[level + 1].requireValue > MonoSingletone<PlayInformation>.Instance.GetArmorCount(armor))
					labelArmorEa.color = Color.red;
				else
					labelArmorEa.color = Color.white;
			}


			// The current ability is shown at every level below max, including level 0, unlike
			// skills.
			value = kArmorData.listArmor[level].increaseValue * 100f;
			currentEnergy = kArmorData.listArmor[level].increaseValue < 1 ? (int)value : kArmorData.listArmor[level].increaseValue;

			// I0, I2, I4 and I5 display the value divided by 100 with a "%" suffix: an
			// increaseValue of 0.05 becomes 5, then 0.05, and prints "0.05%". I1 and I3 display
			// the number itself.
			switch (armor)
			{
				case ArmorKind.I0:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy / 100f + "%");
					break;
				case ArmorKind.I1:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy);
					break;
				case ArmorKind.I2:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy / 100f + "%");
					break;
				case ArmorKind.I3:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy);
					break;
				case ArmorKind.I4:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy / 100f + "%");
					break;
				case ArmorKind.I5:
					labelCurrentAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), currentEnergy / 100f + "%");
					break;
			}
	
			labelButton.text = StringTable.Instance["UIL_Sk_Upgrade"].Convert();

			labelNextAbility.pivot = UIWidget.Pivot.Top;
			labelNextAbility.transform.localPosition = vecUpgrade;
			labelNextAbility.width = sizeUpgrade;

			labelCurrentAbility.gameObject.SetActive(true);

			value = kArmorData.listArmor[level + 1].increaseValue * 100f;
			nextEnergy = kArmorData.listArmor[level + 1].increaseValue <= 1 ? (int)value : kArmorData.listArmor[level + 1].increaseValue;

			switch (armor)
			{
				case ArmorKind.I0:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I1:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy);
					break;
				case ArmorKind.I2:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I3:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy);
					break;
				case ArmorKind.I4:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I5:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
			}
			spriteArmor.spriteName = kArmorData.nameSprite;
			// Shows owned/required for the next level, for example "3/5".
			labelArmorEa.text = string.Format("{0}/{1}", MonoSingletone<PlayInformation>.Instance.GetArmorCount(armor), kArmorData.listArmor[level + 1].requireValue);
			btnUpgrade.gameObject.SetActive(true);
			SpriteMax.SetActive(false);
		}
		else
		{

			labelGold.gameObject.SetActive(false);
			labelCash.gameObject.SetActive(false);

			value = kArmorData.listArmor[level].increaseValue * 100f;
			nextEnergy = kArmorData.listArmor[level].increaseValue <= 1 ? (int)value : kArmorData.listArmor[level].increaseValue;

			switch (armor)
			{
				case ArmorKind.I0:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I1:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy);
					break;
				case ArmorKind.I2:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I3:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy);
					break;
				case ArmorKind.I4:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
				case ArmorKind.I5:
					labelNextAbility.text = string.Format(kArmorData.ArmorParamDesc.Convert(), nextEnergy / 100f + "%");
					break;
			}

			spriteArmor.gameObject.SetActive(false);
			labelArmorEa.gameObject.SetActive(false);

			labelNextAbility.pivot = UIWidget.Pivot.Center;
			labelNextAbility.transform.localPosition = vecLearn;
			btnUpgrade.gameObject.SetActive(false);
			SpriteMax.SetActive(true);

			labelCurrentAbility.gameObject.SetActive(false);
		}

		// Armor never shows the lock sprite, whatever the level.
		spriteLock.gameObject.SetActive(false);
	}

	/// <summary>
	/// Computes the three next-level requirement results for a skill in the order [0] star points,
	/// [1] player level, [2] map group, and rebuilds the LimitControl popup to match. It reads
	/// entry level + 1, and its callers reach it only below max level: Set's non-max branch, and
	/// UpgradeMethod, whose button Set hides at max.
	/// </summary>
	public void LimitCheck(SkillKind skill, out bool[] arresult)
	{
		UISingletone<LimitControl>.Instance.stTitle = StringTable.Instance["UIL_BuyLimit_Fail"].Convert();
		SkillTable.SkillDataGroup kSkillData = MonoSingletone<TableIndex>.Instance.tableSkill[skill];
		int level = MonoSingletone<PlayInformation>.Instance[skill];

		int nLimits = kSkillData.listSkill[level+1].LimitLevel;
		int nLimits2 = kSkillData.listSkill[level + 1].LimitOpenrate;
		int nLimits3 = kSkillData.listSkill[level + 1].LimitOpenGroup;

		int iStarPoint = MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint();
		int iLevel = MonoSingletone<PlayInformation>.Instance.level;
		int iLastGroup = MonoSingletone<PlayInformation>.Instance.GetLastOpendMapGroup(0);   

		bool[] arresult2 = new bool[3] { true, true, true };
		arresult2[0] = iStarPoint >= nLimits2;
		arresult2[1] = iLevel >= nLimits;
		arresult2[2] = iLastGroup >= nLimits3;
		arresult = arresult2;
		// Only limits greater than 0 become rows in the popup, so a zero requirement is never
		// listed.
		UISingletone<LimitControl>.Instance.Reset();

		if (nLimits2 > 0)
			UISingletone<LimitControl>.Instance.AddLabelKind(LimitControl.LimitKind.OpenRate, nLimits2, arresult2[0]);
		if (nLimits > 0)
			UISingletone<LimitControl>.Instance.AddLabelKind(LimitControl.LimitKind.Level, nLimits, arresult2[1]);
		if (nLimits3 > 0)
			UISingletone<LimitControl>.Instance.AddLabelKind(LimitControl.LimitKind.MapGroup, nLimits3.ToString(), arresult2[2]);
	}



	/// <summary>
	/// Deselects all three tabs by allowing "none" just long enough to turn each toggle off. Their
	/// handlers return early because their values are false, and the flag is restored afterwards so
	/// that the toggles once again cannot all be off.
	/// </summary>
	void BuyArmor()
	{
		toggle1.optionCanBeNone = true;
		toggle1.value = false;
		toggle2.optionCanBeNone = true;
		toggle2.value = false;
		toggle3.optionCanBeNone = true;
		toggle3.value = false;
		toggle1.optionCanBeNone = false;
		toggle2.optionCanBeNone = false;
		toggle3.optionCanBeNone = false;

		m_objSkill.gameObject.SetActive(false);
		m_objArmor.gameObject.SetActive(true);

		BuyArmorReset();
	}

	public void BuyArmorReset()
	{
		// This sets the component's enabled flag rather than isEnabled, and it depends only on
		// whether the player can afford the configured material price.
		btnBuyArmorNormal.enabled = MonoSingletone<PlayInformation>.Instance.gold >= MonoSingletone<TableIndex>.Instance.Config.MaterialGold;
		btnBuyArmorSpecial.enabled = MonoSingletone<PlayInformation>.Instance.cash >= MonoSingletone<TableIndex>.Instance.Config.MaterialCash;

		labelBuyArmorGold.text = string.Format("{0:N0}", MonoSingletone<TableIndex>.Instance.Config.MaterialGold);
		labelBuyArmorCash.text = string.Format("{0:N0}", MonoSingletone<TableIndex>.Instance.Config.MaterialCash);

		labelBuyArmorGoldDesc.text = string.Format(StringTable.Instance["Armor_Material_Desc"],
			MonoSingletone<TableIndex>.Instance.Config.MinGoldMaterial,
			MonoSingletone<TableIndex>.Instance.Config.MaxGoldMaterial);

		labelBuyArmorCashDesc.text = string.Format(StringTable.Instance["Armor_Material_Desc"],
			MonoSingletone<TableIndex>.Instance.Config.MinCashMaterial,
			MonoSingletone<TableIndex>.Instance.Config.MaxCashMaterial);

		if (MonoSingletone<PlayInformation>.Instance.gold >= MonoSingletone<TableIndex>.Instance.Config.MaterialGold)
		{
			labelBuyArmorGold.color = Color.white;
		}
		else
		{
			labelBuyArmorGold.color = Color.red;
		}

		if (MonoSingletone<PlayInformation>.Instance.cash >= MonoSingletone<TableIndex>.Instance.Config.MaterialCash)
		{
			labelBuyArmorCash.color = Color.white;
		}
		else
		{
			labelBuyArmorCash.color = Color.red;
		}

		// Checks the first six ArmorKind values. If any is still below max level, the method
		// returns with the affordability state above. Both buy buttons are disabled only when all
		// six are at max.
		for (int i = 0; i < 6; i++)
		{
			if (MonoSingletone<PlayInformation>.Instance.GetArmorLevel((ArmorKind)i) < MonoSingletone<PlayInformation>.Instance.Config.ArmorMaxLevel)
			{
				return;
			}
		}

		btnBuyArmorNormal.enabled = false;
		btnBuyArmorNormal.state = UIButtonColor.State.Disabled;
		btnBuyArmorSpecial.enabled = false;
		btnBuyArmorSpecial.state = UIButtonColor.State.Disabled;
	}

	/// <summary>
	/// Only opens a confirmation notice keyed "BuyArmorGold". Nothing is bought or deducted in this
	/// class.
	/// </summary>
	void BuyArmorNormal()
	{
		UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["Armor_Material_Buy"], "BuyArmorGold");
	}

	/// <summary>
	/// Same as BuyArmorNormal, but with the cash key "BuyArmorCash".
	/// </summary>
	void BuyArmorSpecial()
	{
		UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["Armor_Material_Buy"], "BuyArmorCash");
	}
}
