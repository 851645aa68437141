/*
 * Holds four user strings, UserID, UserType, AuthToken and UserKey, each starting as string.Empty.
 * The setters store any value, null included, without checks.
 */
namespace GardeVio.Entity
{
	public class UserInfo
	{
		public UserInfo() {
			UserID		= string.Empty;
			UserType	= string.Empty;
			AuthToken	= string.Empty;
			UserKey		= string.Empty;
		}
		
		string _UserID;
		public string UserID {
			get { return _UserID; }
			set { _UserID = value; }
		}
		string _UserType;
		public string UserType {
			get { return _UserType; }
			set { _UserType = value; }
		}
		string _AuthToken;
		public string AuthToken {
			get { return _AuthToken; }
			set { _AuthToken = value; }
		}
		string _UserKey;
		public string UserKey {
			get { return _UserKey; }
			set { _UserKey = value; }
		}
	}
}
