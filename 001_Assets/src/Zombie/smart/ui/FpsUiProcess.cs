/*
 * Drives the in-game HUD of the shooter. It wires on-screen buttons and keyboard keys to the
 * weapon manager, player abilities and tutorial steps, starts the current map's zombie generation,
 * and rolls item or medal drops. Init caches the singleton managers and registers button
 * delegates, then ContinuedReset picks the map and starts spawning. Start fills skill buttons and
 * mode panels from those cached references, so it relies on Init having run. The updateBullet
 * coroutine refreshes ammo labels every 0.1 s and hands off to Dead when health reaches zero or
 * LooseGame is called.
 */
using System.Collections;
using System.Collections.Generic;
using GardeVio;
using UnityEngine;

public class FpsUiProcess : MonoSingletone<FpsUiProcess>
{
	/// <summary>
	/// Queued stage instruction: a kind tag plus an integer payload, appended through AddStageData.
	/// </summary>
	public class StageQue
	{
		public enum eType
		{
			StartGenIndex,
		}

		public eType type;
		public int value;
	}

	public GameObject MissionList;
	public GameObject StageList;
	/// <summary>
	/// Static, so entries added through AddStageData belong to the class rather than to one HUD
	/// instance, and nothing in this class clears them.
	/// </summary>
	public static List<StageQue> listStageQue = new List<StageQue>();

	/// <summary>
	/// When true, ContinuedReset keeps ZombieGenIndex and Difficulty and writes them into
	/// PlayInformation; when false it reloads ZombieGenIndex from PlayInformation.gamemap.
	/// </summary>
	public bool KeepGenIndex = false;
	public int ZombieGenIndex = 0;
	public int Difficulty = 0;
	public bool IsDamageNumber = false;
 	/// <summary>
 	/// Set by LooseGame; updateBullet checks it on each poll and starts the Dead sequence.
 	/// </summary>
 	public bool IsLooseGame { get; set; }
	/// <summary>
	/// MissionRefresh fills these by position, so there must be at least as many entries as the
	/// current map has stage achievements.
	/// </summary>
	public List<PauseRewardInfo> rewardList = new List<PauseRewardInfo>();

	public UIButton btnFire;
 	public UISprite spriteBullet;
 	public UIButton btnAim;
 	public UIButton btnGunChange;
 	public UIButton btnReload;
	public UILabel labelMedal;
	public UISprite spriteReloadTime;
	/// <summary>
	/// Init wires the first six entries to OnSkillBtn1 to OnSkillBtn6, so at least six buttons must
	/// be assigned.
	/// </summary>
	public List<BtnSkill> btnSkills = new List<BtnSkill>();

	public GameObject m_kObj_Stage;
	public UISprite[] m_kSprite_Stage;
	public UISprite[] m_kSprite_ClearStage;
	
	public GameObject m_objGunList;
	public UIScrollView m_scrollviewGunList;
    public UIGrid m_gridGunList;
	/// <summary>
	/// Loaded only in Init for the infinite rush mode, which is also the only mode in which
	/// OnGunChange builds the gun list from it.
	/// </summary>
	GameObject m_prefabGunChange;
	/// <summary>
	/// Buttons created by GunChangeList; they are destroyed and the list cleared both when it is
	/// rebuilt and when it is closed.
	/// </summary>
	List<GameObject> m_GunList = new List<GameObject>();

	public bool bAndroidPause = true;

	#region IsActive Check With Mono
    private ZombieSpawnManager MangerZombeSpawn { get; set; }

	private PlayerAbility playerAbility { get; set; }

	/// <summary>
	/// Copy of the player's skill list with kinds 6 and below removed; index i here matches
	/// btnSkills[i].
	/// </summary>
	private List<PlayerAbility.PlayerSkill> ActiveSkill;
	private SkillTable skillTable { get; set; }

	private FPScontroller Player { get; set; }
	private WeaponManager WeaponManager { get; set; }
	private PlayerDamageSingle PlayerDamage { get; set; }
	private MapTable.Map CurrentMap { get; set; }
	private PlayInformation Information { get; set; }

	/// <summary>
	/// Despite the name, this shows iAmount as the label text rather than adding to it; callers
	/// pass the running stage medal count.
	/// </summary>
	public void AddMedal(int iAmount)
	{
		labelMedal.text = iAmount.ToString();
	}

	public void AddStageData(StageQue.eType argtype, int argvalue)
	{
		listStageQue.Add(new StageQue { type = argtype, value = argvalue });
	}
	#endregion

	/// <summary>
	/// Sets IsLooseGame before forcing the kill, so the updateBullet poll ends the round even if
	/// health has not dropped to zero.
	/// </summary>
	public void LooseGame()
	{
		IsLooseGame = true;
		PlayerDamageSingle.Instance.PerforceKilled();
	}

	public void WinGame()
	{
		ZombieSpawnManager.Instance.IsPerforceSuccess = true;
	}

	public void AllKillMonster()
	{
		ZombieSpawnManager.Instance.IsAllKillMonster = true;
	}

	/// <summary>
	/// Caches the managers through GInstance, then registers handlers. The fire button receives
	/// every event type, while aim, gun change, reload and skill buttons use onClick delegates
	/// resolved by method name, so renaming OnAim or OnSkillBtn1 breaks the binding without a
	/// compile error. Ends by starting the ammo poll and the first map.
	/// </summary>
	private void Init()
	{
		MangerZombeSpawn = ZombieSpawnManager.GInstance;
		playerAbility = PlayerAbility.GInstance;
		skillTable = TableIndex.GInstance.tableSkill;
		Player = FPScontroller.GInstance;
		WeaponManager = WeaponManager.GInstance;
		PlayerDamage = PlayerDamageSingle.GInstance;
		Information = PlayInformation.GInstance;

		UiCommission.Collect(this.gameObject);
		UiEvent.Attach<UIButton>(btnFire, OnFirePressDn, UiEvent.eEventType.All);

		EventDelegate ed = new EventDelegate(this, "OnAim");
		EventDelegate.Add(btnAim.onClick, ed);
		ed = new EventDelegate(this, "OnGunChange");
		EventDelegate.Add(btnGunChange.onClick, ed);
		ed = new EventDelegate(this, "OnReloadPressDn");
		EventDelegate.Add(btnReload.onClick, ed);

		for (int i = 0; i < 6; ++i)
		{
			// Builds the names OnSkillBtn1 to OnSkillBtn6 for i from 0 to 5.
			ed = new EventDelegate(this, string.Format("OnSkillBtn{0}", i + 1));
			EventDelegate.Add(btnSkills[i].BtnComponent.onClick, ed);
		}

		if (PlayInformation.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
		{
			m_prefabGunChange = Resources.Load("Ui/Item/GunChange") as GameObject;
			labelMedal.gameObject.SetActive(false);
		}

		StartCoroutine(updateBullet());
		ContinuedReset();
	}

	/// <summary>
	/// updateBullet exits with yield break when the player dies, so reviving must start a fresh
	/// poll.
	/// </summary>
	public void Revive()
	{
		StartCoroutine(updateBullet());
	}

	/// <summary>
	/// Chooses the map index, looks up its table row and starts zombie generation; returns false
	/// without starting anything when the row is null. Example: with KeepGenIndex false and gamemap
	/// 1203, ZombieGenIndex becomes 1203 and that row is used.
	/// </summary>
	public bool ContinuedReset()
	{
		if(!KeepGenIndex){
			ZombieGenIndex = PlayInformation.Instance.gamemap;
		}else{
			PlayInformation.Instance.SetDiffcult(Difficulty, ZombieGenIndex);
		}

		MapTable.Map map = TableIndex.Instance.tableMap[ZombieGenIndex];
		if (map == null) return false;

		CurrentMap = map;
		// 영상 플레이
		if (PlayInformation.Instance.IsScenarioMode() && Information.Diffculty == 0 && CurrentMap.Video != string.Empty)
		{
			// The map video plays only in scenario mode at difficulty 0 when the map names a
			// video, and bAndroidPause is cleared at the same time.
			bAndroidPause = false;
			AMoviePlayer.R().Play(CurrentMap.Video);
		}

		// The spawner needs the player transform before StartZombieGen runs.
		MangerZombeSpawn.Player = Player.transform;

		// 시작
		if (PlayInformation.Instance.GetPlayMode() != PlayInformation.eGamePlayMode.eHELL_LIFT)
		{
			// The hell lift mode keeps its stage game data here; every other mode resets it before
			// spawning starts.
			PlayInformation.GInstance.ResetGameData(AchievementsTable.Type.Stage);
		}

		MangerZombeSpawn.StartZombieGen(ZombieGenIndex);
		return true;
	}


	/// <summary>
	/// Picks one of the map's five drop slots and rolls its percent. On success it spawns and
	/// registers the item; on failure it may award a medal instead. Returns the spawned object or
	/// null.
	/// </summary>
	public GameObject GetDropItemOne()
	{
		int dropCount = 5;

		if (CurrentMap == null) return null;

		// These checks run from slot 5 down, so the last one to match wins, and dropCount becomes
		// the number of filled slots before the first empty one. Example: with slots 1 to 3 set,
		// slot 4 None and slot 5 set, the slot 4 check gives 3, and the slot 3 and slot 2 checks
		// leave it there.
		if (CurrentMap.Dropitem5 == MapTable.DropItemType.None) dropCount = 4;
		if (CurrentMap.Dropitem4 == MapTable.DropItemType.None) dropCount = 3;
		if (CurrentMap.Dropitem3 == MapTable.DropItemType.None) dropCount = 2;
		if (CurrentMap.Dropitem2 == MapTable.DropItemType.None) dropCount = 1;
		// An empty first slot means the map drops nothing and no medal roll happens.
		if (CurrentMap.Dropitem1 == MapTable.DropItemType.None) return null;


 		MapTable.DropItemType item = MapTable.DropItemType.None;
		int val = 0;
		int percent = 0;

		// The integer Random.Range excludes its upper bound, so dropIndex is 0 to dropCount - 1
		// and slots after the first empty one are never picked.
		int dropIndex = Random.Range(0, dropCount);
		switch (dropIndex)
		{
 		case 0:
			item = CurrentMap.Dropitem1;
			val = CurrentMap.Value1;
			percent = CurrentMap.Percent1;
			break;
		case 1:
			item = CurrentMap.Dropitem2;
			val = CurrentMap.Value2;
			percent = CurrentMap.Percent2;
			break;
		case 2:
			item = CurrentMap.Dropitem3;
			val = CurrentMap.Value3;
			percent = CurrentMap.Percent3;
			break;
		case 3:
			item = CurrentMap.Dropitem4;
			val = CurrentMap.Value4;
			percent = CurrentMap.Percent4;
			break;
		case 4:
			item = CurrentMap.Dropitem5;
			val = CurrentMap.Value5;
			percent = CurrentMap.Percent5;
			break;
		}


		// random is 0 to 99, so a slot percent of 30 succeeds for 30 of the 100 values; 0 never
		// drops and 100 always drops.
		int random = Random.Range(0, 100);
		if (random < percent)
		{
			// The prefab path is built from the enum member name, so each DropItemType needs a
			// prefab of that name under DropItem in a Resources folder.
			GameObject oriItem = Resources.Load("DropItem/" + item.ToString()) as GameObject;

			GameObject itemSpawn = Instantiate(oriItem, Vector3.zero, Quaternion.identity) as GameObject;
			DropItem dropItem = itemSpawn.GetComponentInChildren<DropItem>();

			// The spawned item keeps the chosen slot's Value field as its value.
			ZombieSpawnManager.Instance.AddDropItem(dropItem);
 			dropItem.value = val;
 
			return itemSpawn;
		}
		else // 아이템 드랍 실패
		{
			// The medal fallback applies only outside infinite rush, the mode in which Init hides
			// the medal label.
			if (PlayInformation.Instance.GetPlayMode() != PlayInformation.eGamePlayMode.eINFINITE_RUSH)
			{
				// 획득 메달 
				int iGetMedal = PlayInformation.Instance.m_iStageMedalCount;
				// 획득난이도에 따른 점수 산정
				int iDiffculty = PlayInformation.Instance.Diffculty + 1;
				// 스테이지에 따른 점수 산정
				int iStage = PlayInformation.Instance.level ;
				int iTime =   (CurrentMap.RewardGold + 2000);
				
				// First gate: (100 - medals * 20) * 0.2 minus a 0 to 99 roll must stay positive.
				// With 0 medals the base is 20, so 20 of 100 rolls pass; with 2 medals it is 12;
				// from 5 medals on it can never pass.
				float iTotalRate = (100 - (iGetMedal * 20) ) * 0.2f;

				// This local int hides the Random class name, which is why the next line spells
				// out UnityEngine.Random.
				int Random = UnityEngine.Random.Range(0 , 100);
				iTotalRate = iTotalRate - Random;
				if (iTotalRate > 0)
				{
					// The product and divisions run in integer arithmetic, left to right, before
					// the roll is subtracted. Example: RewardGold 1000 gives iTime 3000, and
					// difficulty 0 gives 1, so 3000 * 3 * 5 = 45000. Level 1 then gives 45000 / 6
					// = 7500 and / 31 = 241, and with 0 medals / 2 = 120, which stays positive
					// after any roll up to 99.
					iTotalRate = iTime * (iDiffculty + 2) * (iDiffculty + 4) / (iStage + 5) / (iStage + 30) / (iGetMedal + 2)   - UnityEngine.Random.Range(0 , 100);

					if(iTotalRate > 0)
					{	
						// Both the overall and the per-stage medal counters go up, and the label
						// shows the stage count.
						PlayInformation.Instance.DropItemLabel(1);
						PlayInformation.Instance.m_iMedalCount++;
         				PlayInformation.Instance.m_iStageMedalCount++;	
						AddMedal(PlayInformation.Instance.m_iStageMedalCount);
					}
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// RefreshSkillBtns reads playerAbility and skillTable, which Init caches.
	/// </summary>
	void Start()
	{
		RefreshSkillBtns();

 		WeaponManager.Instance.IsFireEnable = true;
		FPSMouseInputValue.Instance.SetSensitive();
		// Any nonzero IsShowDamage setting turns damage numbers on.
		IsDamageNumber = PlayInformation.Instance.IsShowDamage == 0 ? false : true;
		AddMedal(PlayInformation.Instance.m_iStageMedalCount);
		// The reload indicator starts empty; ReloadTimeView fills it while a reload runs.
		spriteReloadTime.fillAmount = 0;

		RefreshMode();

		//서브 무기 없을때 교체버튼 활성화 X
		if (PlayInformation.Instance.subWeapon == TableIndex.GInstance.Config.SubWeapon && PlayInformation.Instance.GetPlayMode() != PlayInformation.eGamePlayMode.eINFINITE_RUSH)
		{
			// Hides the gun change button when the sub weapon still equals the config's SubWeapon
			// value, except in infinite rush, where the button opens the gun list.
			btnGunChange.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets up the mission or stage panel by play mode, touching the mission list only when no
	/// AEndlessDungeon exists. Infinite rush changes nothing.
	/// </summary>
	public void RefreshMode()
	{
		switch(PlayInformation.Instance.GetPlayMode())
		{
		case PlayInformation.eGamePlayMode.eSCENARIO:
			if(AEndlessDungeon.R() == null)
			{
				MissionList.SetActive(true);
			}
			StageList.SetActive(false);
			break;
		case PlayInformation.eGamePlayMode.eHELL_LIFT:

			if(AEndlessDungeon.R() == null)
			{
				MissionList.SetActive(false);	
			}
			
			StageList.SetActive(true);
			// 전체 적용 되고있는 스테이지 구해오기
			int iCurrentStageList = PlayInformation.Instance.currentmap/100*100+5;
			// 스테이지를 가져와서 사용여부 구별
			MapTable.Map Stage = TableIndex.Instance.tableMap[iCurrentStageList];
			// 스테이지 조정
			if(Stage == null)
			{
				// When the stage group has no row at index 5 (for currentmap 1203 that is 1205),
				// the stage strip is moved and the sixth stage sprite is hidden.
				m_kObj_Stage.transform.localPosition = new Vector3(666.4f, -162.9f, 0);
				m_kSprite_Stage[5].gameObject.SetActive(false);
			}
			// 지금 진행중인 스테이지 가져오기
			int iCurrentStage = PlayInformation.Instance.currentmap%100;
			// 스테이지 활성화와 지금 스테이지 활성화
			for(int i =0 ; i<m_kSprite_ClearStage.Length ; i ++)
			{
				// For currentmap 1203 the current stage is 3: entries 0 to 2 are grayed with their
				// clear marker hidden, entry 3 shows its marker, and later entries hide it. The
				// loop bounds come from m_kSprite_ClearStage but it also indexes m_kSprite_Stage,
				// so that array must be at least as long.
				if(i <=  iCurrentStage)
				{
					if(i == iCurrentStage)
					{
						m_kSprite_ClearStage[i].gameObject.SetActive(true);
					}
					else
					{
						m_kSprite_Stage[i].transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
						m_kSprite_Stage[i].color = Color.gray;
						m_kSprite_ClearStage[i].gameObject.SetActive(false);
					}
				}
				else
				{
					m_kSprite_ClearStage[i].gameObject.SetActive(false);
				}
			}
			break;
		case PlayInformation.eGamePlayMode.eINFINITE_RUSH:
			return;
		}
	}

	/// <summary>
	/// Fills skill buttons in order from the filtered skill list, resetting each one's cooldown to
	/// 0, and hides the rest. More active skills than btnSkills.Count would index past the list.
	/// </summary>
	public void RefreshSkillBtns()
	{
		ActiveSkill = new List<PlayerAbility.PlayerSkill>(playerAbility.PlayerSkillList);

		// Only kinds whose numeric value is above 6 get a button.
		ActiveSkill.RemoveAll(data => (int)data.kind <= 6);

		int count = 0;

		foreach (var data in ActiveSkill)
		{
			btnSkills[count].SkillName = skillTable[data.kind].nameTitle.Convert();
			btnSkills[count].SkilData = skillTable[data.kind][data.level];
			btnSkills[count].IconSprite = skillTable[data.kind].nameSprite;
			btnSkills[count].CoolTime = 0;

 
			count++;
		}

 
	
		for (; count < btnSkills.Count; ++count)
		{
			btnSkills[count].gameObject.SetActive(false);
		}
	}

	public UnityEngine.Camera m_kUICamera;

	//------------------------------ 버튼 관련 -----------------------------

	void OnGunChange()
	{
		if(PlayInformation.Instance.GetPlayMode() == PlayInformation.eGamePlayMode.eINFINITE_RUSH)
		{
			GunChangeList();
		}
		else
		{
			if (TutorialManager.instance != null)
			{
				{
					int i = TutorialManager.instance.m_iStep;
					if (i == 419)
					{
						TutorialManager.instance.Step_4_20();
					}
				}
			}
				
			if(!WeaponManager.Instance.isSwitchEnable)
				return;

			if (WeaponManager.index == 0)
			{
				if (PlayInformation.Instance.subWeapon > 0)
				{
					this.WeaponManager.SwitchWeaponIndex(1);					
				}
			}
			else
			{
				this.WeaponManager.SwitchWeaponIndex(0);				
			}
		}
	}
 
	/// <summary>
	/// Reacts only when the event carries IntArgument 1; OnGun2 to OnGun4 follow the same rule for
	/// slots 1 to 3.
	/// </summary>
	void OnGun1(UiEvent evt)
	{
		if (evt.IntArgument == 1)
		{
			this.WeaponManager.SwitchWeaponIndex(0);
		}
	}

	void OnGun2(UiEvent evt)
	{
		if (evt.IntArgument == 1)
		{
			this.WeaponManager.SwitchWeaponIndex(1);
		}
	}

	void OnGun3(UiEvent evt)
	{
		if (evt.IntArgument == 1)
		{
			this.WeaponManager.SwitchWeaponIndex(2);
		}
	}

	void OnGun4(UiEvent evt)
	{
		if (evt.IntArgument == 1)
		{
			this.WeaponManager.SwitchWeaponIndex(3);
		}
	}

	/// <summary>
	/// Registered for all event types in Init: press down starts firing, press up stops it, and
	/// other events are ignored.
	/// </summary>
	void OnFirePressDn(UiEvent evt)
	{
		if (evt.EventType == UiEvent.eEventType.PressDn)
		{
			this.WeaponManager.SelectedWeapon.Fire(true);
		}

		if(evt.EventType == UiEvent.eEventType.PressUp)
		{
			this.WeaponManager.SelectedWeapon.Fire(false);
		}
	}

	/// <summary>
	/// At tutorial step 204, the reload press also unpauses the map menu and hides the tutorial
	/// overlay; the reload itself runs in every case.
	/// </summary>
	void OnReloadPressDn()
	{
		if (TutorialManager.instance != null)
		{
			{
				int i = TutorialManager.instance.m_iStep;
				if (i == 204)
				{
					UISingletone<MapMenu>.Instance.Pause = false;
					TutorialManager.instance.ObjTutorial.SetActive(false);
				}
			}
		}
		WeaponManager.SelectedWeapon.Reload();
	}

	public float fReloadTime;
	/// <summary>
	/// fReloadTime must be set before this is called, because the coroutine reads it once at start.
	/// </summary>
	public void StartReloadTime()
	{
		StartCoroutine("ReloadTimeView");
	}

	/// <summary>
	/// Counts down in 0.05 s steps, so with fReloadTime 1 the fill goes from 0.95 down to about 0
	/// over 20 steps. If fReloadTime is 0 or less, the loop never runs.
	/// </summary>
	System.Collections.IEnumerator ReloadTimeView()
	{
		float CurfReloadTime = fReloadTime;
		while (CurfReloadTime > 0)
		{
			CurfReloadTime -= 0.05f;
			spriteReloadTime.fillAmount = CurfReloadTime / fReloadTime;
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Acts only while the button's collider is enabled, and passes the Cooltime returned by
	/// UseActiveSkill to the same button. ActiveSkill[index] must exist, which holds for the
	/// buttons RefreshSkillBtns leaves active.
	/// </summary>
	void SkillClick(int index)
	{
		if (btnSkills[index].Collider.enabled)
		{
			Cooltime cool = PlayerAbility.Instance.UseActiveSkill(
				ActiveSkill[index].kind,
				index
			);
			btnSkills[index].CoolTimeStart(cool);
		}
	}

	/// <summary>
	/// During the tutorial this button does nothing before step 321, except at step 320, where it
	/// advances the tutorial and uses the skill. From step 321 on, the normal click below runs.
	/// </summary>
	void OnSkillBtn1()
	{
		if (TutorialManager.instance != null)
		{
			{
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 320:
						TutorialManager.instance.Step_3_21();
						SkillClick(0);
						break;
				}

				if(TutorialManager.instance.m_iStep < 321)
				{
					return;
				}
			}
		}
		SkillClick(0);
	}

	void OnSkillBtn2()
	{
		// Skill buttons 2 to 6 are blocked before tutorial step 317; at exactly 317 they advance
		// the tutorial and then use the skill.
		if (TutorialManager.instance != null)
		{
			{
				if(TutorialManager.instance.m_iStep < 317)
				{
					return;//스킬 안뜸
				}
				
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 317:
 						TutorialManager.instance.Step_3_18();
						break;
				}
			}
		}
		SkillClick(1);
	}
	void OnSkillBtn3()
	{
		if (TutorialManager.instance != null)
		{
			{
				if(TutorialManager.instance.m_iStep < 317)
				{
					return;//스킬 안뜸
				}
				
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 317:
 						TutorialManager.instance.Step_3_18();
						break;
				}
			}
		}
		SkillClick(2);
	}
	void OnSkillBtn4()
	{
		if (TutorialManager.instance != null)
		{
			{
				if(TutorialManager.instance.m_iStep < 317)
				{
					return;//스킬 안뜸
				}
				
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 317:
 						TutorialManager.instance.Step_3_18();
						break;
				}
			}
		}
		SkillClick(3);
	}
	void OnSkillBtn5()
	{
		if (TutorialManager.instance != null)
		{
			{
				if(TutorialManager.instance.m_iStep < 317)
				{
					return;//스킬 안뜸
				}
				
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 317:
 						TutorialManager.instance.Step_3_18();
						break;
				}
			}
		}
		SkillClick(4);
	}
	void OnSkillBtn6()
	{
		if (TutorialManager.instance != null)
		{
			{
				if(TutorialManager.instance.m_iStep < 317)
				{
					return;//스킬 안뜸
				}
				
				int i = TutorialManager.instance.m_iStep;
				switch (i)
				{
					case 317:
 						TutorialManager.instance.Step_3_18();
						break;
				}
			}
		}
		SkillClick(5);
	}


	void OnAim()
	{
		this.WeaponManager.SelectedWeapon.DoAim();
	}

	/// <summary>
	/// Keyboard input mirrors the HUD. P toggles pause, Z aims, 1 to 4 pick weapon slots, 5 to 0
	/// press skill buttons, and F1 to F4 step volume and sensitivity by 10. Other letters open the
	/// result screen, apply debuffs, change the cursor lock or reset health.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			Pause(!isPause);
		}

 		if (Input.GetKeyDown(KeyCode.Z))
		{
			this.WeaponManager.SelectedWeapon.DoAim();
		}

		if (Input.GetKeyDown(KeyCode.X))
		{
			UISingletone<GameResult>.Instance.Show(true);
		}

		if (Input.GetKeyDown(KeyCode.C))
		{	
			PlayerAbility.Instance.DebuffAccuracy(5.0f, 5.0f);
			UISingletone<FadeUi>.Instance.Debuff(5);
		}
		if (Input.GetKeyDown(KeyCode.V))
		{
			PlayerAbility.Instance.DebuffDamage(5.0f, -0.9f);
			UISingletone<FadeUi>.Instance.Debuff(5);
		}
 
		if (Input.GetKeyDown(KeyCode.O))
		{
			Screen.lockCursor = false;
			ZombieSpawnManager.Instance.IsUseDialogUI = true;
		}
		if (Input.GetKeyDown(KeyCode.I))
		{
			Screen.lockCursor = true;
			ZombieSpawnManager.Instance.IsUseDialogUI = false;
		}

		if (Input.GetKeyDown(KeyCode.U))
		{
			PlayerDamage.ResetHp(50000);
		}
		if (Input.GetKeyDown(KeyCode.Y))
		{
			PlayerDamage.ResetHp(100);
		}

		// Escape handles only the first open item in this order: pending home button pause, gun
		// list, tutorial dialog, event dialog, options, event quest popup, result screen, and
		// otherwise the pause menu. Each handled branch returns, so the rest of Update is skipped
		// for this frame.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(UISingletone<MapMenu>.Instance.bAndroidHomeButton)
			{
				UISingletone<MapMenu>.Instance.TogglePauseGame();
				UISingletone<MapMenu>.Instance.bAndroidHomeButton = false;
				return;
			}
			else if(m_objGunList != null && m_objGunList.gameObject.activeSelf)
			{
				GunListClose();
				return;
			} 
			else if(TutorialManager.instance != null && TutorialManager.instance.m_kTuTorial != null 
				&& TutorialManager.instance.m_kTuTorial.bDialogActive)
			{
				TutorialManager.instance.m_kTuTorial.EventStep();
				return;
			}
			else if(UISingletone<Dialog>.Instance.m_bDialogEventActive)
			{
				UISingletone<Dialog>.Instance.OkMethod();
				return;
			}
			else if(UISingletone<GameOption>.Instance.IsShow)
			{
				UISingletone<GameOption>.Instance.Close();
				return;
			}
			else if (UISingletone<EventQuestPopup>.Instance.IsShow)
			{
				UISingletone<EventQuestPopup>.Instance.CloseMethod();
				return;
			}			
			else if(UISingletone<GameResult>.Instance.IsShow)
			{
				// A success result closes only when its Ok button is visible; otherwise Escape
				// does nothing here and Update carries on. A failure result goes to the lobby.
				if(UISingletone<GameResult>.Instance.bisSuccess)
				{
					if(UISingletone<GameResult>.Instance.BtnOk.gameObject.activeSelf)
					{
						UISingletone<GameResult>.Instance.OkMethod();
						return;
					}
				}
				else
				{
					UISingletone<GameResult>.Instance.onClickMoveLobby();
					return;
				}
			}
			else
			{
				UISingletone<MapMenu>.Instance.TogglePauseGame();
				return;
			}
		}
		if(Input.GetKeyDown(KeyCode.Minus))
		{
			PlayerAbility.Instance.UseActiveSkill(SkillKind.A1,0);
		}
		if(Input.GetKeyDown(KeyCode.Alpha5))
		{
			PlayerAbility.Instance.UseActiveSkill(SkillKind.A0,0);
		}

		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			WeaponManager.SwitchWeaponIndex(0);
		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			WeaponManager.SwitchWeaponIndex(1);
		}

		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			WeaponManager.SwitchWeaponIndex(2);
		}

		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			WeaponManager.SwitchWeaponIndex(3);
		}

		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			OnSkillBtn1();
		}
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			OnSkillBtn2();
		}
		if (Input.GetKeyDown(KeyCode.Alpha7))
		{
			OnSkillBtn3();
		}
		if (Input.GetKeyDown(KeyCode.Alpha8))
		{
			OnSkillBtn4();
		}
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			OnSkillBtn5();
		}
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			OnSkillBtn6();
		}

		if (Input.GetKeyDown(KeyCode.F1))
		{
			PlayInformation.Instance.SfxVolume -= 10;
			AudioPlayer.Instance.SetVolume();

			PlayInformation.Instance.MouseSensitive -= 10;
			FPSMouseInputValue.Instance.SetSensitive();

			UISingletone<GameMessage>.Instance.Show("NEXT", 1f);
			UISingletone<GameMessage>.Instance.TweenStart(EventZombieGenerate.Effect.ScaleAppear, 1f);
		}

		if (Input.GetKeyDown(KeyCode.F2))
		{
			PlayInformation.Instance.SfxVolume += 10;
			AudioPlayer.Instance.SetVolume();

			PlayInformation.Instance.IsShowDamage = 0;
			PlayInformation.Instance.IsShowDamage = 1;

			PlayInformation.Instance.MouseSensitive += 10;
			FPSMouseInputValue.Instance.SetSensitive();
		}

		if (Input.GetKeyDown(KeyCode.F3))
		{
			PlayInformation.Instance.BgmVolume -= 10;
			AudioPlayer.Instance.SetVolume();
		}

		if (Input.GetKeyDown(KeyCode.F4))
		{
			PlayInformation.Instance.BgmVolume += 10;
			AudioPlayer.Instance.SetVolume();
		}

		// Cooldowns advance by the frame time only while the game timer is not paused.
		if (!GameTopTime.Instance.IsPaused())
		{
			Cooltime.UpdateTime(Time.deltaTime);
		}

		// Mission rows are rewritten every frame.
		MissionRefresh();
	}

	/// <summary>
	/// Returns at once when an AEndlessDungeon exists. Otherwise it writes each stage achievement
	/// and its clear state into rewardList in order.
	/// </summary>
	void MissionRefresh()
	{
		if(AEndlessDungeon.R() != null)
		{
			return;
		}
		int i = 0;
		List<AchievementsTable.Achievements> missions = PlayInformation.Instance.GetStageAchievements(PlayInformation.Instance.currentmap);
 
		foreach (AchievementsTable.Achievements mission in missions)
		{
			bool bClear = PlayInformation.Instance.IsClearAchievement(mission.Index);
			rewardList[i++].Set(mission, bClear);
		}
	}

	#region SOME PETV HOME

	public bool isPause = false;
	/// <summary>
	/// Pausing sets timeScale to 0.0001 rather than 0 and frees the cursor; resuming restores 1 and
	/// locks the cursor again.
	/// </summary>
	void Pause(bool bis)
	{
		isPause = bis;
		if(bis)
		{
			Time.timeScale = 0.0001f;
			Screen.lockCursor = false;
		}
		else
		{
			Time.timeScale = 1;
			Screen.lockCursor = true;
		}
	}

	/// <summary>
	/// Waits 5 s, shows the failure result, clears stored UI events and polls every 0.1 s until the
	/// Ok button records a press up. It then hides the result, waits 1 s, restores normal time and
	/// loads scene 0.
	/// </summary>
	IEnumerator Dead()
	{
 		yield return new WaitForSeconds(5);
		UISingletone<GameResult>.Instance.Show(false);
		Screen.lockCursor = false;

		UiEvent.ClearEventStore();
		while (!UiEvent.IsEventStore(UISingletone<GameResult>.Instance.BtnOk.gameObject, UiEvent.eEventType.PressUp)) yield return new WaitForSeconds(0.1f);

		UISingletone<GameResult>.Instance.IsShow = false;

		yield return new WaitForSeconds(1);
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}

	private int bulletMax;

	/// <summary>
	/// Polls every 0.1 s rather than every frame. The counters are declared outside the loop, so
	/// the grenade launcher, which sets only clips, shows the other two values left from the
	/// previous poll.
	/// </summary>
	IEnumerator updateBullet()
	{
		UiCommission label = UiCommission.Find("LabelBulletCount");
		UiCommission labelRemain = UiCommission.Find("LabelRemainCount");



		int bulletsPerClip = 0;
		int bulletsLeft = 0;
		int clips = 0;

		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			if (MangerZombeSpawn != null)
			{
				labelRemain.Set("Enemy:" + MangerZombeSpawn.ZombieCount + "/" + MangerZombeSpawn.ZombieCount);
			}

			// Death or a forced loss starts Dead and ends this coroutine; Revive starts a new one.
			if (PlayerDamage.HealthRatio <= 0 || IsLooseGame)
			{
 				StartCoroutine(Dead());
 				yield break;
			}

			WeaponScript currentScript = WeaponManager.SelectedWeapon;

			if (currentScript == null) continue;

			// Saw type weapons show 0/0 and skip the aim button and fill updates.
			if (currentScript.GunType ==  WeaponScript.gunType.SAW)
			{
				label.Set("0/0");
				continue;
			}

 			btnAim.gameObject.SetActive(currentScript.useAim);

 			if (currentScript.GunType == WeaponScript.gunType.MACHINE_GUN)
 			{
				bulletsPerClip = currentScript.machineGun.bulletsPerClip;
				bulletsLeft = currentScript.machineGun.bulletsLeft;
				clips = currentScript.machineGun.clips;
			}

			if (currentScript.GunType == WeaponScript.gunType.SHOTGUN)
 			{
				bulletsPerClip = currentScript.ShotGun.bulletsPerClip;
				bulletsLeft = currentScript.ShotGun.bulletsLeft;
				clips = currentScript.ShotGun.clips;
			}

			if (currentScript.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
			{

				clips = currentScript.grenadeLauncher.ammoCount;

			}

			label.Set(string.Format("{0}/{1}", bulletsLeft, clips));

			spriteBullet.fillAmount = ((float)bulletsLeft / (float)bulletsPerClip);
		}
	}

	/// <summary>
	/// Pauses the map menu and rebuilds one button per owned weapon other than the selected one.
	/// Each button is bound to onClickGunChange, with that weapon's number as the delegate
	/// parameter.
	/// </summary>
	void GunChangeList()
	{
		UISingletone<MapMenu>.Instance.Pause = true;
		m_objGunList.gameObject.SetActive(true);
		
		for(int i = 0 ; i<m_GunList.Count ; i++)
		{
			Destroy(m_GunList[i]);
		}
		m_GunList.Clear();

		List<int> gunList = TableIndex.Instance.tableWeapon.TotalWeapons();

		// Removes the selected weapon's number so the list offers only other guns.
		gunList.Remove(WeaponManager.SelectedWeapon.gunIndex);

		int count = 0;



		for (int i = 0; i < gunList.Count; i++)
		{				
			if (!PlayInformation.Instance.HaveGun(gunList[i]))
			{
				continue;
			}

			GameObject newBtn = (GameObject)Instantiate(m_prefabGunChange);
			newBtn.transform.parent = m_gridGunList.transform;
			newBtn.transform.localScale = Vector3.one;

			newBtn.transform.name = "GunChange" + count;
			count++;

			WeaponTable.WeaponInfo weaponInfo =  TableIndex.Instance.tableWeapon[gunList[i]];

			newBtn.transform.FindChild("WeaponIcon").GetComponent<UISprite>().spriteName = "icon_white"+weaponInfo.nameIcon;
			newBtn.transform.FindChild("Label_Name").GetComponent<UILabel>().text = weaponInfo.nameIcon;

		

			// Finds the runtime weapon by the position of its number in allWeaponIndexs, so
			// allWeapons and allWeaponIndexs must stay aligned.
			WeaponScript script =  WeaponManager.allWeapons[WeaponManager.allWeaponIndexs.IndexOf(gunList[i])];

			int clips = 0;

			if (script.GunType == WeaponScript.gunType.MACHINE_GUN)
			{
				clips = script.machineGun.clips;
			}

			if (script.GunType == WeaponScript.gunType.SHOTGUN)
			{
				clips = script.ShotGun.clips;
			}

			if (script.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
			{
				clips = script.grenadeLauncher.ammoCount;
			}

			newBtn.transform.FindChild("Label_Count").GetComponent<UILabel>().text = clips.ToString();

			// Saw type weapons show an infinity sign instead of a count.
			if(script.GunType == WeaponScript.gunType.SAW)
			{
				newBtn.transform.FindChild("Label_Count").GetComponent<UILabel>().text = "∞";
			}
			

			
			UIButton btn =  newBtn.GetComponent<UIButton>();
			EventDelegate ed = new EventDelegate(this, "onClickGunChange" );
			// The parameter slot holds the gun number, which is passed to onClickGunChange(int) on
			// click.
			ed.parameters[0] = new EventDelegate.Parameter();
			ed.parameters[0].value = gunList[i];
			EventDelegate.Add(btn.onClick, ed);
			m_GunList.Add(newBtn);
		}

		// Lays out the grid after all buttons are added.
		m_gridGunList.Reposition();
	}


	/// <summary>
	/// Switches by weapon number rather than by slot index, then closes the list.
	/// </summary>
	void onClickGunChange(int iGunIndex)
	{
		WeaponManager.SwitchWeaponNum(iGunIndex);
		GunListClose();
	}

	/// <summary>
	/// Destroys the generated buttons, unpauses the map menu and hides the panel; Escape also calls
	/// this while the list is open.
	/// </summary>
	void GunListClose()
	{
		for(int i = 0 ; i<m_GunList.Count ; i++)
		{
			Destroy(m_GunList[i]);
		}
		m_GunList.Clear();

		UISingletone<MapMenu>.Instance.Pause = false;
		m_objGunList.gameObject.SetActive(false);
	}
	#endregion
}
