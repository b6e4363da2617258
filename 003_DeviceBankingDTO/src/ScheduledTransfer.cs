/*
 * A scheduled transfer as public fields: amount, frequency, count and optional end date, plus from
 * and to sides, each with an ABA, raw and masked account, type and description.
 */
using System;

namespace DeviceBanking.DTO
{
    public class ScheduledTransfer
    {
        public double Amount;
		public int Count;
		public DateTime? EndDate;
		public WebCommInterval Frequency;
		public int FromAba;
		public string FromAccount;
		public string FromAccountMasked;
		public AcctType FromAccountType;
		public string FromDescription;
		public WebCommLoanOption LoanPaymentOption;
        public bool Notify;
		public int Sequence;
		public int ToAba;
		public string ToAccount;
		public string ToAccountMasked;
		public AcctType ToAccountType;
		public string ToDescription;
        public DateTime TranDate;

		/// <summary>
		/// The display strings and IsEditable are plain fields; nothing here derives them from the
		/// account fields above.
		/// </summary>
		public string FromDisplay;
		public string ToDisplay;
		public bool IsEditable;
        public string GrfaCd;
    }
}
