// 튜토리얼 단계 (TutorialManager.m_iStep)
public class FTUE
{
	public class PLAY
	{
		public const int SKILL_UPGRADE = 304;		// 3-4 스킬 버튼 안내
		public const int SKILL_TOOL_UPGRADE = 307;	// 3-7 스킬 리스트 안내
		public const int SKILL_ARMOR_UPGRADE = 310;	// 3-10 스킬 리스트 안내
	}
}
