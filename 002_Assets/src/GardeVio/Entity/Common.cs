/*
 * Carries one flat set of request parameters: forty properties, each backed by a private field
 * with a plain getter and setter that neither check nor convert values. The constructor gives
 * every property a starting value, so a fresh instance has no null strings. A caller that assigns
 * null or an out-of-range number keeps it as given. Some number-like values, such as OS, ZoneID,
 * Amount and ItemNo, are strings, while UserCash, ItemCount and GoodKind are ints.
 */
namespace GardeVio.Entity
{
	public class Common
	{
		public Common ()
		{
			GameKey = 0;
			UserID = string.Empty;
			UserEmail = string.Empty ;
			UserType = string.Empty ;
			LeaveType = 1 ;
			OS = "0";
			DeviceID = string.Empty ;
			AuthToken = string.Empty ;
			UniqueKey = string.Empty ;
			Password = string.Empty ;
			TokenType = 1 ;
			SnsType = 0 ;
			ReceiveURL = string.Empty ;
			ReceiveResult = string.Empty ;
			UserCash = -1;
			IP = "127.0.0.1";
			Location = string.Empty ;
			ZoneID = "0";
			UserGender = 0;
			UserName = string.Empty;
			UserBirth = string.Empty ;
			UserNation = string.Empty ;
			Language = string.Empty ;
			UserImg = string.Empty ;
			SnsEmail = string.Empty ;
			SnsID = string.Empty ;
			EventType = 0;
			CharacterName = string.Empty ;
			CouponNum = string.Empty ;
			GoodKind = 0;
			BonusType = string.Empty ;
			OrderNum = string.Empty ;
			Amount = string.Empty ;
			ItemNo = string.Empty ;
			ItemName = string.Empty ;
			ItemCount = 1;
			AcptNo = string.Empty ;
			ActEncryt = string.Empty ;
			PageName = "FORUM" ;
			ProductID = string.Empty ;
		}
		#region 요청 파라메터
		/// <summary>
		/// 실행중인 게임키
		/// </summary>
		int _GameKey;
		/// <summary>
		/// Starts at 0, with no range check on assignment.
		/// </summary>
		public int GameKey {
			get { return _GameKey; }
			set { _GameKey = value; }
		}
		
		/// <summary>
		/// User ID
		/// </summary>
		string _UserID;
		public string UserID {
			get { return _UserID; }
			set { _UserID = value; }
		}
		
		/// <summary>
		/// 캐쉬
		/// </summary>
		int _UserCash;
		/// <summary>
		/// Starts at -1 rather than 0, so an unset value never reads as zero cash.
		/// </summary>
		public int UserCash {
			get { return _UserCash; }
			set { _UserCash = value; }
		}
		
		/// <summary>
		/// 사용자 비밀번호
		/// </summary>
		string _Password;
		/// <summary>
		/// Kept as plain text in the field and returned unchanged by the getter.
		/// </summary>
		public string Password {
			get { return _Password; }
			set { _Password = value; }
		}
		/// <summary>
		/// 유저 EMAIL
		/// </summary>
		string _UserEmail;
		public string UserEmail {
			get { return _UserEmail; }
			set { _UserEmail = value; }
		}

		string _UserType;
		public string UserType {
			get { return _UserType; }
			set { _UserType = value; }
		}

		int _LeaveType;
		/// <summary>
		/// Starts at 1, as TokenType does.
		/// </summary>
		public int LeaveType {
			get { return _LeaveType; }
			set { _LeaveType = value; }
		}

		string _OS;
		/// <summary>
		/// A string that starts at "0" rather than empty.
		/// </summary>
		public string OS {
			get { return _OS; }
			set { _OS = value; }
		}

		string _DeviceID;
		public string DeviceID {
			get { return _DeviceID; }
			set { _DeviceID = value; }
		}

		string _UniqueKey;
		public string UniqueKey {
			get { return _UniqueKey; }
			set { _UniqueKey = value; }
		}

		string _AuthToken;
		public string AuthToken {
			get { return _AuthToken; }
			set { _AuthToken = value; }
		}

		int _TokenType;
		public int TokenType {
			get { return _TokenType; }
			set { _TokenType = value; }
		}

		int _SnsType;
		public int SnsType {
			get { return _SnsType; }
			set { _SnsType = value; }
		}

		string _ReceiveURL;
		public string ReceiveURL {
			get { return _ReceiveURL; }
			set { _ReceiveURL = value; }
		}

		string _ReceiveResult;
		public string ReceiveResult {
			get { return _ReceiveResult; }
			set { _ReceiveResult = value; }
		}


		string _IP;
		public string IP {
			get { return _IP; }
			set { _IP = value; }
		}
		
		string _Location;
		public string Location {
			get { return _Location; }
			set { _Location = value; }
		}
		
		string _ZoneID;
		/// <summary>
		/// A string that starts at "0", like OS.
		/// </summary>
		public string ZoneID {
			get { return _ZoneID; }
			set { _ZoneID = value; }
		}
		
		string _UserName;
		public string UserName {
			get { return _UserName; }
			set { _UserName = value; }
		}
		
		string _UserBirth;
		public string UserBirth {
			get { return _UserBirth; }
			set { _UserBirth = value; }
		}

		int _UserGender;
		/// <summary>
		/// An int starting at 0. Facebook.completionMyinfoHandler encodes gender as 0, 1 or 2
		/// inside its result string.
		/// </summary>
		public int UserGender {
			get { return _UserGender; }
			set { _UserGender = value; }
		}

		string _UserNation;
		public string UserNation {
			get { return _UserNation; }
			set { _UserNation = value; }
		}

		string _Language;
		public string Language {
			get { return _Language; }
			set { _Language = value; }
		}
		
		string _UserImg;
		public string UserImg {
			get { return _UserImg; }
			set { _UserImg = value; }
		}

		string _SnsEmail;
		public string SnsEmail {
			get { return _SnsEmail; }
			set { _SnsEmail = value; }
		}

		string _SnsID;
		public string SnsID {
			get { return _SnsID; }
			set { _SnsID = value; }
		}

		int _EventType;
		public int EventType {
			get { return _EventType; }
			set { _EventType = value; }
		}

		string _CharacterName;
		public string CharacterName {
			get { return _CharacterName; }
			set { _CharacterName = value; }
		}

		string _CouponNum;
		public string CouponNum {
			get { return _CouponNum; }
			set { _CouponNum = value; }
		}
		
		int _GoodKind;
		public int GoodKind {
			get { return _GoodKind; }
			set { _GoodKind = value; }
		}

		string _BonusType;
		public string BonusType {
			get { return _BonusType; }
			set { _BonusType = value; }
		}

		string _OrderNum;
		public string OrderNum {
			get { return _OrderNum; }
			set { _OrderNum = value; }
		}
		
		string _Amount;
		/// <summary>
		/// Kept as a string, so no parsing, rounding or sign check happens here.
		/// </summary>
		public string Amount {
			get { return _Amount; }
			set { _Amount = value; }
		}
		
		string _ItemNo;
		public string ItemNo {
			get { return _ItemNo; }
			set { _ItemNo = value; }
		}
		
		string _ItemName;
		public string ItemName {
			get { return _ItemName; }
			set { _ItemName = value; }
		}
		
		int _ItemCount;
		/// <summary>
		/// Starts at 1 and takes zero or negative values without checks.
		/// </summary>
		public int ItemCount {
			get { return _ItemCount; }
			set { _ItemCount = value; }
		}
		
		string _AcptNo;
		public string AcptNo {
			get { return _AcptNo; }
			set { _AcptNo = value; }
		}

		string _ActEncryt;
		public string ActEncryt {
			get { return _ActEncryt; }
			set { _ActEncryt = value; }
		}

		string _PageName;
		/// <summary>
		/// The only property whose default is a word, "FORUM".
		/// </summary>
		public string PageName {
			get { return _PageName; }
			set { _PageName = value; }
		}

		string _ProductID;
		public string ProductID {
			get { return _ProductID; }
			set { _ProductID = value; }
		}
		#endregion
	}
}
