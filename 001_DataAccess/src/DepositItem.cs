using System;
using DeviceBanking.DTO;

namespace DataAccess
{
    /// <summary>
    /// Holds one check deposit; the amount is kept in whole cents as a long, so 12.34 is stored as
    /// 1234.
    /// </summary>
    public class DepositItem
    {
		/// <summary>
		/// Constructor that sets all members of a deposited item
		/// </summary>
		public DepositItem(string acct, AcctType type, long amt, string disp, int seq, string front, string back, Guid key, string memo)
		{
			this.Account = acct;
			this.Type = type;
			this.AmtInCents = amt;
			this.AcctDisplay = disp;
			this.Sequence = seq;
			this.FrontImg = front;
			this.BackImg = back;
			this.ImageKey = key;
			this.Memo = memo;
		}

		public string Account { get; set; }
		public AcctType Type { get; set; }
		/// <summary>
		/// Amount of the deposit in cents
		/// </summary>
		public long AmtInCents { get; set; }
		public string AcctDisplay { get; set; }
		public int Sequence { get; set; }
		public string FrontImg { get; set; }
		public string BackImg { get; set; }
		public Guid ImageKey { get; set; }
		public string Memo { get; set; }
    }
}
