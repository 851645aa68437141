// Stand-in of the GooglePlus (Google Play Games) plug-in, written from Client.cs's calls. No Google account is signed in
// here unless a test's own call signs one in (signInForTest): else Init's silent sign-in and SignIn report a failed
// connection. The games-services screens show nothing; loading achievements or gift counts answers that none are known.
using System;
using UnityEngine;

public static class GooglePlus
{
	public static event Action<string, string> onConnectedEvent;
	public static event Action onConnectionFailedEvent;
	public static event Action<string> onQuestCompletedEvent;
	public static event Action<string> onQuestAcceptedEvent;
	public static event Action<string> onLoadAchievementsEvent;
	public static event Action<string> onAcceptGiftEvent;
	public static event Action<string> onGetGiftCountsEvent;
	public static event Action<string> onDeviceGoogleAccountsEvent;

	static string ms_stAccount, ms_stToken;

	// Only a test's own call signs a Google account in (null signs it out).
	public static void signInForTest(string stAccount) { ms_stAccount = stAccount; ms_stToken = stAccount == null ? null : Guid.NewGuid().ToString("N"); }

	static void Connect()
	{
		if (ms_stAccount != null) { if (onConnectedEvent != null) onConnectedEvent(ms_stAccount, ms_stToken); }
		else if (onConnectionFailedEvent != null) onConnectionFailedEvent();
	}

	public static void Init(string stObjectName)
	{
		UnityEngine.Object.DontDestroyOnLoad(new GameObject(stObjectName));
		Connect();
	}

	public static bool IsConnected() { return false; }
	public static void SignIn() { Connect(); }
	public static void SignOut() { }
	public static void Disconnect() { }
	public static string GetAccountName() { return ms_stAccount ?? string.Empty; }
	public static string GetAccessToken() { return ms_stToken ?? string.Empty; }
	public static string GetDeviceGoogleAccounts() { return ms_stAccount ?? string.Empty; }

	public static void LoadAchievements() { if (onLoadAchievementsEvent != null) onLoadAchievementsEvent(string.Empty); }
	public static void ShowAchievements() { }
	public static void UnlockAchievement(string achievementId) { }
	public static void IncrementAchievement(string achievementId, int numSteps) { }
	public static void ShowLeaderBoard(string leaderboardId) { }
	public static void ShowAllLeaderBoards() { }
	public static void SubmitScoreLeaderBoard(string leaderboardId, long score) { }
	public static void ShowGiftActivity(string type, string description, string payload, string iconResName, int lifeTime) { }
	public static void GetGiftCounts() { if (onGetGiftCountsEvent != null) onGetGiftCountsEvent(string.Empty); }
	public static void ShowQuests() { }
	public static void SubmitEvent(string eventId, int incrementAmount) { }
}
