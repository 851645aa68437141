/*
 * Drives the lobby's top bar: it wires its buttons to shop pages, sale popups and platform
 * services, and keeps the level, experience, energy, gold and cash labels current. Init registers
 * the click handlers and then decides which pack buttons show. CheckEnablePack reads per-user
 * start times from PlayerPrefs, starts a countdown coroutine for each pack still running and
 * passes that count to PackGridSet for layout. Start fills the star and gold medal labels once and
 * launches ValueUpdate, a once-per-second loop that reads the shared PlayInformation singleton.
 * BackShow swaps the bar between the full lobby layout and a compact layout with a back button.
 */
using UnityEngine;
using System.Collections;

public class BarTop : UISingletone<BarTop>
{
	[SerializeField] private UISprite spriteExp;

	[SerializeField] private UILabel labelLevel;
	[SerializeField] private UILabel labelEnergy;
	[SerializeField] public UILabel labelEnergyTime;
	[SerializeField] private UILabel labelGold;
	[SerializeField] private UILabel labelCash;
	[SerializeField] public UILabel labelStar;
	[SerializeField] public UILabel labelGoldMedal;

	[SerializeField] private UIButton btnEnergy;
	[SerializeField] public UIButton btnGold;
	[SerializeField] public UIButton btnCash;
	[SerializeField] private UIButton btnSetItem;
	[SerializeField] private UIButton btnLimitPack;
	[SerializeField] private UIButton btnLuckyPack;
	[SerializeField] private UIButton btnGoogleList;
	[SerializeField] private UIButton btnGoogleLeaderboard;
	[SerializeField] private UIButton btnGoogleAchieve;
	[SerializeField] private UIButton btnGoogleLogout;
	[SerializeField] private UIButton btnCommunity;
	[SerializeField] private UIButton btnNotice;
	[SerializeField] private UIButton btnQuest;
    [SerializeField] public UIButton btnBack;
	/// <summary>
	/// Parallel to labelPackTime: slot i holds the button and countdown label for sale pack i. It
	/// matches the EventPack0 to EventPack4 flags in PlayInformation, the _Pack{i} PlayerPrefs keys
	/// and the EventPack0 to EventPack4 methods below.
	/// </summary>
	[SerializeField] private UIButton[] btnPack = new UIButton[5];
	[SerializeField] private UILabel[] labelPackTime = new UILabel[5];
	[SerializeField] private GameObject m_kObjExp;
	[SerializeField] private GameObject m_kObjEnergy;
	/// <summary>
	/// Holds the timed pack buttons; PackGridSet changes its position and row height by how many of
	/// them are visible.
	/// </summary>
	[SerializeField] private UIGrid gridPack;
	[SerializeField] private UIGrid gridPack_Free;

    private bool isPause = false;
    private float timeRamain;

	[SerializeField] private UIButton btn_D;
	[SerializeField] private UIButton btn_L;
	[SerializeField] private UIButton btn_A;
	[SerializeField] private UIButton btn_M;

	[SerializeField] private UIButton m_kBtn_MoveMarket;

	private class SaveTimeBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(System.DateTime).FullName)
			{
				return typeof(System.DateTime);
			}
			throw new System.Runtime.Serialization.SerializationException(typeName);
		}
	}

	/// <summary>
	/// Handlers are bound by method name as a string, so renaming a handler below without updating
	/// its string here detaches it from its button. The three buttons under the platform list start
	/// hidden so that EventGoogleList can reveal them together. Pack visibility, the limit edition
	/// button and the free grid are set last, after every handler is registered.
	/// </summary>
	private void Init()
	{
		EventDelegate eventClick;

		eventClick = new EventDelegate(this, "EventEnergy");
		EventDelegate.Add(btnEnergy.onClick, eventClick);
		eventClick = new EventDelegate(this, "EventGold");
		EventDelegate.Add(btnGold.onClick, eventClick);
		eventClick = new EventDelegate(this, "EventCash");
		EventDelegate.Add(btnCash.onClick, eventClick);
		eventClick = new EventDelegate(this, "SetItemView");
		EventDelegate.Add(btnSetItem.onClick, eventClick);
		eventClick = new EventDelegate(this, "LimitPackView");
		EventDelegate.Add(btnLimitPack.onClick, eventClick);
		eventClick = new EventDelegate(this, "LuckyPackView");
		EventDelegate.Add(btnLuckyPack.onClick, eventClick);
		eventClick = new EventDelegate(this, "EventGoogleList");
		EventDelegate.Add(btnGoogleList.onClick, eventClick);
		eventClick = new EventDelegate(this, "EventGoogleLeaderboard");
		EventDelegate.Add(btnGoogleLeaderboard.onClick, eventClick);
		btnGoogleLeaderboard.gameObject.SetActive(false);
		eventClick = new EventDelegate(this, "EventGoogleAchieve");
		EventDelegate.Add(btnGoogleAchieve.onClick, eventClick);
		btnGoogleAchieve.gameObject.SetActive(false);
		eventClick = new EventDelegate(this, "EventGoogleLogout");
		EventDelegate.Add(btnGoogleLogout.onClick, eventClick);
		btnGoogleLogout.gameObject.SetActive(false);
		eventClick = new EventDelegate(this, "OnClickCommunity");
		EventDelegate.Add(btnCommunity.onClick, eventClick);
		eventClick = new EventDelegate(this, "OnClickNotice");
		EventDelegate.Add(btnNotice.onClick, eventClick);
		eventClick = new EventDelegate(this, "OnClickQuest");
		EventDelegate.Add(btnQuest.onClick, eventClick);
		eventClick = new EventDelegate(this, "OnClickMoveMarket");
		EventDelegate.Add(m_kBtn_MoveMarket.onClick, eventClick);
		eventClick = new EventDelegate(this, "EventBack");
		EventDelegate.Add(btnBack.onClick, eventClick);

		CheckEnablePack();

		btn_D.gameObject.SetActive(false);
		btn_L.gameObject.SetActive(false);
		btn_A.gameObject.SetActive(false);
		btn_M.gameObject.SetActive(false);

		// The market button shows only when the platform reports a market update value of 1;
		// BackShow checks the same value when it restores the full bar.
		m_kBtn_MoveMarket.gameObject.SetActive(AObsanorPlatform.R().GetMarketUpdate() == 1 ? true : false);

		CheckLimitEdition();
		PackGrid_FreeSet();
    }

	/// <summary>
	/// Lays out the pack grid for iCount visible packs. A count above 4, which with five slots can
	/// only be 5, gets a row height of 90 and a slightly higher position; counts 0 to 4 get a row
	/// height of 110. Reposition runs in each branch so the new cell height takes effect.
	/// </summary>
	public void PackGridSet(int iCount)
	{
		if (iCount > 4)
		{
			gridPack.transform.localPosition = new Vector3(592f, -465.2f);
			gridPack.cellHeight = 90f;
			gridPack.Reposition();
		}
		else
		{
			gridPack.transform.localPosition = new Vector3(592f, -473f);
			gridPack.cellHeight = 110f;
			gridPack.Reposition();
		}
	}

	/// <summary>
	/// Runs from Init; after the lucky pack button's active state is set, Reposition re-lays the
	/// free grid around whichever of its children are active.
	/// </summary>
	public void PackGrid_FreeSet()
	{
		if (MonoSingletone<PlayInformation>.Instance.LuckyPackage == 0)
		{
			btnLuckyPack.gameObject.SetActive(true);
		}
		else
		{
			btnLuckyPack.gameObject.SetActive(false);
		}
		btnLuckyPack.gameObject.SetActive(false);

		gridPack_Free.Reposition();
	}

	public void CheckLimitEdition()
	{
		char[] splitCharacter = { '|' };
		string[] splitString = MonoSingletone<TableIndex>.Instance.Config.LimitEdition.Split(splitCharacter);
		if (splitString.Length > 0)
		{
			btnLimitPack.gameObject.SetActive(true);
		}
		else
		{
			btnLimitPack.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// For each of the five packs whose PlayInformation flag is 1, reads two per-user PlayerPrefs
	/// values: _Pack{i}_Display, a duration in whole seconds, and _Pack{i}, a start time stored as
	/// a long for DateTime.FromBinary. A pack is shown and gets a countdown when its duration
	/// exceeds the seconds elapsed since that start; otherwise its flag is reset to 0 and it stays
	/// hidden. A missing key reads back as "None" and hides that pack without clearing its flag.
	/// Example: a duration of 3600 with a start 100 seconds ago gives 3500 &gt; 0, so the button
	/// shows.
	/// </summary>
	public void CheckEnablePack()
	{
		string strSerialBegin = string.Empty;
		string strSerialEnd = string.Empty;

		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf;
		System.IO.MemoryStream ms;
		System.DateTime kSaveTime;
		double dTotalSecond;
		int iDisplayTime;

		// Counts the packs still running; PackGridSet uses it to choose the layout.
		int cntPack = 0;

		if (MonoSingletone<PlayInformation>.Instance.EventPack0 == 1)
		{
			strSerialBegin = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack0_Display", "None");
			strSerialEnd = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack0", "None");
			if (strSerialEnd == "None" || strSerialBegin == "None")
			{
				btnPack[0].gameObject.SetActive(false);
			}
			else
			{
				// long.Parse and Convert.ToInt32 throw on a stored value that isn't an integer,
				// which stops the method before the later packs and PackGridSet run.
				kSaveTime = System.DateTime.FromBinary(long.Parse(strSerialEnd, System.Globalization.CultureInfo.InvariantCulture));
				dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
				iDisplayTime = System.Convert.ToInt32(strSerialBegin);
				if(iDisplayTime - dTotalSecond > 0)
				{
					btnPack[0].gameObject.SetActive(true);
					StartCoroutine(PackTime(0, kSaveTime, iDisplayTime));
					cntPack++;
				}
				else
				{
					// Expiry is written back to the shared flag, so later calls skip this pack
					// without reading PlayerPrefs.
					MonoSingletone<PlayInformation>.Instance.EventPack0 = 0;
					btnPack[0].gameObject.SetActive(false);
				}
			}
		}
		else{
			btnPack[0].gameObject.SetActive(false);
		}

		// Same steps as for pack 0, applied to slot 1; the five blocks differ only in their index.
		if (MonoSingletone<PlayInformation>.Instance.EventPack1 == 1)
		{
			strSerialBegin = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack1_Display", "None");
			strSerialEnd = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack1", "None");
			if (strSerialEnd == "None" || strSerialBegin == "None")
			{
				btnPack[1].gameObject.SetActive(false);
			}
			else
			{
				kSaveTime = System.DateTime.FromBinary(long.Parse(strSerialEnd, System.Globalization.CultureInfo.InvariantCulture));
				dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
				iDisplayTime = System.Convert.ToInt32(strSerialBegin);
				if (iDisplayTime - dTotalSecond > 0)
				{
					btnPack[1].gameObject.SetActive(true);
					StartCoroutine(PackTime(1, kSaveTime, iDisplayTime));
					cntPack++;
				}
				else
				{
					MonoSingletone<PlayInformation>.Instance.EventPack1 = 0;
					btnPack[1].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			btnPack[1].gameObject.SetActive(false);
		}

		if (MonoSingletone<PlayInformation>.Instance.EventPack2 == 1)
		{
			strSerialBegin = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack2_Display", "None");
			strSerialEnd = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack2", "None");
			if (strSerialEnd == "None" || strSerialBegin == "None")
			{
				btnPack[2].gameObject.SetActive(false);
			}
			else
			{
				kSaveTime = System.DateTime.FromBinary(long.Parse(strSerialEnd, System.Globalization.CultureInfo.InvariantCulture));
				dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
				iDisplayTime = System.Convert.ToInt32(strSerialBegin);
				if (iDisplayTime - dTotalSecond > 0)
				{
					btnPack[2].gameObject.SetActive(true);
					StartCoroutine(PackTime(2, kSaveTime, iDisplayTime));
					cntPack++;
				}
				else
				{
					MonoSingletone<PlayInformation>.Instance.EventPack2 = 0;
					btnPack[2].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			btnPack[2].gameObject.SetActive(false);
		}

		if (MonoSingletone<PlayInformation>.Instance.EventPack3 == 1)
		{
			strSerialBegin = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack3_Display", "None");
			strSerialEnd = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack3", "None");
			if (strSerialEnd == "None" || strSerialBegin == "None")
			{
				btnPack[3].gameObject.SetActive(false);
			}
			else
			{
				kSaveTime = System.DateTime.FromBinary(long.Parse(strSerialEnd, System.Globalization.CultureInfo.InvariantCulture));
				dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
				iDisplayTime = System.Convert.ToInt32(strSerialBegin);
				if (iDisplayTime - dTotalSecond > 0)
				{
					btnPack[3].gameObject.SetActive(true);
					StartCoroutine(PackTime(3, kSaveTime, iDisplayTime));
					cntPack++;
				}
				else
				{
					MonoSingletone<PlayInformation>.Instance.EventPack3 = 0;
					btnPack[3].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			btnPack[3].gameObject.SetActive(false);
		}

		if (MonoSingletone<PlayInformation>.Instance.EventPack4 == 1)
		{
			strSerialBegin = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack4_Display", "None");
			strSerialEnd = PlayerPrefs.GetString(AObsanorPlatform.R().GetUserID() + "_Pack4", "None");
			if (strSerialEnd == "None" || strSerialBegin == "None")
			{
				btnPack[4].gameObject.SetActive(false);
			}
			else
			{
				kSaveTime = System.DateTime.FromBinary(long.Parse(strSerialEnd, System.Globalization.CultureInfo.InvariantCulture));
				dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
				iDisplayTime = System.Convert.ToInt32(strSerialBegin);
				if (iDisplayTime - dTotalSecond > 0)
				{
					btnPack[4].gameObject.SetActive(true);
					StartCoroutine(PackTime(4, kSaveTime, iDisplayTime));
					cntPack++;
				}
				else
				{
					MonoSingletone<PlayInformation>.Instance.EventPack4 = 0;
					btnPack[4].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			btnPack[4].gameObject.SetActive(false);
		}

		PackGridSet(cntPack);
	}

	/// <summary>
	/// Writes pack iIndex's remaining time to its label once a second, then hides the button. The
	/// total duration comes from the shop table row keyed 50000 plus iIndex, whose DisplayTime is
	/// converted to whole seconds.
	/// </summary>
	IEnumerator PackTime(int iIndex, System.DateTime kSaveTime, int iDisplayTime)
	{
        bool TimeOut = true;
        while (TimeOut)
		{
			ShopTable.ShopElement kShopTable = MonoSingletone<TableIndex>.Instance.tableShop[50000 + iIndex];
			double dTotalSecond = (System.DateTime.Now - kSaveTime).TotalSeconds;
			int iRemindTime = System.Convert.ToInt32(kShopTable.DisplayTime) - (int)dTotalSecond;

			// The final tick still writes the label and waits one second before the loop ends and
			// the button is hidden.
			if (iRemindTime <= 0)
			{
				TimeOut = false;
			}

			// Splits the seconds into hours, minutes and seconds: 3725 gives 3725/3600 = 1, 125/60
			// = 2 and 125%60 = 5, shown as "01 : 02 : 05".
			labelPackTime[iIndex].text = string.Format("{0:D2} : {1:D2} : {2:D2}", iRemindTime / 3600, (iRemindTime % 3600) / 60, (iRemindTime % 3600) % 60);
			yield return new WaitForSeconds(1f);
		}

		btnPack[iIndex].gameObject.SetActive(false);
	}

	/// <summary>
	/// Each shop handler switches the lobby to PageShop before calling Show with a tab name;
	/// EventGold, EventCash and SetItemView follow the same order.
	/// </summary>
	private void EventEnergy()
	{
		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageShop>.Instance);
		UISingletone<PageShop>.Instance.Show("Energy");
	}

	private void EventGold()
	{
		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageShop>.Instance);
		UISingletone<PageShop>.Instance.Show("Gold");
	}

	private void EventCash()
	{
		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageShop>.Instance);
		UISingletone<PageShop>.Instance.Show("Cash");
	}

	private void SetItemView()
	{
		MonoSingletone<LobbyMain>.Instance.PageChange(UISingletone<PageShop>.Instance);
		UISingletone<PageShop>.Instance.Show("SetItem");
	}

	/// <summary>
	/// Opens sale events 5 and 6 through SaleEventPopup, in that order.
	/// </summary>
	private void LimitPackView()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(5, false);
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(6, false);
	}

	private void LuckyPackView()
	{
        MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<PopupLuckyPackage>.Instance);
    }

	/// <summary>
	/// Flips each of the three platform buttons on its own instead of setting them all from one
	/// value. Because Init hides all three, they stay in step unless something else changes one of
	/// them.
	/// </summary>
	private void EventGoogleList()
	{
		btnGoogleLeaderboard.gameObject.SetActive(!btnGoogleLeaderboard.gameObject.activeSelf);
		btnGoogleAchieve.gameObject.SetActive(!btnGoogleAchieve.gameObject.activeSelf);
		btnGoogleLogout.gameObject.SetActive(!btnGoogleLogout.gameObject.activeSelf);
	}

	private void EventGoogleLeaderboard()
	{
		AObsanorPlatform.R().ShowLeaderboardUI();
	}

	private void EventGoogleAchieve()
	{
		AObsanorPlatform.R().ShowAchievementUI();
	}

	private void EventGoogleLogout()
	{
		AObsanorPlatform.R().LogOut();
	}

	private void OnClickCommunity()
	{
		AObsanorPlatform.R().OpenCommunity();
	}

	private void OnClickNotice()
	{
		AObsanorPlatform.R().GetEventBanner();
	}

	private void OnClickQuest()
	{
		AObsanorPlatform.R().ShowQuestUI();
	}

	private void OnClickMoveMarket()
	{
		AObsanorPlatform.R().OpenMarket();
	}

	/// <summary>
	/// Advances the tutorial when its current step is one of the four listed, then always runs the
	/// lobby's normal back action. With any other step, or with no tutorial instance, the button
	/// just goes back.
	/// </summary>
	private void EventBack()
	{
        if (TutorialManager.instance != null)
        {
            switch (TutorialManager.instance.m_iStep)
            {
                case 302:
                    TutorialManager.instance.Step_3_3();
                    break;
                case 313:
                    TutorialManager.instance.Step_3_14();
                    break;
                case 402:
                    TutorialManager.instance.Step_4_3();
                    break;
                case 412:
                    TutorialManager.instance.Step_4_13();
                    break;
            }
        }

		MonoSingletone<LobbyMain>.Instance.EventBack();

    }

    /// <summary>
    /// Public entry point that gives other code the same back behaviour as the back button,
    /// including the tutorial step advance.
    /// </summary>
    public void TutorialBack()
    {
        EventBack();
    }

	/// <summary>
	/// EventPack0 to EventPack4 open sale events 0 to 4, one for each slot of btnPack; Init doesn't
	/// register them.
	/// </summary>
	public void EventPack0()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(0, false);
	}

	public void EventPack1()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(1, false);
	}

	public void EventPack2()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(2, false);
	}

	public void EventPack3()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(3, false);
	}

	public void EventPack4()
	{
		UISingletone<SaleEventPopup>.Instance.SaleEventShow(4, false);
	}

	/// <summary>
	/// The star and gold medal labels are filled once here; ValueUpdate doesn't refresh them.
	/// </summary>
	void Start()
	{
		labelStar.text = string.Format("{0}", MonoSingletone<PlayInformation>.Instance.GetStageRewardPoint());
		labelGoldMedal.text = string.Format("{0:N0}", MonoSingletone<PlayInformation>.Instance.GetGoldMedalCount());

		StartCoroutine(ValueUpdate());
	}

	/// <summary>
	/// True shows the back button, moves the exp and energy groups 140 units along x and hides the
	/// lobby buttons and both pack grids; false reverses all of this. Restoring doesn't run
	/// CheckEnablePack again, so each pack button keeps the state it had inside its grid.
	/// </summary>
	public void BackShow(bool value)
	{
		btnBack.gameObject.SetActive(value);

		if(value)
		{
			m_kObjExp.transform.localPosition = new Vector3(140, 0, 0);
			m_kObjEnergy.transform.localPosition = new Vector3(140, 0, 0);
			btnSetItem.gameObject.SetActive(false);
			btnGoogleList.gameObject.SetActive(false);
			btnCommunity.gameObject.SetActive(false);
			btnNotice.gameObject.SetActive(false);
			btnQuest.gameObject.SetActive(false);
			m_kBtn_MoveMarket.gameObject.SetActive(false);
			gridPack.gameObject.SetActive(false);
			gridPack_Free.gameObject.SetActive(false);
		}
		else
		{
			m_kObjExp.transform.localPosition = Vector3.zero;
			m_kObjEnergy.transform.localPosition = Vector3.zero;
			btnSetItem.gameObject.SetActive(true);
			btnGoogleList.gameObject.SetActive(true);
			btnCommunity.gameObject.SetActive(true);
			btnNotice.gameObject.SetActive(true);
			btnQuest.gameObject.SetActive(true);
			if (AObsanorPlatform.R().GetMarketUpdate() == 1)
			{
				m_kBtn_MoveMarket.gameObject.SetActive(true);
			}
			gridPack.gameObject.SetActive(true);
			gridPack_Free.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes the level, exp bar, energy, gold and cash every second and never exits on its own,
	/// so it runs for as long as this component keeps running coroutines. pinfo is cached once, so
	/// the loop keeps reading the same PlayInformation object.
	/// </summary>
	IEnumerator ValueUpdate()
	{
		PlayInformation pinfo = MonoSingletone<PlayInformation>.Instance;
		LevelTable levelTable = MonoSingletone<TableIndex>.Instance.tableLevel;

        timeRamain = MonoSingletone<PlayInformation>.Instance.Config.ApTime;
        float markTime = Time.time;

		while (true)
		{
			int expPrev, expNext;
			// Returns the level and passes back that level's experience bounds through expPrev and
			// expNext.
			int level = levelTable.GetLevelExperience(pinfo.xp, out expPrev, out expNext);
			MonoSingletone<PlayInformation>.Instance.UpdateLevel();

			labelLevel.text = level.ToString();
			// Fill is the progress within the current level: xp 150 between bounds 100 and 300
			// gives 50/200 = 0.25.
			spriteExp.fillAmount = (float)(pinfo.xp - expPrev) / (float)(expNext - expPrev);

			// At 5 or more energy only the count shows; below 5 it shows the count over MaxEnergy,
			// for example "3/10".
			if (pinfo.ap >= 5)
			{
				labelEnergy.text = string.Format("{0}", pinfo.ap);
			}
			else
			{
				labelEnergy.text = string.Format("{0}/{1}", pinfo.ap, MonoSingletone<PlayInformation>.Instance.Config.MaxEnergy);
			}

			labelGold.text = string.Format("{0:N0}", pinfo.gold);
			// Syncs the platform's total cash into PlayInformation before the label reads
			// pinfo.cash, so the label shows this second's synced value.
			MonoSingletone<PlayInformation>.Instance.BuyCashSetCallBack(AObsanorPlatform.R().GetTotalCash());
			labelCash.text = string.Format("{0:N0}", pinfo.cash);

			yield return new WaitForSeconds(1f);

			// The recharge timer is updated after the wait, and only below 5 energy; at 5 or more
			// it keeps its last text. Example: a tick of 125 leaves 475 seconds, shown as "07:55".
			if(pinfo.ap < 5)
			{
				int iRemainSec = 600 - MonoSingletone<PlayInformation>.Instance.m_iEnergyChargeTick;

				labelEnergyTime.text = string.Format("{0:D2}:{1:D2}", iRemainSec / 60, iRemainSec % 60);
			}
		}
	}

	/// <summary>
	/// Grants 100 through the platform's billing bonus call, using the current local time as its
	/// timestamp.
	/// </summary>
	void Cheat_DiamondUp()
	{
		AObsanorPlatform.R().BillingBonus(100, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
	}

	/// <summary>
	/// Adds the current level's expNext through CheatExpUp, then saves.
	/// </summary>
	void Cheat_LevelUp()
	{
		int expPrev, expNext;
		int level = MonoSingletone<TableIndex>.Instance.tableLevel.GetLevelExperience(MonoSingletone<PlayInformation>.Instance.xp, out expPrev, out expNext);
		MonoSingletone<PlayInformation>.Instance.CheatExpUp(expNext);

		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	/// <summary>
	/// Adds 100 to armor kinds 0 to 5, refreshes the skill page, re-selects its current armor if
	/// there is one, then saves.
	/// </summary>
	void Cheat_ArmorlUp()
	{
		for (int i = 0; i < 6; ++i)
		{
			MonoSingletone<PlayInformation>.Instance.IncArmor((ArmorKind)i, 100);
		}

		UISingletone<PageSkill>.Instance.Refresh();
		if (UISingletone<PageSkill>.Instance.current != null)
			UISingletone<PageSkill>.Instance.Set(UISingletone<PageSkill>.Instance.current.Armortype);

		MonoSingletone<PlayInformation>.Instance.Save(false);
	}

	void Cheat_GoldMedalUp()
	{
		ANetwork.R().MedalRequest(1, 100, 0);
	}
}
