// Stand-in of the GooglePlus (Google Play Games) plug-in, written from Client.cs's calls. No Google account is signed in
// here: Init's silent sign-in and SignIn report a failed connection; the games-services screens show nothing.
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

	static void ConnectionFailed()
	{
		if (onConnectionFailedEvent != null) onConnectionFailedEvent();
	}

	public static void Init(string stObjectName)
	{
		UnityEngine.Object.DontDestroyOnLoad(new GameObject(stObjectName));
		ConnectionFailed();
	}

	public static bool IsConnected() { return false; }
	public static void SignIn() { ConnectionFailed(); }
	public static void SignOut() { }
	public static void Disconnect() { }
	public static string GetAccountName() { return string.Empty; }
	public static string GetAccessToken() { return string.Empty; }
	public static string GetDeviceGoogleAccounts() { return string.Empty; }

	public static void LoadAchievements() { }
	public static void ShowAchievements() { }
	public static void UnlockAchievement(string achievementId) { }
	public static void IncrementAchievement(string achievementId, int numSteps) { }
	public static void ShowLeaderBoard(string leaderboardId) { }
	public static void ShowAllLeaderBoards() { }
	public static void SubmitScoreLeaderBoard(string leaderboardId, long score) { }
	public static void ShowGiftActivity(string type, string description, string payload, string iconResName, int lifeTime) { }
	public static void GetGiftCounts() { }
	public static void ShowQuests() { }
	public static void SubmitEvent(string eventId, int incrementAmount) { }
}
