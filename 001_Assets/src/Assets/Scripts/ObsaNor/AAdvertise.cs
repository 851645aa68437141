// 광고 (Unity Ads 보상 광고, AdMob 배너).
public class AAdvertise
{
	public static AAdvertise instance = new AAdvertise();
	public static string ms_stADMobID = "ca-app-pub-0000000000000000/0000000000";

	public string m_stRewardType = string.Empty;

	// 이 빌드에는 Unity Ads 가 없어 준비된 광고가 없다.
	public bool IsReadyUnityAD()
	{
		return false;
	}

	// 보여줄 광고가 없으니 보상도 없다.
	public void ShowUnityAD()
	{
		m_stRewardType = string.Empty;
	}

	public void ShowADMob()
	{
		AJavaPlugin.R().ShowAdMob();
	}
}
