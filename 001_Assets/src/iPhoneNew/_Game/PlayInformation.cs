using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using GardeVio.Common;

// 플레이어 데이터 / 재화 / 진행도 (세이브: persistentDataPath/{userId}_enc.xml)
public class PlayInformation : MonoSingletone<PlayInformation>
{
	public enum eGamePlayMode
	{
		eSCENARIO,
		eHELL_LIFT,
		eINFINITE_RUSH,
		eNORMAL = eSCENARIO,
	}

	public enum TutorialType
	{
		GAME_START = 1,
	}

	const int eMAX_AP = 99;					// 구매로 채울 수 있는 에너지 한도
	const int eMAX_DAY_ACHIEVEMENT = 3;		// 하루 미션 개수
	static readonly DateTime ms_kTimeBase = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// ------------------------------------------------------------------------
	// 세이브 레코드
	// ------------------------------------------------------------------------
	RecordGameData							m_kGameData			= NewRecord<GameDataRecord>();		// 캐릭터 누적 (gold, xp, level ...)
	RecordGameData							m_kStageRecord		= NewRecord<RecordGameData>();		// 이번 스테이지
	RecordGameData							m_kDayRecord		= NewRecord<RecordGameData>();		// 오늘 (PlayerPrefs)
	RecordEnumDataInt<globalGamedata>		m_kGlobalData		= NewRecord<EnumRecord<globalGamedata>>();
	RecordEnumDataInt<prefGamedata>			m_kPrefData			= NewRecord<RecordEnumDataInt<prefGamedata>>();		// PlayerPrefs
	RecordEnumDataInt<eHellLiftRecord>		m_kHellLift			= NewRecord<EnumRecord<eHellLiftRecord>>();
	RecordEnumDataInt<SkillKind>			m_kSkill			= NewRecord<EnumRecord<SkillKind>>();
	RecordEnumDataInt<ArmorKind>			m_kArmor			= NewRecord<EnumRecord<ArmorKind>>();
	RecordEnumDataString<gamestringdata>	m_kStringData		= NewRecord<StringRecord>();
	RecordGunAbilityList					m_kGunList			= new RecordGunAbilityList();
	RecordBuffList							m_kBuffList			= new RecordBuffList();
	RecordIntList[]							m_kClearMap			= { new IntListRecord("ClearMap0"), new IntListRecord("ClearMap1"), new IntListRecord("ClearMap2") };	// 난이도별 클리어 스테이지
	RecordIntList							m_kClearAchievement	= new IntListRecord("ClearAchievement");		// 달성한 미션
	RecordIntList							m_kRewardAchievement	= new IntListRecord("RewardAchievement");		// 보상 대기 미션
	RecordIntList							m_kDayAchievement	= new IntListRecord("DayAchievement");		// 오늘의 미션

	// ------------------------------------------------------------------------
	// 실행중 데이터
	// ------------------------------------------------------------------------
	public bool bLogin = false;
	public bool StartgameeValue = false;
	public bool bStageFirstClear = true;
	public int iAppraiseCount = 0;
	public int m_iMedalCount = 0;
	public int m_iStageMedalCount = 0;
	public int m_iEnergyChargeTick = 0;

	eGamePlayMode m_ePlayMode = eGamePlayMode.eSCENARIO;
	int m_iGameMap = 0;
	int m_iHellLiftSecond = 0;
	float m_fEnergyChargeTime = 0f;
	bool m_bDefault = false;

	// 저장 레코드 : 레코드마다 자기 이름 (체크 키는 PlayerPrefs 의 "{이름}Key")
	class GameDataRecord : RecordGameData { public GameDataRecord() { prefixName = "GameData"; } }
	class EnumRecord<T> : RecordEnumDataInt<T> { public EnumRecord() { prefixName = typeof(T).Name; } }
	class StringRecord : RecordEnumDataString<gamestringdata> { public StringRecord() { prefixName = "StringData"; } }
	class IntListRecord : RecordIntList { public IntListRecord(string stName) { prefixName = stName; } }

	static T NewRecord<T>() where T : RecordBase, new()
	{
		T kRecord = new T();
		kRecord.Reset();
		return kRecord;
	}

	static TableIndex Table { get { return MonoSingletone<TableIndex>.GInstance; } }

	private void Init()
	{
		DontDestroyOnLoad(gameObject);
		if (!m_bDefault)
			DefaultPref();
	}

	void DefaultPref()
	{
		m_bDefault = true;
		m_kPrefData.Reset();
		m_kPrefData[prefGamedata.CUM] = -1;
		m_kPrefData[prefGamedata.CUME] = -1;
		m_kPrefData[prefGamedata.VS] = 100;
		m_kPrefData[prefGamedata.VB] = 100;
		m_kPrefData[prefGamedata.MSST] = 50;
		m_kPrefData[prefGamedata.SD] = 1;
	}

	void Update()
	{
		if (!bLogin || null == Table || null == Table.tableConfig)
			return;

		if (ap >= Config.MaxEnergy || Config.ApTime <= 0)
		{
			m_fEnergyChargeTime = 0f;
			m_iEnergyChargeTick = 0;
			return;
		}

		m_fEnergyChargeTime += Time.unscaledDeltaTime;
		if (m_fEnergyChargeTime >= Config.ApTime)
		{
			m_fEnergyChargeTime -= Config.ApTime;
			AddAp(1);
		}
		m_iEnergyChargeTick = (int)m_fEnergyChargeTime;
	}

	#region 재화
	public Config.ConfigData Config { get { return Table.Config; } }

	public int gold { get { return m_kGameData.gold; } }
	public int cash { get { return m_kGameData.cash; } }
	public int xp { get { return m_kGameData.xp; } }
	public int level { get { return m_kGameData.level; } }
	public int ap { get { return m_kGlobalData[globalGamedata.ap]; } }

	public bool UsedGold(int iGold)
	{
		if (iGold > gold)
			return false;

		m_kGameData.gold -= iGold;
		return true;
	}

	public void AddAp(int iValue)
	{
		m_kGlobalData[globalGamedata.ap] += iValue;
	}

	public bool MinusAp(int iValue)
	{
		if (iValue > ap)
			return false;

		m_kGlobalData[globalGamedata.ap] -= iValue;
		return true;
	}

	public bool ApPlusAble(int iValue)
	{
		return ap + iValue <= eMAX_AP;
	}

	public void BuyGoldCashCallBack(int iGold)
	{
		m_kGameData.gold += iGold;
		Save(true);
	}

	public void BuyEnergyCashCallBack(int iEnergy)
	{
		AddAp(iEnergy);
		Save(true);
	}

	public void BuyWeaponCashCallBack(int iGunIndex)
	{
		if (!HaveGun(iGunIndex))
			AddGun(iGunIndex);

		if (null != UISingletone<PageGun>.Instance)
			UISingletone<PageGun>.Instance.BuyGunComplete();
		else
			Save(true);
	}

	// 캐시는 플랫폼 서버가 가진 잔액
	public void BuyCashSetCallBack(int iCash)
	{
		m_kGameData.cash = iCash;
	}

	public void MoneyGetEffect(Transform target)
	{
		GameObject goEffect = Resources.Load("Effect/MoneyGetEffect") as GameObject;
		if (null == goEffect || null == target)
			return;

		GameObject goClone = Instantiate(goEffect) as GameObject;
		goClone.transform.parent = target;
		goClone.transform.localPosition = Vector3.zero;
		goClone.transform.localScale = Vector3.one;
		Destroy(goClone, 2f);
	}

	void SpendCash(string stCode, string stName, int iCash)
	{
		if (iCash > 0 && null != AObsanorPlatform.R())
			AObsanorPlatform.R().BillingApply(stCode, stName, "-" + iCash, true);
	}

	void BonusCash(int iCash)
	{
		if (iCash > 0 && null != AObsanorPlatform.R())
			AObsanorPlatform.R().BillingBonus(iCash, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", true);
	}
	#endregion

	#region 레벨
	public int isLevelUp
	{
		get { return m_kPrefData[prefGamedata.LUP]; }
		set { m_kPrefData[prefGamedata.LUP] = value; }
	}

	// 경험치로 레벨을 맞추고 오른 레벨만큼 보상 (에너지, 캐시)
	public void UpdateLevel()
	{
		LevelTable kLevelTable = Table.tableLevel;
		int iLevel = kLevelTable.GetLevel(xp);
		int iPrev = m_kGameData.level;

		if (iPrev > 0 && iLevel > iPrev)
		{
			int iCash = 0;
			for (int i = iPrev + 1; i <= iLevel; ++i)
			{
				LevelTable.LevelAbility kInfo = kLevelTable[i];
				if (null == kInfo)
					continue;

				AddAp(kInfo.RewardEnergy);
				iCash += kInfo.RewardCash;
			}

			isLevelUp += iLevel - iPrev;
			BonusCash(iCash);
		}

		if (iLevel > iPrev || iPrev <= 0)
			m_kGameData.level = iLevel;
	}

	public bool CheckIsLevelup(bool bStart)
	{
		if (bStart)
			UpdateLevel();

		return isLevelUp > 0;
	}

	public int GetLevelBonusHP(int iLevel)
	{
		int iHP = 0;
		for (int i = 1; i <= iLevel; ++i)
		{
			LevelTable.LevelAbility kInfo = Table.tableLevel[i];
			if (null != kInfo)
				iHP += kInfo.IncreaseHP;
		}
		return iHP;
	}

	public void CheatExpUp(int iExp)
	{
		m_kGameData.xp = Mathf.Max(xp, iExp);
		UpdateLevel();
	}
	#endregion

	#region 총
	public int mainWeapon { get { return m_kGlobalData[globalGamedata.MW]; } }
	public int subWeapon { get { return m_kGlobalData[globalGamedata.SW]; } }

	public GunAbilityElement this[int iGunIndex] { get { return m_kGunList[iGunIndex]; } }

	public bool HaveGun(int iGunIndex)
	{
		return m_kGunList.IsHave(iGunIndex);
	}

	public bool isEquipGun(int iGunIndex)
	{
		return iGunIndex == mainWeapon || iGunIndex == subWeapon;
	}

	public void MainWeapon(int iGunIndex)
	{
		if (!HaveGun(iGunIndex))
			return;

		if (iGunIndex == subWeapon)
			m_kGlobalData[globalGamedata.SW] = mainWeapon;
		m_kGlobalData[globalGamedata.MW] = iGunIndex;
	}

	public void SubWeapon(int iGunIndex)
	{
		if (!HaveGun(iGunIndex))
			return;

		if (iGunIndex == mainWeapon)
			m_kGlobalData[globalGamedata.MW] = subWeapon;
		m_kGlobalData[globalGamedata.SW] = iGunIndex;
	}

	void AddGun(int iGunIndex)
	{
		m_kGunList.Add(new GunAbilityElement() { Index = iGunIndex });
	}

	// bPay : 골드 차감 여부 (이벤트 보상은 무료)
	public bool BuyGun(int iGunIndex, bool bPay)
	{
		WeaponTable.WeaponInfo kInfo = Table.tableWeapon[iGunIndex];
		if (null == kInfo || HaveGun(iGunIndex))
			return false;

		if (bPay && !UsedGold(kInfo.price))
			return false;

		AddGun(iGunIndex);
		return true;
	}

	// 캐시 구매 : 플랫폼 차감 성공시 BuyWeaponCashCallBack 으로 지급
	public bool BuyGunCash(int iGunIndex, bool bPay)
	{
		WeaponTable.WeaponInfo kInfo = Table.tableWeapon[iGunIndex];
		if (null == kInfo || HaveGun(iGunIndex))
			return false;

		if (!bPay)
		{
			BuyWeaponCashCallBack(iGunIndex);
			return true;
		}

		if (kInfo.cash > cash || null == AObsanorPlatform.R() || null == UISingletone<ProductCallBack>.Instance)
			return false;

		UISingletone<ProductCallBack>.Instance.SetCallBack("BuyWeapon", iGunIndex);
		AObsanorPlatform.R().BillingApply(iGunIndex.ToString(), kInfo.nameId, "-" + kInfo.cash);
		return true;
	}

	public int GetGunLevel(int iGunIndex, GunAbilityKind eKind)
	{
		GunAbilityElement kElement = this[iGunIndex];
		if (null == kElement)
			return 0;

		switch (eKind)
		{
			case GunAbilityKind.Critical:	return kElement.Critical;
			case GunAbilityKind.FireRate:	return kElement.Accuracy;
			case GunAbilityKind.Reload:		return kElement.Reload;
			case GunAbilityKind.Bullet:		return kElement.Bullet;
			case GunAbilityKind.Recoil:		return kElement.Recoil;
			case GunAbilityKind.Accuracy:	return kElement.Accuracy;
			default:						return kElement.Damage;
		}
	}

	// 한 능력치씩 1 레벨 올린다 (FireRate, Index 는 따로 값이 없어 보유/최대 레벨만 확인)
	public bool GunAbilityInc(int iGunIndex, GunAbilityKind eKind)
	{
		GunAbilityElement kElement = this[iGunIndex];
		WeaponTable.WeaponInfo kInfo = Table.tableWeapon[iGunIndex];
		if (null == kElement || null == kInfo)
			return false;

		switch (eKind)
		{
			case GunAbilityKind.Damage:		return IncLevel(ref kElement.Damage, kInfo);
			case GunAbilityKind.Critical:	return IncLevel(ref kElement.Critical, kInfo);
			case GunAbilityKind.Reload:		return IncLevel(ref kElement.Reload, kInfo);
			case GunAbilityKind.Bullet:		return IncLevel(ref kElement.Bullet, kInfo);
			case GunAbilityKind.Recoil:		return IncLevel(ref kElement.Recoil, kInfo);
			case GunAbilityKind.Accuracy:	return IncLevel(ref kElement.Accuracy, kInfo);
			default:						return true;
		}
	}

	static bool IncLevel(ref int iLevel, WeaponTable.WeaponInfo kInfo)
	{
		if (iLevel + 1 >= kInfo.MaxUpgradeLevel || iLevel + 1 >= kInfo.abilitys.Count)
			return false;

		++iLevel;
		return true;
	}

	public int GetGunLevelGold(WeaponTable kTable, int iGunIndex, GunAbilityKind eKind, int iLevel)
	{
		WeaponTable.WeaponInfo kInfo = kTable[iGunIndex];
		if (null == kInfo || iLevel < 0 || iLevel >= kInfo.abilitys.Count || null == kInfo.abilitys[iLevel])
			return 0;

		GunTableAbility kAbility = kInfo.abilitys[iLevel];
		switch (eKind)
		{
			case GunAbilityKind.Damage:		return kAbility.priceDamage;
			case GunAbilityKind.Critical:	return kAbility.priceRateCritical;
			case GunAbilityKind.FireRate:	return kAbility.priceRateFire;
			case GunAbilityKind.Reload:		return kAbility.priceReload;
			case GunAbilityKind.Bullet:		return kAbility.priceBullet;
			case GunAbilityKind.Recoil:		return kAbility.priceRecoilPower;
			case GunAbilityKind.Accuracy:	return kAbility.priceAngleError;
			default:						return 0;
		}
	}

	// 소켓(파츠)으로 오르는 공격력 : 비율 + 고정값
	public float GetSocketDamage(int iDamage, int iGunIndex)
	{
		GunAbilityElement kElement = this[iGunIndex];
		if (null == kElement)
			return 0f;

		return iDamage * kElement.FindAbilityValue(Ability.Kind.Damage) + kElement.FindAbilityValue(Ability.Kind.FixDamage);
	}

	public void GetFullUpgrade()
	{
		int iGun = 0;
		foreach (KeyValuePair<int, GunAbilityElement> kPair in m_kGunList.Dictionary)
		{
			WeaponTable.WeaponInfo kInfo = Table.tableWeapon[kPair.Key];
			if (null != kInfo && kPair.Value.IsAllLevelGreat(kInfo.MaxUpgradeLevel - 1))
				++iGun;
		}

		int iSkill = 0;
		foreach (KeyValuePair<SkillKind, int> kPair in m_kSkill.Dictionary)
		{
			if (kPair.Value >= Config.SkillMaxLevel)
				++iSkill;
		}

		m_kGameData.fullupgradegun = iGun;
		m_kGameData.fullupgradeskill = iSkill;
	}
	#endregion

	#region 스킬 / 방어구
	public int this[SkillKind eKind] { get { return m_kSkill[eKind]; } }

	public List<GunAbilityElement.GunAbilitySkill> BuffList { get { return m_kBuffList.List; } }

	public bool IncSkill(SkillKind eKind)
	{
		int iLevel = this[eKind];
		SkillTable.SkillDataGroup kGroup = Table.tableSkill[eKind];
		if (null == kGroup || iLevel >= Config.SkillMaxLevel || iLevel + 1 >= kGroup.listSkill.Count || null == kGroup.listSkill[iLevel + 1])
			return false;

		SkillTable.SkillDataElement kNext = kGroup.listSkill[iLevel + 1];
		if (kNext.price > gold || kNext.cashPrice > cash)
			return false;

		UsedGold(kNext.price);
		SpendCash(((int)eKind).ToString(), kGroup.nameTitle, kNext.cashPrice);
		m_kSkill[eKind] = iLevel + 1;
		return true;
	}

	public int GetArmorLevel(ArmorKind eKind)
	{
		return m_kArmor[eKind];
	}

	public int GetArmorCount(ArmorKind eKind)
	{
		return m_kHellLift[eHellLiftRecord.AM0 + (int)eKind];
	}

	// iCount > 0 : 재료 획득, 0 : 재료/골드/캐시를 써서 레벨업
	public bool IncArmor(ArmorKind eKind, int iCount = 0)
	{
		if (iCount != 0)
		{
			m_kHellLift[eHellLiftRecord.AM0 + (int)eKind] += iCount;
			return true;
		}

		int iLevel = GetArmorLevel(eKind);
		ArmorTable.ArmorDataGroup kGroup = Table.tableArmor[eKind];
		if (null == kGroup || iLevel >= Config.ArmorMaxLevel || iLevel + 1 >= kGroup.listArmor.Count || null == kGroup.listArmor[iLevel + 1])
			return false;

		ArmorTable.ArmorElement kNext = kGroup.listArmor[iLevel + 1];
		if (kNext.price > gold || kNext.cashPrice > cash || kNext.requireValue > GetArmorCount(eKind))
			return false;

		UsedGold(kNext.price);
		SpendCash(((int)eKind).ToString(), kGroup.nameTitle, kNext.cashPrice);
		m_kHellLift[eHellLiftRecord.AM0 + (int)eKind] -= (int)kNext.requireValue;
		m_kArmor[eKind] = iLevel + 1;
		return true;
	}
	#endregion

	#region 스테이지 / 모드
	public int currentmap { get { return m_kPrefData[prefGamedata.CUM]; } }
	public int currentmapEvent { get { return m_kPrefData[prefGamedata.CUME]; } }
	public int gamemap { get { return m_iGameMap; } }

	public int Diffculty
	{
		get { return m_kGlobalData[globalGamedata.DC]; }
		set { m_kGlobalData[globalGamedata.DC] = value; }
	}

	public void CurrentMap(int iMap)
	{
		m_kPrefData[prefGamedata.CUM] = iMap;
	}

	public void CurrentMapEvent(int iEvent)
	{
		m_kPrefData[prefGamedata.CUME] = iEvent;
	}

	public void SetDiffcult(int iDiffculty, int iMap)
	{
		Diffculty = iDiffculty;
		m_iGameMap = iMap;
	}

	public void GameStage(int iStage)
	{
		m_iGameMap = iStage;
	}

	public void SetPlayMode(eGamePlayMode eMode)
	{
		m_ePlayMode = eMode;
		m_iHellLiftSecond = 0;
		ResetGameData(AchievementsTable.Type.Stage);
	}

	public eGamePlayMode GetPlayMode()
	{
		return m_ePlayMode;
	}

	public bool IsScenarioMode()
	{
		return m_ePlayMode == eGamePlayMode.eSCENARIO;
	}

	public bool IsClearedStage(int iDiffculty, int iMap)
	{
		if (iDiffculty < 0 || iDiffculty >= m_kClearMap.Length)
			return false;

		return m_kClearMap[iDiffculty].IsHave(iMap);
	}

	public int GetLastClearedStageNum(int iDiffculty)
	{
		if (iDiffculty < 0 || iDiffculty >= m_kClearMap.Length)
			return 0;

		return m_kGlobalData[globalGamedata.DM1 + iDiffculty];
	}

	public void ClearStage(int iMap)
	{
		int iDiffculty = Mathf.Clamp(Diffculty, 0, m_kClearMap.Length - 1);
		if (!m_kClearMap[iDiffculty].IsHave(iMap))
		{
			m_kClearMap[iDiffculty].Add(iMap);
			m_kStageRecord.newclearmap++;
		}
		m_kStageRecord.clearmap++;

		if (iMap > GetLastClearedStageNum(iDiffculty))
			m_kGlobalData[globalGamedata.DM1 + iDiffculty] = iMap;
	}

	// 난이도에서 열린 가장 먼 지역 : 위 난이도는 아래 난이도에서 다 깬 지역까지
	public int GetLastOpendMapGroup(int iDiffculty = 0)
	{
		MapTable kMap = Table.tableMap;
		int iGroup;
		int iLast = GetLastClearedStageNum(iDiffculty);
		if (iLast <= 0)
		{
			MapTable.Map kFirst = kMap[Config.OpenMap];
			iGroup = null != kFirst ? kFirst.GroupIndex : 1;
		}
		else
		{
			MapTable.Map kLast = kMap[iLast];
			MapTable.Map kNext = null != kLast ? kMap[kLast.NextIndex] : null;
			iGroup = null != kNext ? kNext.GroupIndex : (null != kLast ? kLast.GroupIndex : 0);
		}

		if (iDiffculty > 0)
			iGroup = Mathf.Min(iGroup, GetClearedMapGroup(iDiffculty - 1));

		return iGroup;
	}

	int GetClearedMapGroup(int iDiffculty)
	{
		MapTable.Map kLast = Table.tableMap[GetLastClearedStageNum(iDiffculty)];
		if (null == kLast)
			return 0;

		MapTable.Map kNext = Table.tableMap[kLast.NextIndex];
		if (null == kNext || kNext.GroupIndex > kLast.GroupIndex)
			return kLast.GroupIndex;

		return kLast.GroupIndex - 1;
	}

	// 스테이지 미션 달성 수 = 별
	public int GetStageRewardPoint()
	{
		int iPoint = 0;
		foreach (int iIndex in m_kClearAchievement.ListData)
		{
			AchievementsTable.Achievements kData = Table.tableAchievements[iIndex];
			if (null != kData && kData.Type == AchievementsTable.Type.Stage)
				++iPoint;
		}
		return iPoint;
	}

	public int RewardStarStep
	{
		get { return Mathf.Max(1, m_kGlobalData[globalGamedata.RSS]); }
		set { m_kGlobalData[globalGamedata.RSS] = value; }
	}

	// 출격 : 버프 구매 (난이도 배수), 시나리오는 에너지 차감
	public void MapStageBuffUse(int iMap, bool bBuff1, bool bBuff2)
	{
		m_kBuffList.Reset();

		MapTable.Map kMap = Table.tableMap[iMap];
		if (null == kMap)
			return;

		int iDiff = Diffculty + 1;
		if (bBuff1)
			BuyBuff(kMap, kMap.BuffKind1, kMap.BuffValue1 * iDiff, kMap.Price1 * iDiff, kMap.Cash1 * iDiff);
		if (bBuff2)
			BuyBuff(kMap, kMap.BuffKind2, kMap.BuffValue2 * iDiff, kMap.Price2 * iDiff, kMap.Cash2 * iDiff);

		if (IsScenarioMode())
			MinusAp(kMap.Energy);
		Save();
	}

	void BuyBuff(MapTable.Map kMap, Ability.Kind eKind, float fValue, int iGold, int iCash)
	{
		if (eKind == Ability.Kind.None || iGold > gold || iCash > cash)
			return;

		UsedGold(iGold);
		SpendCash(kMap.Index.ToString(), "StageBuff", iCash);
		m_kBuffList.Add(eKind, fValue);
	}

	public void ApplyMapReward(int iMap)
	{
		MapTable.Map kMap = Table.tableMap[iMap];
		if (null == kMap)
			return;

		m_kStageRecord.gold += kMap.RewardGold * (Diffculty + 1);
		m_kStageRecord.xp += kMap.RewardExp * (Diffculty + 1);

		if (kMap.RewardGun > 0 && !HaveGun(kMap.RewardGun) && null != Table.tableWeapon[kMap.RewardGun])
			AddGun(kMap.RewardGun);
	}

	// 스테이지 기록을 캐릭터와 오늘 기록에 더한다
	public void ApplyToCharacterData()
	{
		AddStageRecord(m_kGameData, true);
		AddStageRecord(m_kDayRecord, true);
		BonusCash(m_kStageRecord.cash);
		m_kBuffList.Reset();
		UpdateLevel();
	}

	void AddStageRecord(RecordGameData kTo, bool bMoney)
	{
		foreach (inGamedata eType in Enum.GetValues(typeof(inGamedata)))
		{
			if (eType == inGamedata.level || eType == inGamedata.cash || eType == inGamedata.FUPG || eType == inGamedata.FUPS)
				continue;
			if (!bMoney && (eType == inGamedata.gold || eType == inGamedata.xp))
				continue;

			kTo[eType] += m_kStageRecord[eType];
		}
	}

	public void SpendTime(int iSecond)
	{
		m_kStageRecord.spendtime = iSecond;
	}

	public int GetHealthByStageDiffcult(int iHealth)
	{
		MapTable.Map kMap = GetPlayMap();
		if (null == kMap)
			return iHealth;

		float fRatio = m_ePlayMode == eGamePlayMode.eHELL_LIFT ? kMap.HellliftHealthRation
			: Diffculty == 2 ? kMap.HellHealthRatio : Diffculty == 1 ? kMap.HardHealthRatio : kMap.NomalHealthRatio;
		return fRatio > 0f ? (int)(iHealth * fRatio) : iHealth;
	}

	public int GetDamageByStageDiffcult(int iDamage)
	{
		MapTable.Map kMap = GetPlayMap();
		if (null == kMap)
			return iDamage;

		float fRatio = m_ePlayMode == eGamePlayMode.eHELL_LIFT ? kMap.HellliftDamageRation
			: Diffculty == 2 ? kMap.HellDamageRatio : Diffculty == 1 ? kMap.HardDamageRatio : kMap.NomalDamageRatio;
		return fRatio > 0f ? (int)(iDamage * fRatio) : iDamage;
	}

	MapTable.Map GetPlayMap()
	{
		MapTable.Map kMap = Table.tableMap[currentmap];
		return null != kMap ? kMap : Table.tableMap[m_iGameMap];
	}
	#endregion

	#region 헬리프트 / 무한 모드
	public int InfinityModeRound
	{
		get { return m_kHellLift[eHellLiftRecord.IM]; }
		set { m_kHellLift[eHellLiftRecord.IM] = value; }
	}

	public int GetInfinityModeRound()
	{
		return InfinityModeRound;
	}

	public int GetHellLiftSecond(int iArea)
	{
		eHellLiftRecord eKey;
		return HellLiftKey(iArea, out eKey) ? m_kHellLift[eKey] : 0;
	}

	// 지역 클리어 시간 (이전 층 포함), 기록 갱신이면 true
	public bool HellLiftSecondSave(int iArea)
	{
		eHellLiftRecord eKey;
		if (!HellLiftKey(iArea, out eKey))
			return false;

		int iSecond = m_iHellLiftSecond + StageSecond;
		if (m_kHellLift[eKey] > 0 && m_kHellLift[eKey] <= iSecond)
			return false;

		m_kHellLift[eKey] = iSecond;
		return true;
	}

	public void HellLiftSecondReset(short nArea)
	{
		eHellLiftRecord eKey;
		if (HellLiftKey(nArea, out eKey))
			m_kHellLift[eKey] = 0;
	}

	static int StageSecond { get { return null != UISingletone<GameTopTime>.Instance ? UISingletone<GameTopTime>.Instance.ElapsedTime : 0; } }

	static bool HellLiftKey(int iArea, out eHellLiftRecord eKey)
	{
		return Enum.TryParse("HL" + (iArea - 1), out eKey);
	}

	// 같은 지역의 다음 층이 있으면 그 스테이지로 바로 들어간다
	public bool StartNextHellLiftStage()
	{
		MapTable.Map kCur = Table.tableMap[currentmap];
		MapTable.Map kNext = Table.tableMap[currentmap + 1];
		if (null == kCur || null == kNext || kNext.GroupIndex != kCur.GroupIndex)
			return false;

		m_iHellLiftSecond += StageSecond;
		CurrentMap(kNext.Index);
		GameStage(kNext.StageIndex);
		Application.LoadLevel(kNext.GroupIndex + 1);
		return true;
	}

	public void HellLiftReward(int iGold, int iExp)
	{
		AddStageRecord(m_kGameData, false);
		AddStageRecord(m_kDayRecord, false);
		m_kGameData.gold += iGold;
		m_kGameData.xp += iExp;
		m_kBuffList.Reset();
		UpdateLevel();
	}
	#endregion

	#region 스테이지 기록
	public RecordGameData.RecordDataInterface StageRecord { get { return m_kStageRecord.Interface; } }

	public void Kill(ZombieScript kZombie)
	{
		m_kStageRecord.kill++;
		if (RecordGameData.mapZombie.ContainsKey(kZombie.ZombieKind))
			m_kStageRecord[kZombie.ZombieKind]++;
	}

	public void GetXp(ZombieScript kZombie)
	{
		m_kStageRecord.xp += kZombie.GiveExp;
	}

	public void GetGold(ZombieScript kZombie)
	{
		m_kStageRecord.gold += kZombie.GiveGold;
	}

	public void Shot(HitPoint.eHitPoint eHit)
	{
		if (RecordGameData.mapHit.ContainsKey(eHit))
			m_kStageRecord[eHit]++;
	}

	public void WeaponKill(WeaponScript.WeaponType eWeapon, HitPoint.eHitPoint eHit)
	{
		if (RecordGameData.mapWeapon.ContainsKey(eWeapon))
			m_kStageRecord[eWeapon]++;
		m_kStageRecord.IncPartsKillCount(eHit);
	}

	public void IncMonsterBulletKill()
	{
		m_kStageRecord.IncPartsKillCount(HitPoint.eHitPoint.MonsterBullet);
	}

	// 쏘아 맞힌 아이템 : 스테이지 기록에 더해 결과와 함께 지급
	public void GetDropItem(MapTable.DropItemType eType, int iValue)
	{
		switch (eType)
		{
			case MapTable.DropItemType.Score:	m_kStageRecord.rankScore += iValue;	break;
			case MapTable.DropItemType.Gold:	m_kStageRecord.gold += iValue;		break;
			case MapTable.DropItemType.Cash:	m_kStageRecord.cash += iValue;		break;
			case MapTable.DropItemType.Xp:		m_kStageRecord.xp += iValue;		break;
		}
		DropItemLabel(iValue);
	}

	public void DropItemLabel(int iCount)
	{
		if (null != UISingletone<GameMessage>.Instance)
			UISingletone<GameMessage>.Instance.Show(string.Format("+{0}", iCount), 1f);
	}

	public void LeaderBoardMonsterKillPlus(int iKill)
	{
		m_kGlobalData[globalGamedata.LBK] += iKill;
	}

	public void LeaderBoardHeadShotPlus(int iHeadShot)
	{
		m_kGlobalData[globalGamedata.LBH] += iHeadShot;
	}

	public void ResetGameData(AchievementsTable.Type eType)
	{
		RecordGameData kRecord = eType == AchievementsTable.Type.Day ? m_kDayRecord : m_kStageRecord;
		kRecord.Reset();
		kRecord.Clear();
	}
	#endregion

	#region 미션 (업적)
	public int GetValue(AchievementsTable.Achievements kData, AchievementsTable.Type eType)
	{
		RecordGameData kRecord = eType == AchievementsTable.Type.Stage ? m_kStageRecord
			: eType == AchievementsTable.Type.Day ? m_kDayRecord : m_kGameData;

		switch (kData.Action)
		{
			case AchievementsTable.Action.NewClearStage:		return kRecord.newclearmap;
			case AchievementsTable.Action.ClearStage:			return kRecord.clearmap;
			case AchievementsTable.Action.HitPoint:				return RecordGameData.mapHit.ContainsKey(kData.HitPoint) ? kRecord[kData.HitPoint] : 0;
			case AchievementsTable.Action.WeaponKill:			return RecordGameData.mapWeapon.ContainsKey(kData.WeaponType) ? kRecord[kData.WeaponType] : 0;
			case AchievementsTable.Action.MonsterKill:
				if (RecordGameData.mapZombie.ContainsKey(kData.ZombieType))
					return kRecord[kData.ZombieType];
				return kRecord.kill;
			case AchievementsTable.Action.BarrelKill:			return kRecord[WeaponScript.WeaponType.Barrel];
			case AchievementsTable.Action.SpendTime:			return kRecord.spendtime;
			case AchievementsTable.Action.ReachLevel:			return level;
			case AchievementsTable.Action.FullUpgradeWeapon:	return m_kGameData.fullupgradegun;
			case AchievementsTable.Action.FullUpgradeSkill:		return m_kGameData.fullupgradeskill;
			case AchievementsTable.Action.HitPointKill:			return kRecord.GetPartsKillCount(kData.HitPoint);
		}
		return 0;
	}

	public bool Operate(int iRecord, int iValue, AchievementsTable.Condition eCondition)
	{
		switch (eCondition)
		{
			case AchievementsTable.Condition.Great:		return iRecord >= iValue;
			case AchievementsTable.Condition.Little:	return iRecord <= iValue;
			case AchievementsTable.Condition.Equal:		return iRecord == iValue;
		}
		return false;
	}

	public List<AchievementsTable.Achievements> GetStageAchievements(int iMap)
	{
		List<AchievementsTable.Achievements> kList = Table.tableAchievements.GetAchievementList(AchievementsTable.Type.Stage).FindAll(data => data.MapNumber == iMap);
		kList.Sort((a, b) => a.Level != b.Level ? a.Level.CompareTo(b.Level) : a.Index.CompareTo(b.Index));
		return kList;
	}

	public List<int> GetClearedStageAchievement(int iMap)
	{
		return GetStageAchievements(iMap).FindAll(data => IsClearAchievement(data.Index)).ConvertAll(data => data.Index);
	}

	// 이번 스테이지에서 새로 달성한 미션
	public List<int> CheckStageAchievement(int iMap)
	{
		List<int> kList = new List<int>();
		foreach (AchievementsTable.Achievements kData in GetStageAchievements(iMap))
		{
			if (!IsClearAchievement(kData.Index) && Operate(GetValue(kData, AchievementsTable.Type.Stage), kData.Value, kData.Condition))
				kList.Add(kData.Index);
		}
		return kList;
	}

	public void CheckDayAchievement()
	{
		foreach (int iIndex in m_kDayAchievement.ListData)
			CheckAchievement(iIndex, AchievementsTable.Type.Day);
	}

	public void CheckGlobalAchievement()
	{
		GetFullUpgrade();
		foreach (int iIndex in Table.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Global))
			CheckAchievement(iIndex, AchievementsTable.Type.Global);
	}

	void CheckAchievement(int iIndex, AchievementsTable.Type eType)
	{
		AchievementsTable.Achievements kData = Table.tableAchievements[iIndex];
		if (null == kData || IsClearAchievement(iIndex) || IsRewardActive(iIndex))
			return;

		if (Operate(GetValue(kData, eType), kData.Value, kData.Condition))
			m_kRewardAchievement.Add(iIndex);
	}

	public bool IsClearAchievement(int iIndex)
	{
		return m_kClearAchievement.IsHave(iIndex);
	}

	public void ClearAchievement(int iIndex)
	{
		if (!IsClearAchievement(iIndex))
			m_kClearAchievement.Add(iIndex);
	}

	public bool IsRewardActive(int iIndex)
	{
		return m_kRewardAchievement.IsHave(iIndex);
	}

	public void RewardClear(int iIndex)
	{
		m_kRewardAchievement.Remove(iIndex);
	}

	// bInGame : 결과창 미션 보상 (스테이지 기록에 더해 결과와 함께 지급), 아니면 보상 대기 미션만 한 번
	public void Reward(int iIndex, bool bInGame = false)
	{
		AchievementsTable.Achievements kData = Table.tableAchievements[iIndex];
		if (null == kData || (!bInGame && !IsRewardActive(iIndex)))
			return;

		if (bInGame)
		{
			m_kStageRecord.gold += kData.RewardGold;
			m_kStageRecord.xp += kData.RewardExp;
			if (null != UISingletone<GameResult>.Instance)
			{
				UISingletone<GameResult>.Instance.iMissionRewardGold += kData.RewardGold;
				UISingletone<GameResult>.Instance.iMissionRewardExp += kData.RewardExp;
			}
		}
		else
		{
			RewardClear(iIndex);
			ClearAchievement(iIndex);
			m_kGameData.gold += kData.RewardGold;
			m_kGameData.xp += kData.RewardExp;
			UpdateLevel();
		}

		BonusCash(kData.RewardCash);
		if (kData.RewardItem > 0 && !HaveGun(kData.RewardItem) && null != Table.tableWeapon[kData.RewardItem])
			AddGun(kData.RewardItem);

		if (!bInGame && null != UISingletone<PageMission>.Instance)
		{
			UISingletone<PageMission>.Instance.MissionRewardCallBack(iIndex);
			UISingletone<PageMission>.Instance.m_bMissionRewardOK = false;
		}
	}

	public List<int> GetDayAchievmentList()
	{
		return m_kDayAchievement.ListData;
	}

	public DateTime logindate
	{
		get
		{
			int iDate = m_kGlobalData[globalGamedata.LDT1];
			int iTime = m_kGlobalData[globalGamedata.LDT2];
			if (iDate <= 0)
				return DateTime.MinValue;
			return new DateTime(iDate / 10000, iDate / 100 % 100, iDate % 100, iTime / 10000, iTime / 100 % 100, iTime % 100);
		}
		set
		{
			m_kGlobalData[globalGamedata.LDT1] = value.Year * 10000 + value.Month * 100 + value.Day;
			m_kGlobalData[globalGamedata.LDT2] = value.Hour * 10000 + value.Minute * 100 + value.Second;
		}
	}

	public bool IsDayAchievementChange()
	{
		return logindate.Date != DateTime.Now.Date || m_kDayAchievement.ListData.Count == 0;
	}

	public void ResetDayAchievment()
	{
		foreach (int iIndex in m_kDayAchievement.ListData)
		{
			m_kClearAchievement.Remove(iIndex);
			m_kRewardAchievement.Remove(iIndex);
		}
		m_kDayAchievement.Reset();
	}

	public void GetNewDayAchievement()
	{
		List<int> kList = Table.tableAchievements.GetAchievementIndexList(AchievementsTable.Type.Day);
		while (kList.Count > 0 && m_kDayAchievement.ListData.Count < eMAX_DAY_ACHIEVEMENT)
		{
			int iPick = UnityEngine.Random.Range(0, kList.Count);
			m_kDayAchievement.Add(kList[iPick]);
			kList.RemoveAt(iPick);
		}
	}

	// 백업 복구 후 파생 값 (레벨, 풀업그레이드, 달성 미션) 다시 맞추기
	public void DataRecordAchievementSet()
	{
		m_kGameData.level = Table.tableLevel.GetLevel(xp);
		CheckGlobalAchievement();
		CheckDayAchievement();
	}
	#endregion

	#region 이벤트 / 패키지
	public int EventPack0 { get { return m_kGlobalData[globalGamedata.EP0]; } set { m_kGlobalData[globalGamedata.EP0] = value; } }
	public int EventPack1 { get { return m_kGlobalData[globalGamedata.EP1]; } set { m_kGlobalData[globalGamedata.EP1] = value; } }
	public int EventPack2 { get { return m_kGlobalData[globalGamedata.EP2]; } set { m_kGlobalData[globalGamedata.EP2] = value; } }
	public int EventPack3 { get { return m_kGlobalData[globalGamedata.EP3]; } set { m_kGlobalData[globalGamedata.EP3] = value; } }
	public int EventPack4 { get { return m_kGlobalData[globalGamedata.EP4]; } set { m_kGlobalData[globalGamedata.EP4] = value; } }

	public int WeaponPackage { get { return m_kGlobalData[globalGamedata.WP]; } }
	public int LuckyPackage { get { return m_kHellLift[eHellLiftRecord.LP]; } }
	public int lunchingEvent { get { return m_kGlobalData[globalGamedata.LES]; } }

	public void EventStepUp(int iStep)
	{
		m_kGlobalData[globalGamedata.LES] = iStep;
		Save(false);
	}

	public int GoldMedal
	{
		get { return m_kPrefData[prefGamedata.GM]; }
		set { m_kPrefData[prefGamedata.GM] = value; }
	}

	public int PreGoldMedal
	{
		get { return m_kHellLift[eHellLiftRecord.PGM]; }
		set { m_kHellLift[eHellLiftRecord.PGM] = value; }
	}

	public int GetGoldMedalCount()
	{
		return GoldMedal;
	}
	#endregion

	#region 설정 / 튜토리얼
	public eLanguageType language
	{
		get { return (eLanguageType)PlayerPrefs.GetInt("Language", (int)eLanguageType.None); }
		set { PlayerPrefs.SetInt("Language", (int)value); PlayerPrefs.Save(); }
	}

	public int SfxVolume
	{
		get { return m_kPrefData[prefGamedata.VS]; }
		set { m_kPrefData[prefGamedata.VS] = Mathf.Clamp(value, 0, 100); }
	}

	public int BgmVolume
	{
		get { return m_kPrefData[prefGamedata.VB]; }
		set { m_kPrefData[prefGamedata.VB] = Mathf.Clamp(value, 0, 100); }
	}

	public int MouseSensitive
	{
		get { return m_kPrefData[prefGamedata.MSST]; }
		set { m_kPrefData[prefGamedata.MSST] = Mathf.Clamp(value, 0, 100); }
	}

	public int IsShowDamage
	{
		get { return m_kPrefData[prefGamedata.SD]; }
		set { m_kPrefData[prefGamedata.SD] = value; }
	}

	public int TutorialStep
	{
		get { return m_kGlobalData[globalGamedata.TT]; }
		set { m_kGlobalData[globalGamedata.TT] = value; }
	}

	public int StageFirstFail
	{
		get { return m_kGlobalData[globalGamedata.SFF]; }
		set { m_kGlobalData[globalGamedata.SFF] = value; }
	}

	public int AppraiseValue
	{
		get { return m_kGlobalData[globalGamedata.AR]; }
		set { m_kGlobalData[globalGamedata.AR] = value; }
	}
	#endregion

	#region 로그인 / 세이브
	string UserID { get { return AObsanorPlatform.R().GetUserID(); } }
	string SavePath { get { return Application.persistentDataPath + string.Format("/{0}_enc.xml", UserID); } }

	// 인트로 : 로그인이 끝나면 그 유저의 데이터를 읽는다
	public void StartLoad()
	{
		DontDestroyOnLoad(gameObject);
		DefaultPref();
		bLogin = false;
		StartgameeValue = true;
		StopAllCoroutines();
		StartCoroutine(LoginLoad());
	}

	IEnumerator LoginLoad()
	{
		while (null == AObsanorPlatform.R() || AObsanorPlatform.R().GetLoggedinMode() <= 0)
			yield return null;

		if (bLogin)
			yield break;

		bLogin = true;
		if (!File.Exists(SavePath))
			ResetLoadData();
		Load();
	}

	public bool LoginAuthCheck()
	{
		if (bLogin && null != AObsanorPlatform.R() && AObsanorPlatform.R().GetLoggedinMode() > 0)
			return true;

		if (null != UISingletone<PageEventNotice>.Instance)
			UISingletone<PageEventNotice>.Instance.EventNoticeSet(StringTable.Instance["UIL_Network_Error"], "LoginAuthCheck");
		return false;
	}

	// 새 유저 기본 데이터
	public void ResetLoadData()
	{
		m_kGameData.Reset();
		m_kStageRecord.Reset();
		m_kDayRecord.Reset();
		m_kGlobalData.Reset();
		m_kHellLift.Reset();
		m_kSkill.Reset();
		m_kArmor.Reset();
		m_kStringData.Reset();
		m_kGunList.Reset();
		m_kBuffList.Reset();
		foreach (RecordIntList kList in m_kClearMap)
			kList.Reset();
		m_kClearAchievement.Reset();
		m_kRewardAchievement.Reset();
		m_kDayAchievement.Reset();
		DefaultPref();

		Config.ConfigData kConfig = Config;
		m_kGameData.gold = kConfig.Gold;
		m_kGameData.cash = kConfig.Cash;
		m_kGameData.level = Table.tableLevel.GetLevel(0);
		m_kGlobalData[globalGamedata.ap] = kConfig.MaxEnergy;
		m_kGlobalData[globalGamedata.Ver] = kConfig.Version;
		m_kGlobalData[globalGamedata.AR] = 1;
		m_kGlobalData[globalGamedata.RSS] = 1;
		EventPack0 = EventPack1 = EventPack2 = EventPack3 = EventPack4 = 3;

		AddGun(kConfig.MainWeapon);
		m_kGlobalData[globalGamedata.MW] = kConfig.MainWeapon;
		if (null != Table.tableWeapon[kConfig.SubWeapon] && kConfig.SubWeapon != kConfig.MainWeapon)
			AddGun(kConfig.SubWeapon);
		m_kGlobalData[globalGamedata.SW] = kConfig.SubWeapon;

		m_iMedalCount = 0;
		m_fEnergyChargeTime = 0f;
		Save(false);
	}

	XmlDocument MakeSaveData()
	{
		m_kGlobalData[globalGamedata.CSM] = m_iMedalCount;
		m_kGlobalData[globalGamedata.LGG] = NowSecond() - (int)m_fEnergyChargeTime;
		if (null != AObsanorPlatform.R())
			m_kStringData[gamestringdata.name] = AObsanorPlatform.R().GetNickName();

		foreach (RecordBase kRecord in SavedRecords())
			kRecord.RefreshKey();

		XmlDocument kDoc = new XmlDocument();
		kDoc.AppendChild(kDoc.CreateElement("PlayInformation"));
		m_kGameData.Save(kDoc, SaveNode(kDoc, "GameData"));
		m_kGlobalData.Save(kDoc, SaveNode(kDoc, "GlobalData"));
		m_kHellLift.Save(kDoc, SaveNode(kDoc, "HellLift"));
		m_kSkill.ByteSave(kDoc, SaveNode(kDoc, "Skill"));
		m_kArmor.ByteSave(kDoc, SaveNode(kDoc, "Armor"));
		m_kStringData.Save(kDoc, SaveNode(kDoc, "StringData"));
		m_kGunList.Save(kDoc, SaveNode(kDoc, "GunList"));
		m_kBuffList.Save(kDoc, SaveNode(kDoc, "BuffList"));
		XmlNode kNode = SaveNode(kDoc, "ClearMap");
		for (int i = 0; i < m_kClearMap.Length; ++i)
			m_kClearMap[i].Save(kDoc, kNode, i);
		kNode = SaveNode(kDoc, "Achievement");
		m_kClearAchievement.Save(kDoc, kNode, 0);
		m_kRewardAchievement.Save(kDoc, kNode, 1);
		m_kDayAchievement.Save(kDoc, kNode, 2);
		return kDoc;
	}

	// 파일에 저장하는 레코드 (키를 파일과 PlayerPrefs 에 둔다)
	RecordBase[] SavedRecords()
	{
		List<RecordBase> kList = new List<RecordBase>() { m_kGameData, m_kGlobalData, m_kHellLift, m_kSkill, m_kArmor, m_kStringData,
			m_kGunList, m_kBuffList, m_kClearAchievement, m_kRewardAchievement, m_kDayAchievement };
		kList.AddRange(m_kClearMap);
		return kList.ToArray();
	}

	// 읽은 키 = 값으로 다시 계산한 키 = 저장할 때 PlayerPrefs 에 둔 키
	static bool KeyMatch(RecordBase kRecord)
	{
		int iKey = kRecord.Key;
		kRecord.RefreshKey();
		if (kRecord.Key != iKey)
			return false;
		kRecord.KeyLoad();
		return kRecord.Key == iKey;
	}

	static XmlNode SaveNode(XmlDocument kDoc, string stName)
	{
		return kDoc.DocumentElement.AppendChild(kDoc.CreateElement(stName));
	}

	static XmlNode LoadNode(XmlDocument kDoc, string stName)
	{
		XmlNode kNode = kDoc.DocumentElement[stName];
		return null != kNode ? kNode : kDoc.CreateElement(stName);
	}

	// bSendServer : 랭킹 서버에 백업 데이터도 보낸다
	public void Save(bool bSendServer = false)
	{
		if (!bLogin || null == AObsanorPlatform.R())
			return;

		string stXml = MakeSaveData().OuterXml;
		File.WriteAllText(SavePath, AES.Encrypt(stXml, UserID, CipherMode.CBC));
		foreach (RecordBase kRecord in SavedRecords())
			kRecord.KeySave();
		m_kPrefData.PrefSave();
		m_kDayRecord.DayPrefSave();

		if (bSendServer && null != ANetwork.R())
			ANetwork.R().SendGameData();
	}

	public void Load()
	{
		if (null == AObsanorPlatform.R() || !File.Exists(SavePath))
			return;

		// 복호화나 읽기가 안 되거나 키가 맞지 않는 파일은 받지 않는다 : 파일이 없을 때처럼 시작
		if (!LoadFile())
			ResetLoadData();

		m_kPrefData.PrefLoad();
		m_kDayRecord.DayPrefLoad();
		AfterLoad();
	}

	bool LoadFile()
	{
		try
		{
			XmlDocument kDoc = new XmlDocument();
			kDoc.LoadXml(AES.Decrypt(File.ReadAllText(SavePath), UserID, CipherMode.CBC));

			m_kGameData.Load(LoadNode(kDoc, "GameData"));
			m_kGlobalData.Load(LoadNode(kDoc, "GlobalData"));
			m_kHellLift.Load(LoadNode(kDoc, "HellLift"));
			m_kSkill.Load(LoadNode(kDoc, "Skill"));
			m_kArmor.Load(LoadNode(kDoc, "Armor"));
			m_kStringData.Load(LoadNode(kDoc, "StringData"));
			m_kGunList.Load(LoadNode(kDoc, "GunList"));
			m_kBuffList.Load(LoadNode(kDoc, "BuffList"));
			XmlNode kNode = LoadNode(kDoc, "ClearMap");
			for (int i = 0; i < m_kClearMap.Length; ++i)
				m_kClearMap[i].Load(kNode, i);
			kNode = LoadNode(kDoc, "Achievement");
			m_kClearAchievement.Load(kNode, 0);
			m_kRewardAchievement.Load(kNode, 1);
			m_kDayAchievement.Load(kNode, 2);
		}
		catch (Exception)
		{
			return false;
		}

		foreach (RecordBase kRecord in SavedRecords())
			if (!KeyMatch(kRecord))
				return false;
		return true;
	}

	// 클라우드 백업 (ANetwork) 바이너리 : 계정 진행도만
	public void WriteSaveAllData(BinaryWriter kWriter)
	{
		MakeSaveData();
		m_kGameData.WriteSaveData(kWriter);
		m_kGlobalData.WriteSaveData(kWriter);
		m_kHellLift.WriteSaveData(kWriter);
		m_kSkill.WriteSaveData(kWriter);
		m_kArmor.WriteSaveData(kWriter);
		m_kGunList.WriteSaveData(kWriter);
		foreach (RecordIntList kList in m_kClearMap)
			kList.WriteSaveData(kWriter);
		m_kClearAchievement.WriteSaveData(kWriter);
		m_kRewardAchievement.WriteSaveData(kWriter);
	}

	public void RestoreSaveAllData(BinaryReader kReader)
	{
		m_kGameData.RestoreSaveData(kReader);
		m_kGlobalData.RestoreSaveData(kReader);
		m_kHellLift.RestoreSaveData(kReader);
		m_kSkill.RestoreByteSaveData(kReader);
		m_kArmor.RestoreByteSaveData(kReader);
		m_kGunList.RestoreSaveData(kReader);
		foreach (RecordIntList kList in m_kClearMap)
			kList.RestoreSaveData(kReader);
		m_kClearAchievement.RestoreSaveData(kReader);
		m_kRewardAchievement.RestoreSaveData(kReader);
		AfterLoad();
	}

	// 읽은 뒤 : 메달, 꺼져있던 동안의 에너지 충전
	void AfterLoad()
	{
		m_iMedalCount = m_kGlobalData[globalGamedata.CSM];
		m_fEnergyChargeTime = 0f;

		int iMark = m_kGlobalData[globalGamedata.LGG];
		int iApTime = Config.ApTime;
		if (iMark > 0 && iApTime > 0 && ap < Config.MaxEnergy)
		{
			int iElapsed = Mathf.Max(0, NowSecond() - iMark);
			m_kGlobalData[globalGamedata.ap] += Mathf.Min(iElapsed / iApTime, Config.MaxEnergy - ap);
			if (ap < Config.MaxEnergy)
				m_fEnergyChargeTime = iElapsed % iApTime;
		}
		m_iEnergyChargeTick = (int)m_fEnergyChargeTime;
	}

	static int NowSecond()
	{
		return (int)(DateTime.UtcNow - ms_kTimeBase).TotalSeconds;
	}
	#endregion
}
