/*
 * Request payloads for check verification, pending deposits, user info, image upload and account
 * changes. Several requests carry a Guid (ImagePassword, Password, ImageKey) alongside account or
 * image data. Some use properties and others public fields. Each constructor passes the session id
 * to InSessionRequest and sets every value once.
 */
using System;
using Newtonsoft.Json;
using DeviceBanking.DTO;

namespace DataAccess
{
	public class VerifyCheckRequest : InSessionRequest
	{
		public string Account { get; set; }
        /// <summary>
        /// Only this AccountType is serialized by name; ChangeAccountRequest's AccountType field
        /// has no converter, so Json.NET writes that one as its numeric value.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public AcctType AccountType { get; set; }
		/// <summary>
		/// The amount is a whole number of cents: 12.34 is sent as 1234, so no fractional value is
		/// involved.
		/// </summary>
		public long AmountInCents { get; set; }
		public Guid ImagePassword { get; set; }
		
		public VerifyCheckRequest(string sessionId, string account, AcctType accountType, long amtInCents, Guid imgPassword)
			: base (sessionId)
		{
			Account = account;
			AccountType = accountType;
			AmountInCents = amtInCents;
			ImagePassword = imgPassword;
		}
	}
	
	public class PendingDepositsRequest : InSessionRequest
	{
		public System.Collections.Generic.List<PendingDeposit> Deposits { get; set; }
		
		public PendingDepositsRequest(string sessionId, System.Collections.Generic.List<PendingDeposit> pendingDeposits) : 
            base (sessionId)
		{
			Deposits = pendingDeposits;
		}
	}
	
	public class UserInfoRequest : InSessionRequest
	{
		/// <summary>
		/// These are public fields rather than properties; Json.NET serializes public fields by
		/// default, so they are sent like the properties elsewhere.
		/// </summary>
		public string UserName;
		public string BankName;
		
		public UserInfoRequest(string sessionId, string userName, string bankName) : base (sessionId)
		{
			UserName = userName;
			BankName = bankName;
		}
	}
	
	public class SendImageRequest : InSessionRequest
	{
		/// <summary>
		/// Side and Image are free strings; nothing here limits which side names are accepted.
		/// </summary>
		public string Side;
		public string Image;
		
		public SendImageRequest(string sessionId, string side, string image) : base (sessionId)
		{
			Side = side;
			Image = image;
		}
	}
	
	public class SendImageKeyRequest : InSessionRequest
	{
		public Guid Password;
		
		public SendImageKeyRequest(string sessionId, Guid password) : base (sessionId)
		{
			Password = password;
		}
	}
	
	public class ChangeAccountRequest : InSessionRequest
	{
		public Guid ImageKey;
        public string AccountNum;
        /// <summary>
        /// Has no StringEnumConverter, unlike VerifyCheckRequest.AccountType, so it is written as a
        /// number.
        /// </summary>
        public AcctType AccountType;

        public ChangeAccountRequest(string sessionId, Guid imageKey, string accountNum, AcctType accountType) :
            base(sessionId)
		{
			ImageKey = imageKey;
            AccountNum = accountNum;
            AccountType = accountType;
		}
	}
}
