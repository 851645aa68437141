/*
 * Fills the shop's four tabs (Energy, Gold, Cash and SetItem) on demand from the shop table and,
 * for real-money items, from the platform's cash item list. Show turns on one tab's grid, hides
 * the other three and writes price, reward and label values into that tab's ShopItemUi entries.
 * Each tab reads its table rows from a fixed key base plus the item's position: 30000, 20000,
 * 10000 and 40000. The Tapjoy button opens the offer wall and is hidden only on the SetItem tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageShop : UISingletone<PageShop>
{
	#region SETTER/GETTER
	#endregion

	#region PUBLIC_VARIABLES
	[SerializeField]
	private List<ShopItemUi> m_kItemEnergy = new List<ShopItemUi>();
	[SerializeField]
	private List<ShopItemUi> m_kItemGold = new List<ShopItemUi>();
	[SerializeField]
	private List<ShopItemUi> m_kItemCash = new List<ShopItemUi>();
	[SerializeField]
	public List<ShopItemUi> m_kItemSet = new List<ShopItemUi>();
	#endregion
	
	#region PROTECTED_VARIABLES
	#endregion
	
	#region PRIVATE_VARIABLES
	[SerializeField]
	private GameObject m_kGridEnergy = null;
	[SerializeField]
	private GameObject m_kGridGold = null;
	[SerializeField]
	private GameObject m_kGridCash = null;
	[SerializeField]
	private GameObject m_kGridSetItem = null;

	/// <summary>
	/// Cached result of GetCashItemList, refreshed each time the Cash or SetItem tab is shown.
	/// </summary>
	private List<CashItem> m_kCashList = null;
	private int m_iCashItemIndex = 0;

	[SerializeField]
	private UIButton m_kBtnTabJoy = null;

	static Dictionary<string, int> mi;
	#endregion
	
	#region MONO
	/// <summary>
	/// Registers the Tapjoy button handler by method name, so the handler's name must stay
	/// "onClickTabJoy".
	/// </summary>
	void Init()
	{
		EventDelegate kEvent = new EventDelegate(this, "onClickTabJoy");
		EventDelegate.Add(m_kBtnTabJoy.onClick, kEvent);
	}

	void OnEnable()
	{
		UISingletone<BarTop>.Instance.BackShow(true);
		// The shop takes the full screen: the top bar shows a back button and the bottom bar is
		// hidden.
		UISingletone<BarBottom>.Instance.IsShow = false;
	}
	#endregion
	
	#region DELEGATE_FUNCTIONS
	void onClickTabJoy()
	{
		// The offer wall opens only if a Tapjoy instance exists; otherwise the click does nothing.
		if (null != ATapjoy.instance)
		{
			ATapjoy.instance.ShowOffers();
		}
	}
	#endregion
	
	#region PUBLIC_FUNCTIONS
	/// <summary>
	/// An unrecognised szType matches no case and changes nothing, leaving whichever grids were
	/// visible before.
	/// </summary>
	public void Show(string szType)
	{
		switch (szType)
		{
			case "Energy":
				{
					m_kGridEnergy.gameObject.SetActive(true);
					m_kGridGold.gameObject.SetActive(false);
					m_kGridCash.gameObject.SetActive(false);
					m_kGridSetItem.gameObject.SetActive(false);
					m_kBtnTabJoy.gameObject.SetActive(true);
					for (int i = 0; i < m_kItemEnergy.Count; ++i)
					{
						m_kItemEnergy[i].m_szType = szType;
						// Item i of the Energy tab uses table key 30000 + i, so the list order
						// must match the table order.
						ShopTable.ShopElement stShopTable = TableIndex.Instance.tableShop[30000 + i];
						m_kItemEnergy[i].m_szItemCode = stShopTable.Index.ToString();
						m_kItemEnergy[i].m_szItemName = "Energy";
						// The stored amount is the diamond price with a leading minus sign, while
						// labelPrice shows it without one.
						m_kItemEnergy[i].m_szItemAmount = "-" + stShopTable.PriceDiamond.ToString();
						m_kItemEnergy[i].m_iItemRewardAmount = stShopTable.RewardEnergy;
						m_kItemEnergy[i].m_iItemPriceAmount = stShopTable.PriceDiamond;

						m_kItemEnergy[i].labelBonus.text = string.Empty;
						int iRewardEnergy = stShopTable.RewardEnergy;
						int iPriceDiamond = stShopTable.PriceDiamond;

						m_kItemEnergy[i].labelProduct.text = string.Format("{0:N0}", iRewardEnergy);
						m_kItemEnergy[i].labelPrice.text = string.Format("{0:N0}", iPriceDiamond);
					}
				}
				break;
			case "Gold":
				{
					m_kGridEnergy.gameObject.SetActive(false);
					m_kGridGold.gameObject.SetActive(true);
					m_kGridCash.gameObject.SetActive(false);
					m_kGridSetItem.gameObject.SetActive(false);
					m_kBtnTabJoy.gameObject.SetActive(true);
					for (int i = 0; i < m_kItemGold.Count; ++i)
					{
						m_kItemGold[i].m_szType = szType;
						ShopTable.ShopElement stShopTable = TableIndex.Instance.tableShop[20000 + i];
						m_kItemGold[i].m_szItemCode = stShopTable.Index.ToString();
						m_kItemGold[i].m_szItemName = "Gold";
						m_kItemGold[i].m_szItemAmount = "-" + stShopTable.PriceDiamond.ToString();
						m_kItemGold[i].m_iItemPriceAmount = stShopTable.PriceDiamond;
						m_kItemGold[i].labelBonus.text = string.Empty;

						int iRewardGold = 0;

						// Gold rewards scale with the last opened map group g instead of a table
						// value. Each result is truncated to an int before it is multiplied. For g
						// = 0: item 0 gives (int)2.5 * 1000 = 2000, item 1 gives (int)13.75 * 1000
						// = 13000, item 2 gives 30 * 1000 = 30000 and item 3 gives (int)8.125 *
						// 10000 = 80000. A fifth or later item gets 0.
						switch (i)
						{
							case 0:
								iRewardGold = (int)(((PlayInformation.Instance.GetLastOpendMapGroup(0) + 1) * 2.5f)) * 1000;
								break;
							case 1:
								iRewardGold = (int)(((PlayInformation.Instance.GetLastOpendMapGroup(0) + 1) * 12.5f) * 1.1f) * 1000;
								break;
							case 2:
								iRewardGold = (int)(((PlayInformation.Instance.GetLastOpendMapGroup(0) + 1) * 25f) * 1.2f) * 1000;
								break;
							case 3:
								iRewardGold = (int)(((PlayInformation.Instance.GetLastOpendMapGroup(0) + 1) * 6.25f) * 1.3f) * 10000;
								break;
						}

						m_kItemGold[i].m_iItemRewardAmount = iRewardGold;
						int iPriceDiamond = stShopTable.PriceDiamond;

						m_kItemGold[i].labelProduct.text = string.Format("{0:N0}", iRewardGold);
						m_kItemGold[i].labelPrice.text = string.Format("{0:N0}", iPriceDiamond);
					}
				}
				break;
			case "Cash":
				{
					m_kCashList = AObsanorPlatform.R().GetCashItemList();
					m_kGridEnergy.gameObject.SetActive(false);
					m_kGridGold.gameObject.SetActive(false);
					m_kGridCash.gameObject.SetActive(true);
					m_kGridSetItem.gameObject.SetActive(false);
					m_kBtnTabJoy.gameObject.SetActive(true);
					for (int i = 0; i < m_kItemCash.Count; ++i)
					{
						ShopTable.ShopElement stShopTable = TableIndex.Instance.tableShop[10000 + i];
						// Only items that IsPackage accepts are filled; the others keep their
						// earlier contents. After a true result, the platform's m_iCashItemIndex
						// is read and used to pick the matching entry in m_kCashList.
						if (AObsanorPlatform.R().IsPackage(stShopTable.ItemCode.ToString()))
						{
							m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
							m_kItemCash[i].m_szType = szType;
							m_kItemCash[i].m_szItemCode = m_kCashList[m_iCashItemIndex].m_stItemCode;
							m_kItemCash[i].m_szItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
							if (stShopTable.RewardBonusDiamond > 0)
							{
								m_kItemCash[i].labelBonus.text = stShopTable.RewardBonusDiamond.ToString();
							}
							else
							{
								// A zero bonus hides the bonus label, and nothing here shows it
								// again.
								m_kItemCash[i].labelBonus.gameObject.SetActive(false);
							}
							m_kItemCash[i].labelPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);
							m_kItemCash[i].labelProduct.text = stShopTable.RewardDiamond.ToString();
							// The recorded reward is base diamonds plus bonus, although
							// labelProduct shows only the base.
							m_kItemCash[i].m_iItemRewardAmount = stShopTable.RewardDiamond + stShopTable.RewardBonusDiamond;
						}
					}
				}
				break;
			case "SetItem":
				{
					m_kCashList = AObsanorPlatform.R().GetCashItemList();
					m_kGridEnergy.gameObject.SetActive(false);
					m_kGridGold.gameObject.SetActive(false);
					m_kGridCash.gameObject.SetActive(false);
					m_kGridSetItem.gameObject.SetActive(true);
					m_kBtnTabJoy.gameObject.SetActive(false);
					for (int i = 0; i < m_kItemSet.Count; ++i)
					{
						ShopTable.ShopElement stShopTable = TableIndex.Instance.tableShop[i + 40000];
						if (AObsanorPlatform.R().IsPackage(stShopTable.ItemCode.ToString()))
						{
							m_iCashItemIndex = AObsanorPlatform.R().m_iCashItemIndex;
							m_kItemSet[i].m_szType = szType;
							// Set items keep the table's item code, whereas Cash items take their
							// code from the platform list.
							m_kItemSet[i].m_szItemCode = stShopTable.ItemCode.ToString();
							m_kItemSet[i].m_szItemAmount = m_kCashList[m_iCashItemIndex].m_stPrice;
							m_kItemSet[i].labelPrice.text = string.Format("{0}{1}", m_kCashList[m_iCashItemIndex].m_stCurrencySymbol, m_kCashList[m_iCashItemIndex].m_stPrice);

							if (m_kItemSet[i].labelRewardGold != null)
							{
								m_kItemSet[i].labelRewardGold.text = stShopTable.RewardGold.ToString();
								m_kItemSet[i].m_iItemRewardAmount = stShopTable.RewardGold;
							}
							if (m_kItemSet[i].labelRewardCash != null)
							{
								m_kItemSet[i].labelRewardCash.text = stShopTable.RewardDiamond.ToString();
								m_kItemSet[i].m_iItemRewardAmount2 = stShopTable.RewardDiamond;
							}
							if (m_kItemSet[i].labelBonus != null)
							{
								if (stShopTable.RewardBonusDiamond > 0)
								{
									m_kItemSet[i].labelBonus.text = stShopTable.RewardBonusDiamond.ToString();
								}
								else
								{
									m_kItemSet[i].labelBonus.gameObject.SetActive(false);
								}
							}
							// Up to six weapon reward ids come from the table. Each of the first
							// labelWeapon.Count ids is looked up in the weapon table for its name,
							// sprite and index, and iWeaponIndex is rebuilt from scratch on each
							// call.
							if (m_kItemSet[i].labelWeapon.Count > 0)
							{
								int[] iTable = new int[] { stShopTable.RewardItem1, stShopTable.RewardItem2, stShopTable.RewardItem3, stShopTable.RewardItem4, stShopTable.RewardItem5, stShopTable.RewardItem6 };

								m_kItemSet[i].iWeaponIndex = new List<int>();
								for (int x = 0; x < m_kItemSet[i].labelWeapon.Count; ++x)
								{
									WeaponTable.WeaponInfo info = TableIndex.Instance.tableWeapon[iTable[x]];
									m_kItemSet[i].labelWeapon[x].text = StringTable.Instance[info.nameId];
									m_kItemSet[i].spriteWeapon[x].spriteName = info.namePrefab;
									m_kItemSet[i].spriteWeapon[x].MakePixelPerfect();
									m_kItemSet[i].iWeaponIndex.Add(info.indexId);
								}

								// A WeaponPackage value of 1 marks the set as sold out: the buy
								// button is disabled and shown in its disabled state.
								if (PlayInformation.Instance.WeaponPackage == 1)
								{
									m_kItemSet[i].BtnBuy.enabled = false;
									m_kItemSet[i].labelPrice.text = "Sold Out";
									m_kItemSet[i].BtnBuy.state = UIButtonColor.State.Disabled;
								}
							}
							if (m_kItemSet[i].labelOFF != null)
								m_kItemSet[i].labelOFF.text = stShopTable.DiscountRate.ToString() + "%";
						}
					}
				}
				break;
			default:
				break;
		}

	}
	#endregion
	
	#region PROTECTED_FUNCTIONS
	#endregion
	
	#region PRIVATE_FUNCTIONS
	#endregion
}
