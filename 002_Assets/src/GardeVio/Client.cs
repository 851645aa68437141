/*
 * Connects a game to a remote member service: it opens web pages for terms, login, event banners,
 * account pages and data transfer, and posts encrypted requests for guest and member registration,
 * session checks, game registration, push setup and server time. It also forwards Google Plus and
 * Facebook sign-in and Google Plus play features. Each public operation stores the caller's
 * callbacks in delegate fields and starts a web view, HTTP post or plugin call. A private handler
 * later turns the reply into an SPGResult, with Result "0" on success and codes such as "-99" or
 * "-100" otherwise. Init must run first, and the guest, saved-session, web and SNS registration
 * routes all end in MemberCheck, which saves the encrypted reply in PlayerPrefs and fills the
 * static loginUserInfo. Callback slots and the _web field are shared, so a later call of the same
 * kind replaces the earlier caller's handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using GardeVio.Entity;
using AES = GardeVio.Common.AES;

using SimpleJSON;
using Prime31;

using ImageVideoContactPicker;

namespace GardeVio
{
	public class Client
	{
		/// <summary>
		/// One success slot per operation; a new call of that operation replaces the previous
		/// handler, and the reply handlers invoke the slot directly, so it must be filled before
		/// the reply arrives.
		/// </summary>
		public		delegate void DelegateSuccess( SPGResult message );
		public 		DelegateSuccess OnResponseAgreementSuccess;
		public 		DelegateSuccess OnResponseLoginSuccess;
		public 		DelegateSuccess OnResponseLoginAuthCheckSuccess;
		public 		DelegateSuccess OnResponseFacebookLoginSuccess;
		public 		DelegateSuccess OnResponseGooglePlusLoginSuccess;
		public 		DelegateSuccess OnResponseMemberRegisterSuccess;
		public 		DelegateSuccess OnResponseEventSuccess;
		public 		DelegateSuccess OnResponseSpotSuccess;
		public 		DelegateSuccess OnResponseInspectSuccess;
		public 		DelegateSuccess OnResponseMemberDeleteSuccess;
		public 		DelegateSuccess OnResponseMemberSnsLogin;
		public 		DelegateSuccess OnResponseUploadSuccess;
		public 		DelegateSuccess OnGetParameterSuccess;
		public 		DelegateSuccess OnResponseDataTransferSuccess;
		public 		DelegateSuccess OnResponseGameRegisterSuccess;
		public 		DelegateSuccess OnResponseDevicePushSuccess;
		public 		DelegateSuccess OnResponseDeviceGoogleAccountSuccess;
		public 		DelegateSuccess OnResponseCurrentUTCTimeSuccess;
		public 		DelegateSuccess OnResponseQuestAcceptedSuccess;
		public 		DelegateSuccess OnResponseQuestCompletedSuccess;
		public 		DelegateSuccess OnResponseLoadAchievementsSuccess;
		public 		DelegateSuccess OnResponseAcceptGiftSuccess;
		public 		DelegateSuccess OnResponseGetGiftCountSuccess;
		
		/// <summary>
		/// Failure slots mirror the success slots; the Google Plus web, Facebook, registration and
		/// member check routes all report through OnResponseLoginFail.
		/// </summary>
		public		delegate void DelegateFail( SPGResult message );
		public 		DelegateFail OnResponseAgreementFail;
		public 		DelegateFail OnResponseLoginFail;
		public 		DelegateFail OnResponseLoginAuthCheckFail;
		public 		DelegateFail OnResponseFacebookLoginFail;
		public 		DelegateFail OnResponseGooglePlusLoginFail;
		public 		DelegateFail OnResponseMemberRegisterFail;
		public 		DelegateFail OnResponseEventFail;
		public 		DelegateFail OnResponseSpotFail;
		public 		DelegateFail OnResponseInspectFail;
		public 		DelegateFail OnResponseUploadFail;
		public 		DelegateFail OnGetParameterFail;
		public 		DelegateFail OnResponseDataTransferFail;
		public 		DelegateFail OnResponseGameRegisterFail;
		public 		DelegateFail OnResponseDevicePushFail;
		public 		DelegateFail OnResponseDeviceGoogleAccountFail;
		public 		DelegateFail OnResponseCurrentUTCTimeFail;
		/////////////// static ///////////////
		private static Client _instance;
		/// <summary>
		/// Lazily creates one shared Client on first access; it holds empty keys and defaults until
		/// Init is called on it.
		/// </summary>
		public  static Client instance { get { if ( _instance == null ) { _instance = new Client(); } return _instance; } } 
		/////////////// static END ///////////////
		
		private T3Webview _web;
		private T3WebView2 _web2;
		/// <summary>
		/// Child object created in Init; every web view in this class is instantiated onto it.
		/// </summary>
		private GameObject _GameObject;
		
		/// <summary>
		/// Filled by SetUserInfo after a successful member check and cleared by LogOut;
		/// LoginAuthCheck and the push calls read it, so they depend on a completed login.
		/// </summary>
		public static	UserInfo	loginUserInfo = new UserInfo();
		
		/// <summary>
		/// The field initializer runs when the singleton is built, so it captures whichever
		/// MonoBehaviour is active at that moment; MemberCheck and LoginAuthCheck reuse it, while
		/// other requests search the scene again on each call.
		/// </summary>
		private UnityEngine.MonoBehaviour mb_MemberCheck = UnityEngine.GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
		private string	gameKey = string.Empty;
		private	bool	isReal = true;
		private	bool	isLoging = false;
		private	string	language = string.Empty;
		private	int		zoneId = 0;
		private	int		os = 0;
		private	string	location = string.Empty;
		/// <summary>
		/// The web login URL sends this value; elsewhere members are built with the string "5" and
		/// guests with "4".
		/// </summary>
		private readonly int		login_userType = 5;
		/// <summary>
		/// Pipe-separated list of event post keys from the event parameter request; GetParamSuccess
		/// shows key 0 and BannerClose walks the rest with iSeq.
		/// </summary>
		private	string EventParam = string.Empty;
		private	string clientAppSecrete = string.Empty;
		
		/// <summary>
		/// Google account name waiting to be linked to a user ID: set when Google sign-in succeeds,
		/// cleared at the start of each new attempt and after RegisterSuccess saves the link.
		/// </summary>
		private string	tmpGooglePlusLoginSuccessAccount = string.Empty;
		/// <summary>
		/// True right after GooglePlus.Init was called from a login path; FailedGooglePlus then
		/// retries sign-in once, and LoginGooglePlus clears it so a second failure is reported as a
		/// cancel.
		/// </summary>
		private static bool _bInitGoogle = false;

		/// <summary>
		/// Index of the next event key to show; it starts at 1 because GetParamSuccess has already
		/// opened key 0.
		/// </summary>
		private int iSeq = 1;
		
		/// <summary>
		/// Stores the app ID, secret and environment flag that every later request uses, so it must
		/// run before any other call. For example, Init(parent, "A1", secret, true, "", 3, null)
		/// gives language "en", location "US" and zone 3.
		/// </summary>
		public void Init(GameObject gameObject, string clientAppID, string clientAppSecrete, bool isReal, string language, int zoneID, string location, bool isLoging = false)
		{
			// A new child is created on each call and parented to the given object, so the web
			// views are destroyed along with that parent.
			_GameObject = new GameObject();
			_GameObject.transform.parent = gameObject.transform;
			
			gameKey = clientAppID;
			this.clientAppSecrete = clientAppSecrete;
			this.isReal			= isReal;
			this.isLoging			= isLoging;
			zoneId = zoneID;
			this.location			= string.IsNullOrEmpty( location ) ? "US" : location;
			this.language			= string.IsNullOrEmpty( language ) ? "en" : language;
			
			// os is 29 on Android and 30 on every other platform; the value is sent with most
			// requests and in the page URLs.
			os					= (Application.platform == RuntimePlatform.Android) ? 29 : 30;
		}

		//////////////////////// UTILITIES ////////////////////////
		public	string	GetAppDomain()			{ return isReal? "app.gardevio.example" : "testapp.gardevio.example"; }
		/// <summary>
		/// isReal picks the live or test host for both the pages and the API posts; FileUpload uses
		/// neither.
		/// </summary>
		public	string	GetApiDomain()			{ return isReal ? "api.gardevio.example" : "testapi.gardevio.example"; }
		public	string	GetClientAppSecrete()	{ return clientAppSecrete; }
		public	int		GetOS()					{ return os; }
		public	int		GetZoneId()				{ return zoneId; }
		public	string	GetLocation()			{ return location; }
		public	bool	IsLoging()				{ return isLoging; }
		
		
		//////////////////////// PUBLIC - CLIENT SDK ////////////////////////
				
		public void Agreement( DelegateSuccess success, DelegateFail fail )
		{	
			// Terms page from the app's bundled assets. The close button is hidden, so the page
			// reports through the web view's success or error messages, and AgreeClose answers
			// "-100".
			OnResponseAgreementSuccess = success;
			OnResponseAgreementFail = fail;
			
			DebugLog.Log( "Agreement#### => " + this.language );
			
			string url = string.Empty;
			// Only the exact code "ko" loads the Korean file; any other language, including "en"
			// from the Init default, loads the English one.
			if (this.language.Equals("ko")) {
				url = "file:///android_asset/www/AppAgreement_ko.html";
			}else{
				url = "file:///android_asset/www/AppAgreement_en.html";
			}
			
			_web = T3Webview.Instantiate(_GameObject);
			_web._delegateSuccess = AgreeSuccess;
			_web._delegateError = AgreeFail;
			_web._delegateClose = AgreeClose;
			_web.closeButtonEnable = false;
			_web.url = url;
			_web.Load();
			_web.Visible(true);
		}
		
		/// <summary>
		/// Login takes no callbacks, so OnResponseLoginSuccess and OnResponseLoginFail must be
		/// assigned beforehand; the internal MemberCheck calls pass null and keep them.
		/// GardeVioLastLogin holds the name of the PlayerPrefs key, "GardeVioGuest" or
		/// "GardeVioMember", that MemberCheckSuccess last wrote.
		/// </summary>
		public void Login()
		{
			// 자동로그인
			if ( PlayerPrefs.HasKey( "GardeVioLastLogin" ) )
			{
				string lastLogin = PlayerPrefs.GetString( "GardeVioLastLogin" );
				if ( PlayerPrefs.HasKey( lastLogin ) )
				{
					
					// A member who last signed in through Google Plus has a saved account link, so
					// sign-in goes through the plugin, and SuccessGooglePlus reuses the stored
					// token only if the same account is linked.
					if(lastLogin.Equals("GardeVioMember") && PlayerPrefs.HasKey( "GardeVioGooglePlusLoginInfo" )){
						//member, googleplus
						GooglePlusDirectLogin();
						
					}else{
						string temp		= PlayerPrefs.GetString( lastLogin );
						// The stored value is the encrypted raw member check reply; fields 2, 3
						// and 4 are user ID, auth token and user type, the same layout SetUserInfo
						// reads. For example, the decrypted text "0|x|U1|T1|5|K1" gives UserID
						// "U1", AuthToken "T1" and UserType "5".
						string[] array	= AES.Decrypt( temp, clientAppSecrete, CipherMode.CBC).Split( '|' );
						
						Entity.Common uInfo	= new Entity.Common();
						uInfo.UserID		= array[2];
						uInfo.AuthToken	= array[3];
						uInfo.UserType	= array[4];
						
						MemberCheck( uInfo ,null, null);
					}
					// The method returns here whatever the check's outcome; the web page opens
					// only when no saved entry exists. After MemberCheckFail deletes the member
					// key, the next Login falls through to the page.
					return;
				}
			}
			
			DebugLog.Log( "Login#### => " + this.language );
			
			// With app ID "A1", zone 3 and the defaults on Android, the page URL ends
			// "?ClientAppID=A1&language=en&userType=5&os=29&zoneID=3&location=US".
			string url = "http://" + GetAppDomain() + "/Default.aspx";
			
			_web = T3Webview.Instantiate(_GameObject);
			_web._delegateSuccess = LoginSuccess;
			_web._delegateError = LoginFail;
			_web._delegateClose = LoginClose;
			_web.url = string.Format("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}",url, gameKey, this.language, login_userType, this.os, this.zoneId, this.location);
			// The cache is cleared before loading, so the login page is fetched fresh each time.
			_web.CleanCache();
			_web.Load();
			_web.Visible(true);
		}
		
		/// <summary>
		/// Each web view handler first clears and drops _web, so a later operation starts with no
		/// view held. Agreement success reports "0" with an empty ExtraValue.
		/// </summary>
		private void AgreeSuccess( UniWebViewMessage message ){
			if( null != _web )
			{
				_web.Clear();
				_web = null;
			}

			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = "";
			OnResponseAgreementSuccess(response);
		}
		
		private void AgreeFail( string message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}

			SPGResult response = new SPGResult();
			response.Result = "-99";
			OnResponseAgreementFail(response);
		}
		
		private void AgreeClose(){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			// A close by the user is reported as "-100" with "User Canceled", while the error path
			// reports "-99".
			SPGResult response = new SPGResult();
			response.Result = "-100";
			response.ExtraValue = "User Canceled";
			OnResponseAgreementFail(response);
		}
		
		/// <summary>
		/// Dispatches on the path of the message sent by the login page. The checks run in order,
		/// so a path containing "register" wins over the other names. Register and plain login
		/// replies carry the user ID at pipe field 2 and the token at field 3, and go straight to
		/// MemberCheck as user type "5".
		/// </summary>
		private void LoginSuccess( UniWebViewMessage message ){
			
			if( null != _web )
			{
				_web.Clear();
				_web = null;
			}

			SPGResult response = new SPGResult();
			response.Result = "0";
			
			//register, loginSnsAuth, login
			if (message.path.Contains("register")) {
				
				response.ExtraValue = message.args[ "registerInfo" ];
				DebugLog.Log( "ExtraValue(register)#### => "  + response.ExtraValue);
				
				// For example, registerInfo "0|x|U1|T1" gives UserID "U1" and AuthToken "T1".
				string[] array	= message.args[ "registerInfo" ].Split( '|' );
				
				Entity.Common uInfo	= new Entity.Common();
				uInfo.UserType	= "5";
				uInfo.UserID		= array[2];
				uInfo.AuthToken	= array[3];
				
				MemberCheck( uInfo ,null, null);
				
				
			}else if(message.path.Contains("loginSnsAuth")){
				
				response.ExtraValue = message.args[ "loginSnsInfo" ];
				DebugLog.Log( "ExtraValue(SnsLogin)#### => "  + response.ExtraValue);
				DebugLog.Log( "OnResponseMemberSnsLogin(register)#### => "+ message.args[ "loginSnsInfo" ]);
				
				// The provider is picked by substring of loginSnsInfo. If the plugin object
				// "GooglePlusObj" is not in the scene yet, the handlers are attached and the
				// plugin is initialised, and its connect or failure event continues the flow.
				// Otherwise LoginGooglePlus signs in at once.
				if(message.args[ "loginSnsInfo" ].Contains( "googleplus" )){
					// Clearing the pending account keeps a name from an earlier attempt from being
					// linked to this registration.
					tmpGooglePlusLoginSuccessAccount = string.Empty;
					
					if( GameObject.Find( "GooglePlusObj" ) == null )
					{ 
						DebugLog.Log ("###### GoogleLogin#1");
						_bInitGoogle = true;
						GooglePlus.onConnectedEvent += SuccessGooglePlus;
						GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
						GooglePlus.onQuestCompletedEvent	+= SuccessQuestCompleted;
						GooglePlus.Init( "GooglePlusObj" );
					}else{
						DebugLog.Log ("###### GoogleLogin#2");
						LoginGooglePlus();
					}
					
				}else if(message.args[ "loginSnsInfo" ].Contains( "facebook" )){
					
					// Plain assignment replaces any existing handler on these static events, so
					// only these two methods receive the session result.
					FacebookManager.sessionOpenedEvent 		= sessionOpenedEvent;
					FacebookManager.loginFailedEvent = loginFailedEvent;
						
					FacebookManager fb = AbstractManager.getPrime31ManagerGameObject().GetComponentInChildren<FacebookManager>();
					fb.gameObject.name = "FacebookManager";
					
					Facebook.instance.FacebookLogin();
				}
				
			}else if(message.path.Contains("loginGooglePlusIos")){
				// The iOS Google web reply is handed to the caller as it arrives, with no member
				// check and no saved session.
				DebugLog.Log( "###### googleplusios(start)#### => "+response.ExtraValue);
				
				if( null != _web )
				{
					_web.Clear();
					_web = null;
				}

				response.ExtraValue = message.args[ "GooglePlusWebInfo" ];
				DebugLog.Log( "###### GooglePlusWebSuccess#### => "+response.ExtraValue);
				
				OnResponseGooglePlusLoginSuccess(response);
				
			}else{
				response.ExtraValue = message.args[ "loginInfo" ];
				
				DebugLog.Log( "ExtraValue(Login)#### => "  + response.ExtraValue);
				
				// The message args must hold loginInfo with at least four pipe fields for the user
				// ID and token below.
				string[] array	= message.args[ "loginInfo" ].Split( '|' );
				
				Entity.Common uInfo	= new Entity.Common();
				uInfo.UserType	= "5";
				uInfo.UserID		= array[2];
				uInfo.AuthToken	= array[3];
				
				MemberCheck( uInfo ,null, null);
			}
		}
		
		
		/// <summary>
		/// Clears the retry flag first, so a failure that starts here is reported as a cancel. When
		/// the plugin is already connected, SuccessGooglePlus runs at once with the current account
		/// and token. Otherwise the handlers are attached and sign-in starts, and the plugin event
		/// finishes the flow.
		/// </summary>
		private void LoginGooglePlus()
		{	
			_bInitGoogle = false;
			if( GooglePlus.IsConnected() )
			{	
				DebugLog.Log ("###### GoogleLogin#3");
				SuccessGooglePlus( GooglePlus.GetAccountName(), GooglePlus.GetAccessToken() );
			}
			else
			{
				DebugLog.Log ("###### GoogleLogin#4");
				GooglePlus.onConnectedEvent += SuccessGooglePlus;
				GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
				GooglePlus.SignIn();
			}
		}
		
		
		/// <summary>
		/// Both handlers are detached first, so a later connect event does not run this flow again.
		/// A registration record is built with the account name as email and SNS email, the access
		/// token as auth token, and SnsType 11. If the saved Google link matches both this account
		/// and the saved member, the saved session is checked instead of registering again.
		/// </summary>
		private void SuccessGooglePlus( string strAccountName, string strAccessToken )
		{
			DebugLog.Log ("###### GoogleLogin#5");
			GooglePlus.onConnectedEvent -= SuccessGooglePlus;
			GooglePlus.onConnectionFailedEvent -= FailedGooglePlus;
			DebugLog.Log( "###### SuccessGooglePlus => " + strAccountName );
			
			SPGResult response 		= new SPGResult();
			response.Result 			= "0";
			response.ExtraValue 		= strAccountName + "|" + strAccessToken;
			
			Entity.Common uInfo 			= new Entity.Common();
			uInfo.UserType 			= "5";
			uInfo.AuthToken 			= strAccessToken;
			uInfo.UserEmail 			= strAccountName;
			uInfo.SnsType 			= 11;
			uInfo.SnsEmail 			= strAccountName;
			

			
			tmpGooglePlusLoginSuccessAccount = strAccountName;
			
			try 
			{
				if(PlayerPrefs.HasKey("GardeVioGooglePlusLoginInfo"))
				{
					if(PlayerPrefs.HasKey("GardeVioMember"))
					{
						string member = AES.Decrypt( PlayerPrefs.GetString( "GardeVioMember" ), clientAppSecrete, CipherMode.CBC);
						string[] array1	= member.Split( '|' );
						
						string googleLoginInfo = AES.Decrypt( PlayerPrefs.GetString( "GardeVioGooglePlusLoginInfo" ), clientAppSecrete, CipherMode.CBC);
						string[] array2	= googleLoginInfo.Split( '|' );
						
						DebugLog.Log( "GardeVioMember => " + array1[2]);
						DebugLog.Log( "GardeVioGooglePlusLoginInfo => " + googleLoginInfo);
						
						// 유저정보가 같으면
						if(tmpGooglePlusLoginSuccessAccount.Equals(array2[0]) && array1[2].Equals(array2[1]))
						{
							// The match needs both parts: link field 0 equals the signed-in
							// account, and link field 1 equals the saved member's user ID at field
							// 2. For example, link "a@x|U1" with member "0|x|U1|T1|5|K1" and
							// account "a@x" reuses token T1.
							Entity.Common uiCheck	= new Entity.Common();
							uiCheck.UserID		= array1[2];
							uiCheck.AuthToken	= array1[3];
							uiCheck.UserType	= array1[4];
							
							MemberCheck(uiCheck , null, null);
							
							return;
						}
					}
				}
			} 
			catch(Exception e) 
			{
				// A decryption or split error is only logged, and the flow falls through to
				// registration.
				DebugLog.Log( "###### SuccessGooglePlus Exception " + e.StackTrace);
			}
			
			
			
			// RegisterSuccess later saves the account-to-user link, because
			// tmpGooglePlusLoginSuccessAccount is still set at this point.
			Register(uInfo, OnResponseGooglePlusLoginSuccess, OnResponseLoginFail );
		}
		
		/// <summary>
		/// Detaches both handlers, then uses _bInitGoogle to decide between one retry and a cancel.
		/// </summary>
		private void FailedGooglePlus()
		{
			
			DebugLog.Log( "###### GoogleLogin#6" );
			GooglePlus.onConnectedEvent -= SuccessGooglePlus;
			GooglePlus.onConnectionFailedEvent -= FailedGooglePlus;
			
			DebugLog.Log( "###### FailedGooglePlus" );
			
			// After a fresh plugin Init, the first connection failure is retried once through
			// LoginGooglePlus. Since that clears the flag, a second failure reports "-100" "User
			// Canceled" to OnResponseLoginFail.
			if(_bInitGoogle)
			{
				DebugLog.Log ("###### GoogleLogin#7");
				LoginGooglePlus();
			}
			else
			{
				DebugLog.Log ("###### GoogleLogin#8");
				SPGResult response = new SPGResult();
				response.Result = "-100";
				response.ExtraValue = "User Canceled";
				OnResponseLoginFail(response);
			}
		}
		
		
		public void ResponseGoogleLogin( int enumResult, int _lenLoginID, byte[] _pLoginID, int _LenToken, byte[] _pLoginToken)		
		{
			DebugLog.Log( "###### ResponseGoogleLogin" );
			string loginId = System.Text.Encoding.UTF8.GetString( _pLoginID, 0, _lenLoginID);
			string loginToken = System.Text.Encoding.UTF8.GetString( _pLoginToken, 0, _LenToken);
			
		}
		
		private void LoginFail( string message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			OnResponseLoginFail(response);
		}
		
		private void LoginClose(){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "-100";
			response.ExtraValue = "User Canceled";
			OnResponseLoginFail(response);
		}
		
		/// <summary>
		/// The event page's message path is passed back as ExtraValue with Result "0".
		/// </summary>
		private void EventSuccess( UniWebViewMessage message ){
			
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = message.path.ToString();
			
			OnResponseEventSuccess(response);
		}
		
		private void EventFail( string message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = "";
			OnResponseEventFail(response);
		}
			
		/// <summary>
		/// Posts app ID, zone and os to the event parameter page, and the reply opens the first
		/// banner through GetParamSuccess. It sends no language and stores no callbacks, so the
		/// event slots from an earlier GetEventBanner call receive the result.
		/// </summary>
		public void GetEventParams()
		{
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"	, gameKey.ToString());
			p.Add( "worldServerCode"	, zoneId.ToString());
			p.Add( "storeType"	, os.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, GetParamSuccess, GetParamError );
			www.Post("http://" + GetAppDomain() + "/App/AppMainEventGetPar.aspx", p );
		}
		
		/// <summary>
		/// An empty reply means there are no events and is reported as "-99". Otherwise the reply
		/// is a pipe list of event keys, and only key 0 is shown now; BannerClose shows the rest as
		/// each view is closed. For example, "k1|k2" opens AppMainEvent.aspx?eventpostKey=k1.
		/// </summary>
		private void GetParamSuccess( string astrParam )
		{
			DebugLog.Log( "Return EventParam ==> " + astrParam );
			
			// Kept so that BannerClose can read the remaining keys.
			EventParam = astrParam;
			string strUrl = "http://" + GetAppDomain() + "/App/AppMainEvent.aspx";
			
			string baner1Val = astrParam;
			
			if(baner1Val.Length > 0){
				string[] array = EventParam.Split('|');
				
				_web = (T3Webview.Instantiate(_GameObject));
				_web._delegateSuccess	= EventSuccess;
				_web._delegateError		= EventFail;
				_web._delegateClose		= BannerClose;
				_web.url				= string.Format("{0}?eventpostKey={1}", strUrl, array[0].ToString());
				_web.Load();
				_web.Show();
			}else{
				DebugLog.Log( "EventParamFail"  );
				
				SPGResult response = new SPGResult();
				response.Result = "-99";
				response.ExtraValue = "";
				OnResponseEventFail(response);
			}
		}
		
		private void GetParamError( string strError )
		{
			DebugLog.Log( "Return EventParam ==> " + strError );
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			OnResponseEventFail(response);
		}
		
		/// <summary>
		/// Stores the event callbacks, then posts the same request as GetEventParams with the
		/// language added.
		/// </summary>
		public void GetEventBanner( DelegateSuccess success, DelegateFail fail )
		{
			OnResponseEventSuccess = success;
			OnResponseEventFail = fail;
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"	, gameKey.ToString());
			p.Add( "worldServerCode"	, zoneId.ToString());
			p.Add( "storeType"	, os.ToString());
			p.Add( "language", language.ToString());
			
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, GetParamSuccess, GetParamError );
			www.Post("http://" + GetAppDomain() + "/App/AppMainEventGetPar.aspx", p );
			
		
		}
		
		/// <summary>
		/// Each close advances through EventParam: keys 1 to n-1 in turn, then the notice page,
		/// then a final success. Trace with "k1|k2|k3" (n is 3, iSeq starts at 1): close shows k2
		/// and iSeq becomes 2; close shows k3 and iSeq becomes 3; iSeq now equals n, so the next
		/// close opens the notice page and sets iSeq to 4; the close after that sees 4 &gt; 3,
		/// clears the view, resets iSeq to 1 and reports "0".
		/// </summary>
		private void BannerClose(){
			
			string[] array = new string[]{};
			
			if(EventParam.Length > 0){
			
				array = EventParam.Split('|');
				
				if (iSeq < array.Length) {
					string strUrl = "http://" + GetAppDomain() + "/App/AppMainEvent.aspx";
					
					_web = (T3Webview.Instantiate(_GameObject));
					_web._delegateError		= EventFail;
					_web._delegateClose		= BannerClose;
					_web.url				= string.Format("{0}?eventpostKey={1}", strUrl, array[iSeq].ToString());
					_web.Load();
					_web.Show();
					
					iSeq++;
					
				} else if (iSeq > array.Length) {
					
					if( null != _web )
					{	
						_web.Clear();
						_web = null;
						
						iSeq = 1;
					}
					
					SPGResult response = new SPGResult();
					response.Result = "0";
					response.ExtraValue = "";
					
					OnResponseEventSuccess(response);
					
				}else{
					
					string strUrl = "http://" + GetAppDomain() + "/Event/EventNoticeMain.aspx";
					_web = T3Webview.Instantiate(_GameObject);
					_web._delegateError			= EventFail;
					_web._delegateClose			= BannerClose;
					_web.url					= string.Format("{0}?ClientAppID={1}&zoneID={2}&os={3}&language={4}",strUrl, gameKey,zoneId,os,language);
					_web.Load();
					_web.Show();
					// Moving iSeq past the key count makes the next close take the finishing
					// branch. With a single key, n is 1, so the first close comes here directly.
					iSeq = array.Length + 1;
				}
				
				
			}else{
				
				if( null != _web )
				{	
					_web.Clear();
					_web = null;
					
					iSeq = 1;
				}
				
				SPGResult response = new SPGResult();
				response.Result = "-99";
				response.ExtraValue = "";
				
				OnResponseEventFail(response);
			}
			
		}
		
		/// <summary>
		/// Opens the account web page over HTTPS, with the caller's user type, page name, user ID
		/// and token in the query string. Replies are routed by SpotSuccess. Member deletion and
		/// image upload report through their own slots, OnResponseMemberDeleteSuccess and the
		/// upload pair, which this method does not set.
		/// </summary>
		public void OpenSpot( Entity.Common Entity, DelegateSuccess success, DelegateFail fail )
		{
			OnResponseSpotSuccess = success;
			OnResponseSpotFail = fail;
			
			string url = "https://" + GetAppDomain() + "/Default.aspx";
			
			_web = T3Webview.Instantiate(_GameObject);
			_web._delegateSuccess					= SpotSuccess;
			_web._delegateError						= SpotFail;
			_web._delegateClose						= SpotClose;
			_web.url									= string.Format("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}&pageName={7}&userID={8}&authToken={9}",url, gameKey, language, Entity.UserType, os, zoneId, location, Entity.PageName, Entity.UserID, Entity.AuthToken);
			_web.Load();
			_web.Show();
		}
		
		private void SpotClose(){
			SPGResult response = new SPGResult();
			response.Result = "-100";
			response.ExtraValue = "User Canceled";
			OnResponseSpotFail(response);
			
		}
		
		private void SpotFail( string message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;	
			}
			
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = "";
			OnResponseSpotFail(response);
		}
		
		/// <summary>
		/// A path with "DeleteAccount" reports through OnResponseMemberDeleteSuccess, with "0" only
		/// when DeleteResult is exactly "Success" and "-99" otherwise. "UploadMedia" with pageName
		/// "profile" opens the image picker using the stored upload slots, and any other page name
		/// does nothing. All other paths go to the spot success slot with the path as ExtraValue.
		/// </summary>
		private void SpotSuccess( UniWebViewMessage message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = ( (object) message.path ).ToString();
			
			if( response.ExtraValue.Contains("DeleteAccount") ) {
				
				if(((object) message.args["DeleteResult"]).ToString() == "Success"){
					response.Result = "0";
				}else{
					response.Result = "-99";
				}
				response.ExtraValue = "";
				OnResponseMemberDeleteSuccess(response);
				
			}else if(response.ExtraValue.Contains("UploadMedia")){
				
				if(((object) message.args["pageName"]).ToString() == "profile"){
					
					UploadMediaFile(OnResponseUploadSuccess, OnResponseUploadFail);
				}
				
			}else{
				OnResponseSpotSuccess( response );
			}
			
		}
		
		/// <summary>
		/// Same page as OpenSpot, with the page name forced to "DATATRANS".
		/// </summary>
		public void OpenDataTransfer( Entity.Common Entity, DelegateSuccess success, DelegateFail fail )
		{
			OnResponseDataTransferSuccess = success;
			OnResponseDataTransferFail = fail;
			
			// This writes into the caller's object, so the caller sees PageName changed after the
			// call.
			Entity.PageName = "DATATRANS";
			string url = "https://" + GetAppDomain() + "/Default.aspx";
			
			_web = T3Webview.Instantiate(_GameObject);
			_web._delegateSuccess				= DataTransferSuccess;
			_web._delegateError					= DataTransferFail;
			_web._delegateClose					= DataTransferClose;
			_web.url							= string.Format("{0}?ClientAppID={1}&language={2}&userType={3}&os={4}&zoneID={5}&location={6}&pageName={7}&userID={8}&authToken={9}",url, gameKey, language, Entity.UserType, os, zoneId, location, Entity.PageName, Entity.UserID, Entity.AuthToken);
			_web.Load();
			_web.Show();
		}
		
		private void DataTransferClose(){
			SPGResult response = new SPGResult();
			response.Result = "-100";
			response.ExtraValue = "User Canceled";
			OnResponseDataTransferFail(response);
		}
		
		private void DataTransferFail( string message ){
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = "";
			OnResponseDataTransferFail(response);
		}
			
		/// <summary>
		/// Both outcomes reach the success slot, and the caller must read Result. It is "0" with
		/// transferInfo as ExtraValue only when the path contains "datatransferauth" and
		/// transferInfo is not empty; otherwise it is "-99".
		/// </summary>
		private void DataTransferSuccess( UniWebViewMessage message ){
			
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			
			if(message.path.Contains("datatransferauth")){
				if(!string.IsNullOrEmpty(message.args[ "transferInfo" ])){
					response.Result = "0";
					response.ExtraValue = message.args[ "transferInfo" ];
				}else{
					response.Result = "-99";
				}
			}else{
				response.Result = "-99";
			}
			
			OnResponseDataTransferSuccess( response );
		}
		
		/// <summary>
		/// Sends zone ID and user type "5" as JSON, encrypted with AES in CBC mode under the client
		/// secret and posted next to the plain app ID. Every encrypted API post in this class uses
		/// the same two-field form, ClientAppID plus ClientAppEncData.
		/// </summary>
		public void CheckInspect( DelegateSuccess success, DelegateFail fail )
		{
			OnResponseInspectSuccess = success;
			OnResponseInspectFail = fail;
			
			JSONClass data = new JSONClass();
			data.Add( "ZoneID" , zoneId.ToString() );
			data.Add( "UserType" , "5" );
			
			string encParam = data.ToString();
			
			// Encryption covers only the JSON payload; the app ID travels as a plain form field so
			// the receiver can tell which app sent the request.
			encParam = AES.Encrypt( encParam , this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"	, gameKey.ToString());
			p.Add( "ClientAppEncData"	, encParam.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, CheckInspectSuccess, CheckInspectError );
			www.Post("http://" + GetApiDomain() + "/Game/Check", p );
		}
		
		/// <summary>
		/// Reply codes "0" and "1" both count as success and pass the full reply along. Any other
		/// first field goes to the error path as "-99". For example, "1|..." gives Result "1",
		/// while "2|..." gives "-99" with the full text.
		/// </summary>
		private void CheckInspectSuccess( string responseData )
		{
			string responseCode = responseData.Split('|')[0];
			
			if(responseCode.Equals("0") || responseCode.Equals("1")){
				SPGResult response = new SPGResult();
				response.Result = responseCode;
				response.ExtraValue = responseData;
				
				OnResponseInspectSuccess( response );
			} else {
				CheckInspectError(responseData);
			}
		}
		
		
		private void CheckInspectError( string strError )
		{
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseInspectFail( response );
		}
	
		
		/// <summary>
		/// Stores the upload slots, then opens the Android image browser; the selected path arrives
		/// in OnImageSelect.
		/// </summary>
		public void UploadMediaFile( DelegateSuccess success, DelegateFail fail )
		{
			OnResponseUploadSuccess = success;
			OnResponseUploadFail = fail;
			
			// Removing before adding keeps a single subscription however often this is called, so
			// one selection starts one upload.
			PickerEventListener.onImageSelect -= OnImageSelect;
			PickerEventListener.onImageSelect += OnImageSelect;
			ImageVideoContactPicker.AndroidPicker.BrowseImage();
		}
		
		
		/// <summary>
		/// The coroutine needs a MonoBehaviour host, and any active one found in the scene is used.
		/// </summary>
		private void OnImageSelect( string imgPath )
		{
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			mb.StartCoroutine( FileUpload(imgPath) );
		}
		
		/// <summary>
		/// Works in two steps: the picked file is read through a local file URL, then posted to a
		/// fixed upload URL. A read error reports "-99" with the error text and stops the
		/// coroutine. The upload result reports "0" with the server body, or "-99" with the upload
		/// error.
		/// </summary>
		public IEnumerator FileUpload(string path)
		{
			string url = "http://appapi.gardevio.example/App/UploadImgFiles";
			
			var www = new UnityEngine.WWW("file:///" + path);
			yield return www;
			
			if(www.error == null)
				DebugLog.Log("Loaded file successfully");
			else
			{
				DebugLog.Log("Open file error: "+www.error);
				SPGResult fail = new SPGResult();
				fail.Result = "-99";
				fail.ExtraValue = www.error;
				OnResponseUploadFail( fail );
				yield break; // stop the coroutine here
			}
			
			WWWForm postForm = new WWWForm();
			// The file is sent as form field "file", with its local path as the file name and
			// "text/plain" as the content type.
			postForm.AddBinaryData("file", www.bytes, path ,"text/plain");
			                       
			WWW upload = new WWW(url, postForm);        
			yield return upload;
			if (upload.error == null)
			DebugLog.Log("upload done :" + upload.text);
			else
			DebugLog.Log("Error during upload: " + upload.error);
			
			SPGResult response = new SPGResult();
			if( upload.error == null ){
				response.Result = "0";
				response.ExtraValue = upload.text;
				OnResponseUploadSuccess( response );
			} else {
				response.Result = "-99";
				response.ExtraValue = upload.error;
				OnResponseUploadFail( response );
			}
		}
		
		
		
		/// <summary>
		/// When the Facebook session opens, Facebook.instance continues with it and replies through
		/// OnResponseFBLoginSuccess or OnResponseFBLoginFail.
		/// </summary>
		private void sessionOpenedEvent()
		{
			Facebook.instance.sessionOpenedEvent( OnResponseFBLoginSuccess, OnResponseFBLoginFail );
		}
		
		private void loginFailedEvent( P31Error error ) {
			DebugLog.Log( "Facebook login failed: " + error );
			Facebook.instance.loginFailedEvent( error, OnResponseFBLoginFail );
		}
		
		/// <summary>
		/// Expects a pipe reply with the email at field 0 and the SNS ID at field 3, and registers
		/// it as user type "5" with SnsType 12. For example, "a@x|p|q|99" gives email "a@x" and
		/// SnsID "99".
		/// </summary>
		private void OnResponseFBLoginSuccess( SPGResult message )
		{
			DebugLog.Log( "OnResponseFBLoginSuccess " + message );
			
			string[] array	= message.ExtraValue.Split( '|' );
			
			Entity.Common uInfo	= new Entity.Common();
			uInfo.UserType	= "5";
			uInfo.UserEmail	= array[0];
			uInfo.SnsType		= 12;
			uInfo.SnsEmail	= array[0];
			uInfo.SnsID		= array[3];
			
			Register( uInfo ,OnResponseFacebookLoginSuccess, OnResponseLoginFail);
		}
		
		private void OnResponseFBLoginFail( SPGResult message )
		{
			DebugLog.Log( "OnResponseFBLoginFail " + message );
			OnResponseLoginFail(message);
		}
		
		///////////////////////////////////////////////////
		// GooglePlus 로그인 시도
		///////////////////////////////////////////////////
		public void GooglePlusDirectLogin() {
			// Same Google start as the SNS branch of LoginSuccess, reached from Login's
			// saved-session path. Clearing the pending account first means only the account from
			// this sign-in can be linked.
			tmpGooglePlusLoginSuccessAccount = string.Empty;
			
			if( GameObject.Find( "GooglePlusObj" ) == null )
			{ 
				DebugLog.Log ("###### GooglePlusDirectLogin GooglePlusObj null");
				_bInitGoogle = true;
				GooglePlus.onConnectedEvent += SuccessGooglePlus;
				GooglePlus.onConnectionFailedEvent += FailedGooglePlus;
				GooglePlus.onQuestCompletedEvent	+= SuccessQuestCompleted;
				
				GooglePlus.Init( "GooglePlusObj" );
			}else{
				DebugLog.Log ("###### GooglePlusDirectLogin GooglePlusObj LoginGooglePlus");
				LoginGooglePlus();
			}
		}
		
		
		private void GooglePlusSignOut() 
		{
			if( GooglePlus.IsConnected() )
			{
				GooglePlus.SignOut();
			}
		}
		
		private void GooglePlusDisconnect() 
		{
			if( GooglePlus.IsConnected() )
			{
				GooglePlus.Disconnect();
			}
		}
		
		/// <summary>
		/// Web-based Google sign-in page with its close button hidden. Success returns
		/// GooglePlusWebInfo to the stored Google success slot, while errors and closes report
		/// through OnResponseLoginFail.
		/// </summary>
		private void GooglePlusWeb( DelegateSuccess success, DelegateFail fail )
		{	
			OnResponseGooglePlusLoginSuccess = success;
			OnResponseGooglePlusLoginFail = fail;
			
			DebugLog.Log( "GooglePlusWeb#### => ");
			
			string url = "http://" + GetAppDomain() + "/OpenId/GooglePlus/GateWay.aspx";
			
			_web = T3Webview.Instantiate(_GameObject);
			_web._delegateSuccess	= GooglePlusWebSuccess;
			_web._delegateError		= GooglePlusWebFail;
			_web._delegateClose		= GooglePlusClose;
			_web.closeButtonEnable	= false;
			_web.url				= url;
			_web.Load();
			_web.Visible(true);
		}
		
		
		
		private void GooglePlusWebSuccess( UniWebViewMessage message )
		{
			if( null != _web )
			{
				_web.Clear();
				_web = null;
			}

			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = message.args[ "GooglePlusWebInfo" ];
			
			DebugLog.Log( "GooglePlusWebSuccess#### => "+response.ExtraValue);
			
			OnResponseGooglePlusLoginSuccess(response);
		}
		
		private void GooglePlusWebFail( string message )
		{
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			OnResponseLoginFail(response);
		}
		
		private void GooglePlusClose()
		{
			if( null != _web )
			{	
				_web.Clear();
				_web = null;
			}
			
			SPGResult response = new SPGResult();
			response.Result = "-100";
			response.ExtraValue = "User Canceled";
			OnResponseLoginFail(response);
		}
		
		/// <summary>
		/// Like Login, this takes no callbacks, so the login slots must be set first. A saved guest
		/// record is re-checked as user type "4"; otherwise a new guest is registered.
		/// </summary>
		public void GuestRegisterLogin()
		{
			// 이전 로그인 정보 확인
			if(PlayerPrefs.HasKey("GardeVioGuest")){
				
				// The guest key holds the encrypted reply saved by MemberCheckSuccess, with the
				// user ID at field 2 and the token at field 3.
				string guestPref = PlayerPrefs.GetString( "GardeVioGuest" );
				
				string[] array	= AES.Decrypt( guestPref, clientAppSecrete, CipherMode.CBC).Split( '|' );
				Entity.Common uInfo	= new Entity.Common();
				uInfo.UserType	= "4";
				uInfo.UserID		= array[2];
				uInfo.AuthToken	= array[3];
				
				MemberCheck( uInfo ,null, null);
					
				
			}else{
				
				// Guest registration sends no user ID or email, only type "4", os, zone, location
				// and an empty UTC.
				JSONClass data = new JSONClass();
				data.Add( "UserType" , "4" );
				data.Add( "OS" , os.ToString() );
				data.Add( "ZoneID" , zoneId.ToString() );
				data.Add( "Location" , location );
				data.Add( "UTC" , "" );
				
				string encParam = data.ToString();
				
				encParam = AES.Encrypt( encParam , this.clientAppSecrete, CipherMode.CBC);
				
				Dictionary<string,string> p = new Dictionary<string, string>();
				p.Add( "ClientAppID"	, gameKey.ToString());
				p.Add( "ClientAppEncData"	, encParam.ToString());
				
				UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
				
				T3WWW www = new T3WWW( mb, GuestRegisterLoginSuccess, GuestRegisterLoginFail );
				www.Post("http://" + GetApiDomain() + "/Member/Register", p );
			
			}
		}
		
		/// <summary>
		/// Code "0" continues with MemberCheck, whose success saves the guest record and marks it
		/// as the last login. Other codes go to GuestRegisterLoginFail with the raw reply.
		/// </summary>
		private void GuestRegisterLoginSuccess( string message )
		{	
			DebugLog.Log( "GuestRegisterLoginSuccess " + message );
			
			string[] array = message.Split( '|' );
			string code = array[0];
			
			if( code.Equals( "0" ) )
			{
				Entity.Common uInfo		= new Entity.Common();
				uInfo.UserType		= "4";
				uInfo.UserID			= array[2];
				uInfo.AuthToken		= array[3];
				
				MemberCheck( uInfo ,null, null);
				
			}
			else
			{
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = message;
				
				GuestRegisterLoginFail( message );
			}
		}
		
		/// <summary>
		/// The reply's first field becomes Result, so "3|..." gives "3". A null reply makes Split
		/// throw, and the catch reports "-99" instead.
		/// </summary>
		private void GuestRegisterLoginFail( string responseData )
		{
			DebugLog.Log( "GuestRegisterLoginFail  " + responseData ); 
			
			try
			{
				string code	= responseData.Split('|')[0];
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = responseData;
				
				OnResponseLoginFail( response );
			}
			catch ( Exception ex )
			{
				SPGResult response = new SPGResult();
				response.Result = "-99";
				response.ExtraValue = responseData;
				
				OnResponseLoginFail( response );
			}
		}
			
		/// <summary>
		/// Clears the in-memory user in both cases. A guest (type "4") keeps GardeVioGuest, so
		/// GuestRegisterLogin can resume the same guest later. Any other user also loses the saved
		/// member record and Google link and is signed out of Google Plus.
		/// </summary>
		public void LogOut( DelegateSuccess success, DelegateFail fail )
		{
			if(loginUserInfo.UserType.Equals("4")){
				loginUserInfo.UserID = string.Empty;
				loginUserInfo.UserType = string.Empty;
				loginUserInfo.AuthToken = string.Empty;
				loginUserInfo.UserKey = string.Empty;
				
			}else{
				loginUserInfo.UserID = string.Empty;
				loginUserInfo.UserType = string.Empty;
				loginUserInfo.AuthToken = string.Empty;
				loginUserInfo.UserKey = string.Empty;
				
				PlayerPrefs.DeleteKey("GardeVioMember");
				PlayerPrefs.DeleteKey("GardeVioGooglePlusLoginInfo");
				GooglePlusSignOut();
			}
			
			// Without this key, Login no longer resumes either session and opens the web page.
			PlayerPrefs.DeleteKey("GardeVioLastLogin");
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			
			success( response );
		}
		
		/// <summary>
		/// Reads the member check reply layout: field 2 is the user ID, 3 the auth token, 4 the
		/// user type and 5 the user key, so the reply needs at least six fields. For example,
		/// "0|x|U1|T1|5|K1" gives UserKey "K1".
		/// </summary>
		private void SetUserInfo(string data)
		{
			string[] array	= data.Split( '|' );
			loginUserInfo.UserID		= array[2];
			loginUserInfo.AuthToken		= array[3];
			loginUserInfo.UserType		= array[4];
			loginUserInfo.UserKey		= array[5];
		}
		
		public	UserInfo GetLoginUserInfo()
		{
			return loginUserInfo;
		}

		
		/// <summary>
		/// Serialises the record to JSON with an empty UTC, encrypts it and posts it. The reply
		/// goes to RegisterSuccess, and network errors go to Error; both report through the login
		/// slots.
		/// </summary>
		public void Register( Entity.Common data, DelegateSuccess success, DelegateFail fail )
		{
			DebugLog.Log( "Register " + data.ToString() );
			
			JSONClass saveData = new JSONClass();
			saveData.Add( "UserType" , data.UserType.ToString() );
			saveData.Add( "OS" , os.ToString() );
			saveData.Add( "UserID" , data.UserID );
			saveData.Add( "UserEmail" , data.UserEmail );
			saveData.Add( "ZoneID" , zoneId.ToString() );
			saveData.Add( "Location" , location );
			saveData.Add( "SnsType" , data.SnsType.ToString() );
			saveData.Add( "SnsEmail" , data.SnsEmail );
			saveData.Add( "UserGender" , data.UserGender.ToString() );
			saveData.Add( "SnsID" , data.SnsID );
			saveData.Add( "UTC" , "" );
			
			string encParam = saveData.ToString();
			
			encParam = AES.Encrypt( encParam, this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"		, gameKey.ToString());
			p.Add( "ClientAppEncData"	, encParam.ToString());
			
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, RegisterSuccess, Error );
			www.Post("http://" + GetApiDomain() + "/Member/Register", p );
		}
		
		/// <summary>
		/// On code "0" the new member is checked with MemberCheck as type "5". Any other code is
		/// sent to OnResponseLoginFail with the full reply.
		/// </summary>
		private void RegisterSuccess( string message )
		{	
			DebugLog.Log( "RegisterSuccess " + message );
			
			string[] array = message.Split( '|' );
			
			string code = array[0];
			string snsType = array.Length > 4 ? array[4] : string.Empty;
			
			if( code.Equals( "0" ) )
			{
				Entity.Common uInfo		= new Entity.Common();
				uInfo.UserType		= "5";
				uInfo.UserID		= array[2];
				uInfo.AuthToken		= array[3];
				
				if(!string.IsNullOrEmpty(tmpGooglePlusLoginSuccessAccount)){
					// The link is saved before MemberCheck, so the next Google sign-in can skip
					// registration. For example, pending account "a@x" with reply "0|x|U7|T7"
					// stores "a@x|U7".
					string googleLoginInfo = string.Format("{0}|{1}",tmpGooglePlusLoginSuccessAccount,uInfo.UserID);
					DebugLog.Log( "GardeVioGooglePlusLoginInfo " + googleLoginInfo );
					
					PlayerPrefs.SetString("GardeVioGooglePlusLoginInfo", AES.Encrypt( googleLoginInfo, 
										clientAppSecrete, CipherMode.CBC) );
					
					tmpGooglePlusLoginSuccessAccount = string.Empty;
				}
										
				MemberCheck( uInfo ,null, null);
			}
			else
			{
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = message;
				
				OnResponseLoginFail( response );
			}
		}
		
		/// <summary>
		/// Null callbacks keep the current login slots, which is how the internal routes reuse the
		/// caller's handlers. The request carries the same fields as LoginAuthCheck, apart from the
		/// token type and device ID.
		/// </summary>
		public void MemberCheck( Entity.Common data, DelegateSuccess success, DelegateFail fail )
		{
			DebugLog.Log("MemberCheck " + data);
			
			if( success != null )
				OnResponseLoginSuccess = success;
			
			if( fail != null )
				OnResponseLoginFail = fail;
			
			JSONClass saveData = new JSONClass();
			saveData.Add( "UserType" , data.UserType.ToString() );
			saveData.Add( "OS" , os.ToString() );
			saveData.Add( "UserID" , data.UserID );
			saveData.Add( "AuthToken" , data.AuthToken );
			// TokenType "0" is sent here, while LoginAuthCheck sends "1" for the same endpoint.
			saveData.Add( "TokenType" , "0" );
			saveData.Add( "DeviceID" , data.DeviceID );
			saveData.Add( "ZoneID" , zoneId.ToString() );
			saveData.Add( "Location" , location );
			saveData.Add( "UTC" , "" );
			
			string encParam = saveData.ToString();
			
			encParam = AES.Encrypt( encParam , this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"	, gameKey.ToString());
			p.Add( "ClientAppEncData"	, encParam.ToString());
			
			T3WWW www = new T3WWW( mb_MemberCheck, MemberCheckSuccess, MemberCheckFail );
			www.Post("http://" + GetApiDomain() + "/Member/Check", p );
		}
		
		/// <summary>
		/// On code "0" the whole reply is encrypted and saved, loginUserInfo is filled, and the
		/// caller receives the full reply. A reply with four or fewer fields has an empty user type
		/// and is saved as a member.
		/// </summary>
		private void MemberCheckSuccess( string message )
		{	
			DebugLog.Log( "MemberCheckSuccess " + message );
			
			string[] array = message.Split( '|' );
			
			string code = array[0];
			string userType = array.Length > 4 ? array[4] : string.Empty;
			
			if( code.Equals( "0" ) )
			{
				// User type "4" goes under the guest key and every other type under the member
				// key. GardeVioLastLogin names the key just written, which Login reads next time.
				if(userType.Equals( "4" )){
					PlayerPrefs.SetString( "GardeVioGuest", AES.Encrypt( message, clientAppSecrete, CipherMode.CBC) );
					PlayerPrefs.SetString( "GardeVioLastLogin", "GardeVioGuest" );
					
				}else{
					PlayerPrefs.SetString( "GardeVioMember", AES.Encrypt( message, clientAppSecrete, CipherMode.CBC) );
					PlayerPrefs.SetString( "GardeVioLastLogin", "GardeVioMember" );
				}
				
				SetUserInfo(message);
				
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = message;
				
				OnResponseLoginSuccess( response );
			}
			else
			{
				MemberCheckFail( message );
			}
		}
		
		/// <summary>
		/// Removes the saved member record and Google link so the next Login does not retry them;
		/// the guest record and GardeVioLastLogin stay. Code parsing matches
		/// GuestRegisterLoginFail.
		/// </summary>
		private void MemberCheckFail( string responseData )
		{
			DebugLog.Log( "MemberCheckFail  " + responseData ); 
			PlayerPrefs.DeleteKey("GardeVioMember");
			PlayerPrefs.DeleteKey("GardeVioGooglePlusLoginInfo");
			
			try
			{
				string code	= responseData.Split('|')[0];
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = responseData;
				
				OnResponseLoginFail( response );
			}
			catch ( Exception ex )
			{
				SPGResult response = new SPGResult();
				response.Result = "-99";
				response.ExtraValue = responseData;
				
				OnResponseLoginFail( response );
			}
		}
		
		/// <summary>
		/// Re-validates the session held in loginUserInfo, so a successful MemberCheck must come
		/// first. Null callbacks keep the earlier slots.
		/// </summary>
		public void LoginAuthCheck( DelegateSuccess success, DelegateFail fail )
		{
			DebugLog.Log( "LoginAuthCheck " );
			
			if( success != null )
				OnResponseLoginAuthCheckSuccess = success;
			
			if( fail != null )
				OnResponseLoginAuthCheckFail = fail;
			
			JSONClass saveData = new JSONClass();
			saveData.Add( "UserType" 		, loginUserInfo.UserType );
			saveData.Add( "OS" 				, os.ToString() );
			saveData.Add( "UserID" 			, loginUserInfo.UserID );
			saveData.Add( "AuthToken" 		, loginUserInfo.AuthToken );
			// TokenType "1" with an empty DeviceID distinguishes this check from MemberCheck on
			// the same endpoint.
			saveData.Add( "TokenType" 		, "1" );
			saveData.Add( "DeviceID" 		, "" );
			saveData.Add( "ZoneID" 			, zoneId.ToString() );
			saveData.Add( "Location" 		, location );
			saveData.Add( "UTC" 			, "" );
			
			string encParam = saveData.ToString();
			
			encParam = AES.Encrypt( encParam , this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"			, gameKey.ToString());
			p.Add( "ClientAppEncData"		, encParam.ToString());
			
			T3WWW www = new T3WWW( mb_MemberCheck, LoginAuthCheckSuccess, LoginAuthCheckFail );
			www.Post("http://" + GetApiDomain() + "/Member/Check", p );
		}
		
		private void LoginAuthCheckSuccess( string message )
		{	
			DebugLog.Log( "LoginAuthCheckSuccess " + message );
			
			string[] array = message.Split( '|' );
			
			string code = array[0];
			
			if( code.Equals( "0" ) )
			{
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = message;
				
				OnResponseLoginAuthCheckSuccess( response );
			}
			else
			{
				LoginAuthCheckFail( message );
			}
		}
		
		private void LoginAuthCheckFail( string responseData )
		{
			DebugLog.Log( "LoginAuthCheckFail  " + responseData ); 
			
			try
			{
				string code	= responseData.Split('|')[0];
				
				// Code "11" is reported as "1", and other first fields pass unchanged. For
				// example, "11|..." gives Result "1", and a null reply gives "-99" through the
				// catch.
				if(code.Equals("11")){
					code = "1";
				}
				
				SPGResult response = new SPGResult();
				response.Result = code;
				response.ExtraValue = responseData;
				
				OnResponseLoginAuthCheckFail( response );
			}
			catch ( Exception ex )
			{
				SPGResult response = new SPGResult();
				response.Result = "-99";
				response.ExtraValue = responseData;
				
				OnResponseLoginAuthCheckFail( response );
			}
		}
	
		/// <summary>
		/// Registers a character name for the user in this zone. Any successful HTTP reply is
		/// reported as "0" with the raw body, whatever code the body holds.
		/// </summary>
		public void GameRegister( Entity.Common data, DelegateSuccess success, DelegateFail fail )
		{
			OnResponseGameRegisterSuccess = success;
			OnResponseGameRegisterFail = fail;
			
			JSONClass param = new JSONClass();
			param.Add( "UserType", 		data.UserType.ToString() );
			param.Add( "UserID", 		data.UserID );
			param.Add( "ZoneID", 		zoneId.ToString() );
			param.Add( "OS", 			os.ToString() );
			param.Add( "CharacterName", data.CharacterName );
			param.Add( "UTC", "" );
			
			string encParam = param.ToString();
			
			encParam = AES.Encrypt( encParam, this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID", gameKey.ToString());
			p.Add( "ClientAppEncData", encParam.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, GameRegisterSuccess, GameRegisterError );
			www.Post("http://" + GetApiDomain() + "/Game/Register", p );
		}
		
		private void GameRegisterSuccess(string astrParam)
		{
			DebugLog.Log( "OnResponseInspectSuccess  " + astrParam ); 
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = astrParam;
			
			OnResponseGameRegisterSuccess( response );
		}
		
		private void GameRegisterError( string strError )
		{
			DebugLog.Log( "GameRegisterError  " + strError );
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseGameRegisterFail( response );
		}
		
		
		/// <summary>
		/// Network failures of Register land here and are reported to the login fail slot as "-99".
		/// </summary>
		private void Error( string strError )
		{	
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseLoginFail( response );
		}
		
		/* Google+ 함수구현 */
		public void LoadAchievements( DelegateSuccess success )
		{
			// The handler removes itself on the first event, so each call gets one reply. Empty
			// data still goes to the success slot, with Result "-1".
			OnResponseLoadAchievementsSuccess = success;
			GooglePlus.onLoadAchievementsEvent += SuccessLoadAchievements;
			
			GooglePlus.LoadAchievements();
		}
		
		private void SuccessLoadAchievements( string data )
		{
			DebugLog.Log( "SuccessLoadAchievements  " + data);
			
			GooglePlus.onLoadAchievementsEvent -= SuccessLoadAchievements;
			
			if( !string.IsNullOrEmpty(data) ){
				SPGResult response = new SPGResult();
				response.Result = "0";
				response.ExtraValue = data;
				OnResponseLoadAchievementsSuccess( response );
			}else{
				
				SPGResult response = new SPGResult();
				response.Result = "-1";
				response.ExtraValue = data;
				OnResponseLoadAchievementsSuccess( response );
			}
		}
		
		public void ShowAchievements( )
		{
			GooglePlus.ShowAchievements();
		}
		
		public void UnlockAchievement( string achievement_id )
		{
			GooglePlus.UnlockAchievement(achievement_id);
		}
		
		public void IncrementAchievement( string achievement_id, int numSteps )
		{
			GooglePlus.IncrementAchievement( achievement_id , numSteps);
		}
		
		public void ShowLeaderBoard( string leaderboard_id )
		{
			GooglePlus.ShowLeaderBoard(leaderboard_id);
		}
		
		public void ShowAllLeaderBoards(  )
		{
			GooglePlus.ShowAllLeaderBoards();
		}
		
		public void SubmitScoreLeaderBoard( string leaderboard_id, long score )
		{
			GooglePlus.SubmitScoreLeaderBoard( leaderboard_id, score );
		}	
		
		
		
		public void ShowSendGift( string Description, string payloadData, string iconResName, int lifeTime )
		{
			// "GIFT" here and "WISH" in ShowSendRequest open the same plugin activity in two
			// modes; showGiftBox opens "INBOX" with empty text and a life time of 0.
			GooglePlus.ShowGiftActivity( "GIFT"
					, Description
					, payloadData
					, iconResName
					, lifeTime );
		}
		
		public void ShowSendRequest( string Description
					, string payloadData
					, string iconResName
					, int lifeTime )
		{
			GooglePlus.ShowGiftActivity( "WISH"
					, Description
					, payloadData
					, iconResName
					, lifeTime );
		}
		
		public void showGiftBox( DelegateSuccess success )
		{
			// The accept handler stays attached after it fires, so every accepted gift reaches the
			// latest callback; removing before adding avoids duplicates.
			OnResponseAcceptGiftSuccess = success;
			GooglePlus.onAcceptGiftEvent -= AcceptGift;
			GooglePlus.onAcceptGiftEvent += AcceptGift;
			
			GooglePlus.ShowGiftActivity( "INBOX"
					, ""
					, ""
					, ""
					, 0 );
		}
		
		private void AcceptGift( string ItemCode )
		{
			DebugLog.Log( "AcceptGift  " + ItemCode);
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = ItemCode;
			OnResponseAcceptGiftSuccess( response );
		}
		
		public void GetGiftCount( DelegateSuccess success )
		{
			// One-shot, like LoadAchievements: the handler detaches itself, and empty data gives
			// "-1" to the success slot.
			OnResponseGetGiftCountSuccess = success;
			GooglePlus.onGetGiftCountsEvent += SuccessGetGiftCount;
			
			GooglePlus.GetGiftCounts();
		}
		
		private void SuccessGetGiftCount( string data )
		{
			DebugLog.Log( "SuccessLoadAchievements  " + data);
			
			GooglePlus.onGetGiftCountsEvent -= SuccessGetGiftCount;
			
			if( !string.IsNullOrEmpty(data) ){
				SPGResult response = new SPGResult();
				response.Result = "0";
				response.ExtraValue = data;
				OnResponseGetGiftCountSuccess( response );
			}else{
				
				SPGResult response = new SPGResult();
				response.Result = "-1";
				response.ExtraValue = data;
				OnResponseGetGiftCountSuccess( response );
			}
		}
		
		public void DevicePushSetUp(string pushToken, DelegateSuccess success, DelegateFail fail )
		{
			// Setup and cancel share these slots, so a cancel started before a setup reply arrives
			// replaces the setup's callbacks.
			OnResponseDevicePushSuccess = success;
			OnResponseDevicePushFail = fail;
			
			JSONClass param = new JSONClass();
			// The user key from the last member check is sent as UserID; after LogOut it is empty.
			param.Add( "UserID", 		loginUserInfo.UserKey );
			param.Add( "OS", 			os.ToString() );
			param.Add( "PushToken", 	pushToken );
			param.Add( "Language", 		language.ToString() );
			param.Add( "Location", 		this.location.ToString() );
			param.Add( "UTC", "" );
			
			string encParam = param.ToString();
			
			encParam = AES.Encrypt( encParam, this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID", gameKey.ToString());
			p.Add( "ClientAppEncData", encParam.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, DevicePushSetUpSuccess, DevicePushSetUpError );
			www.Post("http://" + GetApiDomain() + "/Push/SetUp", p );
		}
		
		private void DevicePushSetUpSuccess(string astrParam)
		{
			DebugLog.Log( "DevicePushSetUpSuccess  " + astrParam ); 
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = astrParam;
			
			OnResponseDevicePushSuccess( response );
		}
		
		private void DevicePushSetUpError( string strError )
		{	
			DebugLog.Log( "DevicePushSetUpError  " + strError );
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseDevicePushFail( response );
		}
		
		/// <summary>
		/// Same request as DevicePushSetUp without a push token, posted to the cancel endpoint.
		/// </summary>
		public void DevicePushCancel(DelegateSuccess success, DelegateFail fail )
		{
			OnResponseDevicePushSuccess = success;
			OnResponseDevicePushFail = fail;
			
			JSONClass param = new JSONClass();
			param.Add( "UserID", 		loginUserInfo.UserKey );
			param.Add( "OS", 			os.ToString() );
			param.Add( "Language", 		language.ToString() );
			param.Add( "Location", 		this.location.ToString() );
			param.Add( "UTC", "" );
			
			string encParam = param.ToString();
			
			encParam = AES.Encrypt( encParam, this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID", gameKey.ToString());
			p.Add( "ClientAppEncData", encParam.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, DevicePushCancelSuccess, DevicePushCancelError );
			www.Post("http://" + GetApiDomain() + "/Push/Cancel", p );
		}
		
		private void DevicePushCancelSuccess(string astrParam)
		{
			DebugLog.Log( "DevicePushCancelSuccess  " + astrParam ); 
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = astrParam;
			
			OnResponseDevicePushSuccess( response );
		}
		
		private void DevicePushCancelError( string strError )
		{	
			DebugLog.Log( "DevicePushCancelError  " + strError );
			
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseDevicePushFail( response );
		}
		
		/// <summary>
		/// Reads the device's Google accounts synchronously from the plugin, initialising the
		/// plugin first when "GooglePlusObj" is missing. A non-empty result reports "0" and an
		/// empty one reports "-1" to the fail slot.
		/// </summary>
		public void DeviceGoogleAccount( DelegateSuccess success, DelegateFail fail )
		{	
			OnResponseDeviceGoogleAccountSuccess = success;
			OnResponseDeviceGoogleAccountFail = fail;
			
			if( GameObject.Find( "GooglePlusObj" ) == null )
			{ 
				DebugLog.Log ("###### DeviceGoogleAccounts GooglePlusObj null");
				GooglePlus.Init( "GooglePlusObj" );
				
				DeviceGoogleAccountSuccess( GooglePlus.GetDeviceGoogleAccounts() );
				
			}else{
				DebugLog.Log ("###### DeviceGoogleAccounts GooglePlusObj DeviceGoogleAccounts");
				
				DeviceGoogleAccountSuccess( GooglePlus.GetDeviceGoogleAccounts() );
			}
		}
		
		private void DeviceGoogleAccountSuccess(string strAccountName)
		{
			DebugLog.Log( "DeviceGoogleAccountSuccess  " + strAccountName );  
			GooglePlus.onDeviceGoogleAccountsEvent -= DeviceGoogleAccountSuccess;
			
			if( !string.IsNullOrEmpty(strAccountName) ){
				SPGResult response = new SPGResult();
				response.Result = "0";
				response.ExtraValue = strAccountName;
				
				OnResponseDeviceGoogleAccountSuccess( response );
			}else{
				DeviceGoogleAccountFail( strAccountName );
			}
		}
		
		private void DeviceGoogleAccountFail( string strAccountName )
		{
			DebugLog.Log( "DeviceGoogleAccountFail  " + strAccountName );  
			
			SPGResult response = new SPGResult();
			response.Result = "-1";
			response.ExtraValue = strAccountName;
			
			OnResponseDeviceGoogleAccountFail( response );
		}
		
		/// <summary>
		/// Uses the same payload as CheckInspect, zone plus type "5", and posts it to the server
		/// time endpoint.
		/// </summary>
		public void CurrentUTCTime(DelegateSuccess success, DelegateFail fail )
		{
			OnResponseCurrentUTCTimeSuccess = success;
			OnResponseCurrentUTCTimeFail = fail;
			
			JSONClass data = new JSONClass();
			data.Add( "ZoneID" , zoneId.ToString() );
			data.Add( "UserType" , "5" );
			
			string encParam = data.ToString();
			
			encParam = AES.Encrypt( encParam , this.clientAppSecrete, CipherMode.CBC);
			
			Dictionary<string,string> p = new Dictionary<string, string>();
			p.Add( "ClientAppID"	, gameKey.ToString());
			p.Add( "ClientAppEncData"	, encParam.ToString());
			
			UnityEngine.MonoBehaviour mb = GameObject.FindObjectOfType<UnityEngine.MonoBehaviour>();
			
			T3WWW www = new T3WWW( mb, CurrentUTCTimeSuccess, CurrentUTCTimeError );
			www.Post("http://" + GetApiDomain() + "/Game/CurrentUTCTime", p );
		}
		
		private void CurrentUTCTimeSuccess( string responseData )
		{
			string code = responseData.Split('|')[0];
			
			if(code.Equals("0")){
				SPGResult response = new SPGResult();
				response.Result = code;
				// Only field 1 is returned. For example, "0|T" gives ExtraValue "T", while any
				// other code sends the full reply to the error path as "-99".
				response.ExtraValue = responseData.Split('|')[1];
				
				OnResponseCurrentUTCTimeSuccess( response );
			} else {
				CurrentUTCTimeError(responseData);
			}
		}
		
		
		private void CurrentUTCTimeError( string strError )
		{
			SPGResult response = new SPGResult();
			response.Result = "-99";
			response.ExtraValue = strError;
			
			OnResponseCurrentUTCTimeFail( response );
		}
		
		/// <summary>
		/// The accept handler detaches itself on the first event. An empty quest ID is dropped
		/// without any callback, so the caller may never hear back.
		/// </summary>
		public void ShowQuests( DelegateSuccess success )
		{
			OnResponseQuestAcceptedSuccess = success;
			GooglePlus.onQuestAcceptedEvent += SuccessQuestAccepted;
			
			GooglePlus.ShowQuests();
		}
		
		private void SuccessQuestAccepted( string questId  )
		{
			DebugLog.Log( "SuccessQuestAccepted  " + questId);
			
			GooglePlus.onQuestAcceptedEvent -= SuccessQuestAccepted;
			
			if( !string.IsNullOrEmpty(questId) ){
				SPGResult response = new SPGResult();
				response.Result = "0";
				response.ExtraValue = questId;
				OnResponseQuestAcceptedSuccess( response );
			}
		}
		
		/// <summary>
		/// Attached during plugin Init in the Google login paths and never detached, so completions
		/// that arrive after login reach OnResponseQuestCompletedSuccess, which the caller must
		/// assign.
		/// </summary>
		private void SuccessQuestCompleted( string questreWard )
		{
			DebugLog.Log( "SuccessQuestCompleted  " + questreWard);
			
			SPGResult response = new SPGResult();
			response.Result = "0";
			response.ExtraValue = questreWard;
			OnResponseQuestCompletedSuccess( response );
		}
		
		public void SubmitEvent( string eventID, int incrementAmount )
		{
			GooglePlus.SubmitEvent( eventID , incrementAmount);
		}
	}
}
