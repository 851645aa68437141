/*
 * Runs a Facebook login through FacebookCombo and turns the profile it then fetches into a
 * LORVEVIKResult for the caller. FacebookLogin starts the read-permission login.
 * sessionOpenedEvent or loginFailedEvent is then called with the callbacks to use, and on success
 * a Graph request for "me" ends in completionMyinfoHandler. The callbacks live on the shared
 * singleton, so each call replaces the ones stored earlier.
 */
using System;
using SimpleJSON;
using Prime31;

namespace GardeVio
{
	public class Facebook
	{
		
		/// <summary>
		/// Created on the first read of instance and reused after that.
		/// </summary>
		private static Facebook _instance = null;
		
		// Return instance
		public static Facebook instance {       
			get {
				if (_instance == null) { 
					_instance = new Facebook ();
				}
				return _instance;
			}
		}
		
		#region DelegateClass
		public delegate void DelegateSuccess (LORVEVIKResult message);
	
		public delegate void DelegateFail (LORVEVIKResult message);
		
		public DelegateSuccess OnResponseFBLoginSuccess = null;
		public DelegateFail OnResponseFBLoginFail = null;
		
		#endregion
		
		public void init(int gameKey, string userId, string publicKey, bool isLoging) {  
		}
		
		public void FacebookLogin () {
			
			DebugLog.Log("Login#### => ");
			string[] permissions = new string[] { "email", "public_profile", "user_friends", "read_friendlists" };
			
			FacebookCombo.init();
			FacebookCombo.loginWithReadPermissions(permissions);
			
		}
		
		#region Facebook Listener
		/// <summary>
		/// Both callbacks are stored before the Graph request starts, because
		/// completionMyinfoHandler reads them from the fields rather than taking them as arguments.
		/// </summary>
		public void sessionOpenedEvent (DelegateSuccess success, DelegateFail fail) {  
			this.OnResponseFBLoginSuccess = success;
			this.OnResponseFBLoginFail = fail;
			
			DebugLog.Log("Successfully logged in to Facebook");
			Prime31.Facebook.instance.graphRequest("me", completionMyinfoHandler);
		}
		
		/// <summary>
		/// Reports code -100 with the text "User Canceled", whatever error holds.
		/// </summary>
		public void loginFailedEvent (P31Error error , DelegateFail fail) {
			this.OnResponseFBLoginFail = fail;
			DebugLog.Log("loginFailedEvent start## ");
			

			LORVEVIKResult resultFb			= new LORVEVIKResult ();        
			resultFb.Result				= "-100";
			resultFb.ExtraValue 		= "User Canceled";
			this.OnResponseFBLoginFail(resultFb);
		}
		
		/// <summary>
		/// A non-null error gives code -99 with no ExtraValue. Otherwise Result is "0" and
		/// ExtraValue is email|name|gender|id|imageUrl. For example, the name "A B" becomes "AB",
		/// and the gender "Male" gives 1. "female" gives 2, and any other or empty gender gives 0.
		/// </summary>
		public void completionMyinfoHandler (string error, object result) {
			
			LORVEVIKResult resultFb			= new LORVEVIKResult ();
			if(error != null){
				resultFb.Result				= "-99";
				DebugLog.Log("error## "+resultFb.Result);
				this.OnResponseFBLoginFail(resultFb);
			}
			else{
				DebugLog.Log("jnode#### start");
				var jNode		= JSONNode.Parse (result.ToString());
				string tempUrl 	= @"https://graph.facebook.com/{0}/picture?type=large";
				
				string email	= jNode["email"].Value;
				string name		= jNode["name"].Value;
				string gender	= jNode["gender"].Value;
				string id		= jNode["id"].Value;
				string imageUrl	= string.Format(tempUrl, id);
				int intGender	= 0;
				
				if (!string.IsNullOrEmpty (name))
				{
					name	= name.Replace (" ", "");
				}
				
				if (!string.IsNullOrEmpty (gender))
				{
					if (gender.ToLower() == "male") {
						intGender	= 1;
					}
					else if (gender.ToLower() == "female") {
						intGender	= 2;
					}
					else{
						intGender	= 0;
					}
				}
				resultFb.Result		= "0";
				resultFb.ExtraValue	= string.Format("{0}|{1}|{2}|{3}|{4}", email, name, intGender, id, imageUrl);
				DebugLog.Log("result#### "+resultFb.Result + "|" +resultFb.ExtraValue);
				DebugLog.Log("jnode#### end");
				// Logs out of FacebookCombo before the result is handed to the success callback.
				FacebookCombo.logout();
				OnResponseFBLoginSuccess(resultFb);
			}
		}
		#endregion
	}
}
