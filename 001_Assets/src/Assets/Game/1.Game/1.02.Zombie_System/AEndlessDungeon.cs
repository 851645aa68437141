using UnityEngine;

// 무한 던전 모드 (무한 구간 Scene 에만 있다)
public class AEndlessDungeon : MonoBehaviour
{
	private static AEndlessDungeon ms_kInstance;

	public UILabel m_labelMonsterKill;
	public int m_iMonsterKill = 0;

	private int m_iRound = 1;
	private EndlessDungeonTable.RoundData m_kRoundData;

	// 부활하면 라운드를 넘기지 않고 같은 라운드를 다시 한다
	public bool Revival { get; set; }

	public static AEndlessDungeon R()
	{
		return ms_kInstance;
	}

	public int Round
	{
		get { return m_iRound; }
	}

	public EndlessDungeonTable.RoundData RoundData
	{
		get
		{
			if (null == m_kRoundData)
				m_kRoundData = FindRoundData(m_iRound);
			return m_kRoundData;
		}
	}

	void Awake()
	{
		ms_kInstance = this;
		m_iRound = 1;
		m_iMonsterKill = 0;
		if (null != m_labelMonsterKill)
			m_labelMonsterKill.text = m_iMonsterKill.ToString();
	}

	void OnDestroy()
	{
		if (ms_kInstance == this)
			ms_kInstance = null;
	}

	public void NextRound()
	{
		++m_iRound;
		m_kRoundData = FindRoundData(m_iRound);
	}

	public int HP()
	{
		return RoundData.HP;
	}

	public int Damage()
	{
		return RoundData.Damage;
	}

	// 테이블 끝을 넘은 라운드는 마지막 라운드 데이터로
	private EndlessDungeonTable.RoundData FindRoundData(int iRound)
	{
		EndlessDungeonTable kTable = MonoSingletone<TableIndex>.Instance.tableEndlessDungeon;
		for (int i = iRound; i > 0; --i)
		{
			EndlessDungeonTable.RoundData kData = kTable[i];
			if (null != kData)
				return kData;
		}
		return null;
	}
}
