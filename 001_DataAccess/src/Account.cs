/*
 * Request payloads for account history, history images, transaction documents, account images and
 * nickname updates. Each constructor passes the session id (and, for AccountHistoryRequest, the
 * account id) to its base request type and stores the other arguments in public properties. The
 * enum properties carry Newtonsoft's StringEnumConverter, so Json.NET writes them as member names
 * rather than numbers.
 */
using Newtonsoft.Json;
using DeviceBanking.DTO;

namespace DataAccess
{
	/// <summary>
	/// Takes the session and account id from AccountRequest and adds only the history cycle to
	/// fetch.
	/// </summary>
	public class AccountHistoryRequest : AccountRequest
	{
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public HistoryCycle Cycle { get; set; }

		public AccountHistoryRequest (string sessionId, string acctId, HistoryCycle cycle)
			: base(sessionId, acctId)
		{
            Cycle = cycle;
		}
	}
	
	/// <summary>
	/// Carries only the account kind whose history cycles are wanted; no account id is sent.
	/// </summary>
	public class HistoryCyclesRequest : InSessionRequest
	{
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WebCommAccountType AccountType { get; set; }

        public HistoryCyclesRequest(string sessionId, WebCommAccountType type) : base (sessionId)
        {
            AccountType = type;
        }
	}
	
	public class HistoryImageRequest : InSessionRequest
	{
		public string DocId { get; set; }

		public HistoryImageRequest(string sessionId, string docId) : base (sessionId)
		{
			DocId = docId;
		}
	}

	public class TransDocRequest : InSessionRequest
	{
		public string DocId { get; set; }
		/// <summary>
		/// TranCode is not a constructor argument, so it stays 0 unless it is set after
		/// construction.
		/// </summary>
		public int TranCode { get; set; }
		public string GroupName { get; set; }

		public TransDocRequest (string sessionId, string docId, string groupName)
			: base (sessionId)
		{
			DocId = docId;
            GroupName = groupName;
		}
	}

	public class ImgByTranDocRequest : InSessionRequest
	{
		public TransactionDocument TransDoc { get; set; }

		public ImgByTranDocRequest (string sessionId, TransactionDocument transDoc) : base (sessionId)
		{
			TransDoc = transDoc;
		}
	}

	public class AccountImageRequest : InSessionRequest
	{
	    /// <summary>
	    /// The account id is an int here, while AccountHistoryRequest passes its account id as a
	    /// string.
	    /// </summary>
	    public int AcctId { get; set; }
		public string Image { get; set; }

        public AccountImageRequest(string sessionId, int acctId, string image) : base (sessionId)
		{
            AcctId = acctId;
            Image = image;
		}
	}

    public class UpdateAccountNicknamesRequest : InSessionRequest
    {
        /// <summary>
        /// The whole Account objects are sent, not just ids paired with new nicknames.
        /// </summary>
        public System.Collections.Generic.List<Account> Accounts { get; set; }

        public UpdateAccountNicknamesRequest(string sessionId,
            System.Collections.Generic.List<Account> accounts) : base(sessionId)
        {
            this.Accounts = accounts;
        }
    }
}
