/*
 * Bridges the Unity game to its Android host activity, and keeps the device locale, country-code
 * tables, a start timestamp and pending push rewards in one scene-persistent singleton reached
 * through R(). Awake registers the instance, sets up language, player ability and the string
 * table, reads the Java default locale, and stores the current activity that the later getters
 * call into. Start then launches the time-query coroutine and loads the country CSV, so lookups
 * and GetStarTime return defaults until those finish. JavaCallBack stores push text, and a later
 * RewardPushAlarm call turns it into rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;

public class AJavaPlugin : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; R() returns null until an instance has woken, and the last instance to wake if
	/// several exist.
	/// </summary>
	private static AJavaPlugin ms_kInstance;

	private AndroidJavaClass m_kJavaClass;
	private AndroidJavaObject m_kJavaContext;	
	private AndroidJavaObject m_kJavaObject;
	/// <summary>
	/// Raw push text saved by JavaCallBack; RewardPushAlarm consumes it and resets it to empty.
	/// </summary>
	private string m_stPushEventParam = string.Empty; 
	/// <summary>
	/// Stays "UN" if the Java locale query throws; an empty Java country becomes "US" instead.
	/// </summary>
	private string m_stCountry = "UN";
	private string m_stLanguage = "en";
	/// <summary>
	/// Stays MinValue until the GetServerTime coroutine finishes, which is some frames after Start.
	/// </summary>
	private DateTime m_kStartDateTime = DateTime.MinValue;
	struct tagCountry
	{
		public int m_iCode;
		public string m_stName;
	}
	/// <summary>
	/// Filled together with m_kMapCountryCode by LoadCountryTable, one keyed by code text and the
	/// other by number, so each lookup direction is a single dictionary hit.
	/// </summary>
	private Dictionary<string, tagCountry> m_kMapCountries = new Dictionary<string, tagCountry>();
	private Dictionary<int, string> m_kMapCountryCode = new Dictionary<int, string>();

	public static AJavaPlugin R()
	{
		return ms_kInstance;
	}

	public DateTime GetStarTime()
	{
		return m_kStartDateTime;
	}

	void Awake()
	{
		ms_kInstance = this;
		DontDestroyOnLoad(gameObject);
		// Creates the ALanguage instance before anything else can call ALanguage.R().
		ALanguage.Awake();

		// PlayerAbility
		if(null == MonoSingletone<PlayerAbility>.GInstance)
		{
			GameObject goResource = Resources.Load("SystemPrefab/PlayerAbility") as GameObject;
			GameObject goObj = Instantiate(goResource, Vector3.zero, Quaternion.identity) as GameObject;
		}

		// Text Table을 초기화 한다.
		MonoSingletone<TableIndex>.GInstance.tableString.Init();

		// Any exception is swallowed and leaves the field defaults "en" and "UN".
		try
		{
			using(AndroidJavaClass javaClass = new AndroidJavaClass("java.util.Locale"))
			{
				AndroidJavaObject javaObject = javaClass.CallStatic<AndroidJavaObject>("getDefault");
				
				m_stLanguage = javaObject.Call<string>("getLanguage");
				if(string.IsNullOrEmpty(m_stLanguage))
				{
					m_stLanguage = "en";
				}

				m_stCountry = javaObject.Call<string>("getCountry"); 
				if(string.IsNullOrEmpty(m_stCountry))
				{
					m_stCountry = "US";
				}
			}
		}
		catch(Exception)
		{
		}

		// Java 클래스와 접속한다.
		AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_kJavaContext = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		m_kJavaClass = new AndroidJavaClass("com.obrotia.hellgatefps.HellgateMainActivity");
		// The activity itself receives every later Call, so getUsername, getEmail, isOnline and
		// getGCMID must exist on the activity class.
		m_kJavaObject = m_kJavaContext;
	}

	/// <summary>
	/// Returns 0 for codes missing from the table, including calls made before Start loads it; keys
	/// are case-sensitive.
	/// </summary>
	public int GetCountryCode(string stCode)
	{
		if(false == m_kMapCountries.ContainsKey(stCode))
			return 0;

		return m_kMapCountries[stCode].m_iCode;
	}

	/// <summary>
	/// Unknown numbers give lowercase "un", unlike the uppercase "UN" from GetCountryName(string).
	/// </summary>
	public string GetCountrycode(int iCode)
	{
		if(false == m_kMapCountryCode.ContainsKey(iCode))
			return "un";

		return m_kMapCountryCode[iCode];
	}

	/// <summary>
	/// Resolves number to code, then code to name; an unknown number yields "un" without the second
	/// step.
	/// </summary>
	public string GetCountryName(int iCode)
	{
		if(false == m_kMapCountryCode.ContainsKey(iCode))
			return "un";

		string stCode = m_kMapCountryCode[iCode];

		return GetCountryName(stCode);
	}

	public string GetCountryName(string stCode)
	{
		if(false == m_kMapCountries.ContainsKey(stCode))
			return "UN";

		return m_kMapCountries[stCode].m_stName;
	}

	bool LoadCountryTable()
	{
		TextAsset textAsset = Resources.Load("csv/countrycode", typeof(TextAsset)) as TextAsset;
		ByteReader byteReader = new ByteReader(textAsset);
		
		// This first row is never added, because the loop reads again before using a row; reading
		// stops at the first null row.
		BetterList<string> kList = byteReader.ReadCSV();
		while(null != kList)
		{
			kList = byteReader.ReadCSV();
			if(null != kList)
			{
				string stCode = kList[0];
				string stName = kList[1];
				// Columns are code, name, number in that order; a non-numeric number throws, and a
				// repeated code or number throws because Add rejects duplicate keys.
				int iCode = System.Convert.ToInt32(kList[2]);

				m_kMapCountryCode.Add(iCode, stCode);

				tagCountry ktagCountry;
				ktagCountry.m_iCode = iCode;
				ktagCountry.m_stName = stName;
				m_kMapCountries.Add(stCode, ktagCountry);
			}
		}

		return true;
	}

	public string GetUserName()
	{
		return m_kJavaObject.Call<string>("getUsername");
	}

	public string GetEMail()
	{
		return m_kJavaObject.Call<string>("getEmail");
	}

	public string GetLanguage()
	{
		return m_stLanguage;
	}

	public string GetCountry()
	{
		return m_stCountry;
	}

	public int GetCountryCode()
	{
		return GetCountryCode(m_stCountry);
	}

	public bool IsOnline()
	{
		bool b = m_kJavaObject.Call<bool>("isOnline");

		return b;
	}

	public string GetGCMID()
	{
		return m_kJavaObject.Call<string>("getGCMID", "YOUR_GCM_SENDER_ID");
	}

	void InitAdMob(string stAppID)
	{
	}

	public void ShowAdMob()
	{
	}

	/// <summary>
	/// Parses stored text of the form push_param|key|value|..., e.g. push_param|gold|100|energy|5
	/// adds 100 gold and then 5 energy; cash goes through BillingBonus with the current local time.
	/// Unknown keys and a trailing key with no value are skipped.
	/// </summary>
	public void RewardPushAlarm()
	{
		if(string.Empty == m_stPushEventParam)
			return;

		char[] chSplit = { '|' };
		// The separator must sit after position 0, so text that starts with '|' or contains none
		// grants nothing and is cleared below.
		if(m_stPushEventParam.IndexOf(chSplit[0]) > 0)
		{
			string[] stSplit = m_stPushEventParam.Split(chSplit);
			if("push_param" == stSplit[0] && 3 <= stSplit.Length)
			{
				int i = 1;
				while(i < stSplit.Length)
				{
					string stKey = stSplit[i++];
					if(i < stSplit.Length)
					{
						// A non-numeric value throws here, before the clear at the end, so the
						// text stays stored.
						int iValue = int.Parse(stSplit[i++]);
						
						if("cash" == stKey)
						{
							AObsanorPlatform.R().BillingBonus(iValue, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "B1", false);
						}
						else if("gold" == stKey)
						{
							MonoSingletone<PlayInformation>.Instance.BuyGoldCashCallBack(iValue);
						}
						else if("energy" == stKey)
						{
							MonoSingletone<PlayInformation>.Instance.AddAp(iValue);
						}
					}
				}
			}
		}
		// Clearing after parsing means each stored payload is rewarded once.
		m_stPushEventParam = string.Empty;
	}

	void Start()
	{
		// The coroutine keeps running while the country table loads synchronously on the next
		// line.
		StartCoroutine(GetServerTime());

		LoadCountryTable();
		
		InitAdMob(AAdvertise.ms_stADMobID);
	}

	/// <summary>
	/// Keeps only text that starts with push_param and has at least three fields; it walks the
	/// key/value pairs the same way RewardPushAlarm does, but grants nothing itself.
	/// </summary>
	public void JavaCallBack(string stRecv)
	{
		char[] chSplit = {'|'};

		if(stRecv.IndexOf(chSplit[0]) > 0)
		{
			string[] stSplit = stRecv.Split(chSplit);
			if("push_param" == stSplit[0] && 3 <= stSplit.Length)
			{
				m_stPushEventParam = stRecv;

				int i = 1;
				while(i < stSplit.Length)
				{
					string stKey = stSplit[i++];
					if(i < stSplit.Length)
					{
						int iValue = int.Parse(stSplit[i++]);

						if("cash" == stKey)
						{
						}
						else if("gold" == stKey)
						{
						}
					}
				}
			}
		}
		else
		{
		}
	} //JavaCallBack

	public void Connect()
	{
	}

	public static DateTime GetDummyDate()
	{
		DateTime dateTime;
		dateTime = new DateTime(1000, 1, 1);
		return dateTime;
	}

	/// <summary>
	/// Tries each listed server in order on daytime port 13 and takes the first reply that passes
	/// the length and marker check; if none pass, the local clock is used.
	/// </summary>
	IEnumerator GetServerTime()
	{
		string serverResponse = string.Empty;
		string[] stServers = {"time.nist.gov", "time-a.nist.gov", "time-b.nist.gov", "ntp-nist.ldsbc.edu", "nist1-ny.ustiming.org", "nist1-chi.ustiming.org", "nist1-la.ustiming.org"}; 
		
		int iRandom = UnityEngine.Random.Range(0, stServers.Length);
		bool bSuccess = false;
		for(int iS=0; iS<stServers.Length; iS++)
		{
			int iServerNum = iS;
			string stUrl = stServers[iServerNum];
			stUrl += ":13";
			WWW www = new WWW(stUrl);
			yield return www;
			
			serverResponse = www.text;
			
			//Check to see if the string received is the correct length,
			//if it is not it probably has an error message inside
			//while this will not catch all errors it will catch a good portion of them
			if (serverResponse.Length > 47 && serverResponse.Substring(37, 9).Equals("UTC(NIST)"))
			{
				//Process and format the servertime string.
				int jd = int.Parse(serverResponse.Substring(0, 5));
				// Fixed offsets follow a reply shaped like "JJJJJ YY-MM-DD HH:MM:SS": the
				// two-digit year is at 6, the month at 9, and the seconds at 21.
				int yr = int.Parse(serverResponse.Substring(6, 2));
				int mo = int.Parse(serverResponse.Substring(9, 2));
				int dy = int.Parse(serverResponse.Substring(12, 2));
				int hr = int.Parse(serverResponse.Substring(15, 2));
				int mm = int.Parse(serverResponse.Substring(18, 2));
				int sc = int.Parse(serverResponse.Substring(21, 2));
				
				//This is a failsafe in case the time servers return a Julian date that is not 5 digits long
				//The next 2 lines of code are sufficient for our needs but if you are working with earlier or later dates you will need to add
				//code to provide for Julian dates with more digits.
				//Accuracy of this is sufficient for our use until 2099
				if (jd > 51544)
					yr += 2000;
				else
					yr += 1999;
				
				// The parsed time gets DateTimeKind Unspecified, while the fallback below is local
				// time.
				m_kStartDateTime = new DateTime(yr, mo, dy, hr, mm, sc);
				
				bSuccess = true;
				break;
			}
		}
		
		if( false == bSuccess)
		{
			m_kStartDateTime = DateTime.Now;
		}
		
		yield return null;
	}

	void OnGUI()
	{
	}
}
