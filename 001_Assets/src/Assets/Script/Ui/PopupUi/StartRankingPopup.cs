/*
 * Shows the player's world, area and endless-mode ranks in a lobby popup. The world and area ranks
 * carry coloured up or down changes, and ranks 1 to 3 in any mode get a medal sprite.
 * MyRankingShow fills everything and registers the popup with LobbyMain. Init wires the OK button
 * to CloseMethod, which hides the popup and has LobbyMain reset its current popup.
 */
using System;
using UnityEngine;

/// <summary>
/// 시작 시에 나오는 내 랭킹 갱신중 UI
/// </summary>
public class StartRankingPopup : UISingletone<StartRankingPopup>
{
	[SerializeField]
	private UIButton m_kBtnOK = null;
	[SerializeField]
	private UILabel m_kLabelWorldRanking = null;
	[SerializeField]
	private UISprite m_kSpriteWorldRanking = null;
	[SerializeField]
	private UISprite m_kSpriteWorldPlus = null;
	[SerializeField]
	private UILabel m_kLabelWorldPlus = null;
	[SerializeField]
	private UISprite m_kSpriteWorldMinus = null;
	[SerializeField]
	private UILabel m_kLabelWorldMinus = null;
	[SerializeField]
	private UILabel m_kLabelAreaRanking = null;
	[SerializeField]
	private UISprite m_kSpriteAreaRanking = null;
	[SerializeField]
	private UISprite m_kSpriteAreaPlus = null;
	[SerializeField]
	private UILabel m_kLabelAreaPlus = null;
	[SerializeField]
	private UISprite m_kSpriteAreaMinus = null;
	[SerializeField]
	private UILabel m_kLabelAreaMinus = null;
	[SerializeField]
	private UILabel m_kLabelEndlessTitle = null;
	[SerializeField]
	private UILabel m_kLabelEndlessRanking = null;
	[SerializeField]
	private UISprite m_kSpriteEndlessRanking = null;
	// 다이얼로그 메소드 삽입
	private void Init()
	{
		// Binding is by method name, so renaming CloseMethod breaks the OK button without any
		// compile error.
		EventDelegate kBtn = new EventDelegate(this, "CloseMethod");
		EventDelegate.Add(m_kBtnOK.onClick, kBtn);
	}

	public void MyRankingShow(int iWorldRanking, int iAreaRanking, int iChangedWorldRank, int iChangedCountryRank, int iEndlessRank)
	{
		// Nothing is shown while a TutorialManager exists or while the gun tutorial is past step
		// 0.
		if (TutorialManager.instance != null) return;
        if (TutorialGun.instance != null && TutorialGun.instance.m_iStep > 0) return;
        
		IsShow = true;// 창 활성화
		// 팝업 쌓인거로 넘어가면 닫아용
		MonoSingletone<LobbyMain>.Instance.PopupShow(UISingletone<StartRankingPopup>.Instance);
		// 초기화
		this.m_kSpriteWorldPlus.gameObject.SetActive(false);
		// The change arrows start hidden and appear only for a nonzero change below.
		this.m_kSpriteWorldMinus.gameObject.SetActive(false);
		this.m_kSpriteAreaPlus.gameObject.SetActive(false);
		this.m_kSpriteAreaMinus.gameObject.SetActive(false);

		// A rank of 0 or less counts as unranked and shows a dash.
		if (iWorldRanking > 0)
		{
			m_kLabelWorldRanking.text = iWorldRanking.ToString() + StringTable.Instance["UIL_Ranking_cha"].Convert();
			if (iChangedWorldRank != 0)
			{
				string strColor;
				// A positive change shows the green up sprite and a negative one the red down
				// sprite. The rank label gains an opening parenthesis in the matching colour tag,
				// and the change label closes it.
				if (iChangedWorldRank > 0)
				{
					strColor = "[00FF00] (";
					this.m_kSpriteWorldPlus.gameObject.SetActive(true);
					m_kLabelWorldPlus.text = string.Format("[00FF00]{0})", iChangedWorldRank);
				}
				else
				{
					strColor = "[FF0000] (";
					this.m_kSpriteWorldMinus.gameObject.SetActive(true);
					// x - x - x equals -x, so a change of -5 is shown as 5.
					m_kLabelWorldMinus.text = string.Format("[FF0000]{0})", iChangedWorldRank - iChangedWorldRank - iChangedWorldRank);
				}
				m_kLabelWorldRanking.text += strColor;
			}
			// Ranks 1 to 3 use icon_rank0 to icon_rank2, the rank minus one; higher ranks hide the
			// sprite.
			if (iWorldRanking < 4)
			{
				this.m_kSpriteWorldRanking.gameObject.SetActive(true);
				m_kSpriteWorldRanking.spriteName = "icon_rank" + (iWorldRanking - 1).ToString();
			}
			else
			{
				this.m_kSpriteWorldRanking.gameObject.SetActive(false);
			}
		}
		else
		{
			m_kLabelWorldRanking.text = "-" + StringTable.Instance["UIL_Ranking_cha"].Convert();
			this.m_kSpriteWorldRanking.gameObject.SetActive(false);
		}

		if (iAreaRanking > 0)
		{
			m_kLabelAreaRanking.text = iAreaRanking.ToString() + StringTable.Instance["UIL_Ranking_cha"].Convert();
			if (iChangedCountryRank != 0)
			{
				string strColor;
				if (iChangedCountryRank > 0)
				{
					strColor = "[00FF00] (";
					this.m_kSpriteAreaPlus.gameObject.SetActive(true);
					m_kLabelAreaPlus.text = string.Format("[00FF00]{0})", iChangedCountryRank);
				}
				else
				{
					strColor = "[FF0000] (";
					this.m_kSpriteAreaMinus.gameObject.SetActive(true);
					m_kLabelAreaMinus.text = string.Format("[FF0000]{0})", iChangedCountryRank - iChangedCountryRank - iChangedCountryRank);
				}
				this.m_kLabelAreaRanking.text += strColor;
			}
			if (iAreaRanking < 4)
			{
				this.m_kSpriteAreaRanking.gameObject.SetActive(true);
				this.m_kSpriteAreaRanking.spriteName = "icon_rank" + (iAreaRanking - 1).ToString();
			}
			else
			{
				this.m_kSpriteAreaRanking.gameObject.SetActive(false);
			}
		}
		else
		{
			// An unranked area shows only the dash, without the rank suffix that the world label
			// adds.
			m_kLabelAreaRanking.text = "-";
			this.m_kSpriteAreaRanking.gameObject.SetActive(false);
		}
		m_kLabelEndlessTitle.text = StringTable.Instance["UIL_Mod_Endless"] + " " + StringTable.Instance["UIL_Ranking"];
		// The endless rank has no change display, only the number and the medal sprite.
		if (iEndlessRank > 0)
		{
			m_kLabelEndlessRanking.text = iEndlessRank.ToString() + StringTable.Instance["UIL_Ranking_cha"].Convert();
			if (iEndlessRank < 4)
			{
				this.m_kSpriteEndlessRanking.gameObject.SetActive(true);
				m_kSpriteEndlessRanking.spriteName = "icon_rank" + (iEndlessRank - 1).ToString();
			}
			else
			{
				this.m_kSpriteEndlessRanking.gameObject.SetActive(false);
			}
		}
		else
		{
			m_kLabelEndlessRanking.text = "-";
			this.m_kSpriteEndlessRanking.gameObject.SetActive(false);
		}
	}
	// 끄기
	void CloseMethod()
	{
		IsShow = false;
		MonoSingletone<LobbyMain>.Instance.ResetCurPopup();
	}


}
