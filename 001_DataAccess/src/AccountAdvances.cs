/*
 * Request payloads for submitting a scheduled transfer, asking for loan options at an effective
 * date, and asking for an account's transfer debit limit. Each passes the session id to
 * InSessionRequest.
 */
using System;
using DeviceBanking.DTO;

namespace DataAccess
{
	public class TransferRequest : InSessionRequest
	{
	    public ScheduledTransfer Transfer { get; set; }

	    public TransferRequest(string sessionId, ScheduledTransfer transfer) :
            base(sessionId)
	    {
	        Transfer = transfer;
	    }
	}

    public class LoanOptionsRequest : InSessionRequest
    {
        /// <summary>
        /// The account number is a 64-bit integer here, not the string that other requests in this
        /// namespace use.
        /// </summary>
        public Int64 AccountNum { get; set; }
        public DateTime EffectiveDate { get; set; }

        public LoanOptionsRequest(string sessionId, Int64 accountNum, DateTime effectiveDate) : base (sessionId)
        {
            AccountNum = accountNum;
            EffectiveDate = effectiveDate;
        }
    }

    public class TransferDebitLimitRequest : InSessionRequest
    {
        /// <summary>
        /// Sends the whole Account object rather than just its id.
        /// </summary>
        public Account Account { get; set; }

        public TransferDebitLimitRequest(string sessionId, Account account) : base (sessionId)
        {
            Account = account;
        }
    }
}
