using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DeviceBanking.DTO;

namespace DataAccess
{
    /// <summary>
    /// A history row built from AccountHist; the implicit conversion allows direct assignment from
    /// the DTO.
    /// </summary>
    public class HistoryItem
    {
		/// <summary>
		/// Implicit Operator declaration
		/// </summary>
		/// <param name="history"></param>
		/// <returns></returns>
		public static implicit operator HistoryItem(AccountHist hist)
		{
			return new HistoryItem(hist);
		}
		/// <summary>
		/// Default Constructor
		/// </summary>
		public HistoryItem()
		{
		}
		/// <summary>
		/// Constructor that takes an AccountHit as its argument.
		/// </summary>
		/// <param name="hist"></param>
		public HistoryItem(AccountHist hist) 
		{
			// With no transaction date, TranDate stays at DateTime.MinValue.
			if (hist.TransactionDate.HasValue)
			{
				this.TranDate = hist.TransactionDate.Value;
			}
			this.Amount = hist.Amount;
			// Description1 must not be null here, or ToLower throws; the comparison ignores case,
			// so "CHECK" and "Check" both become "Check # " plus the check number.
			if(hist.Description1.ToLower() == "check")
			{
				this.Description = "Check # " + hist.CheckNumber.ToString();
			}else
			{
				this.Description = hist.Description1;
			}
			this.DescriptionLine2 = hist.Description2;
			this.DescriptionLine3 = hist.Description3;
			this.DocID = hist.DocID;
			this.TranCode = hist.Code;
			this.RunningBalance = hist.ResultingBalance;
			// The CurrentDay flag from the DTO marks the row as a memo post.
			this.IsMemoPost = hist.CurrentDay;
			this.GroupName = hist.GroupId;
		}
		/// <summary>
		/// The date the transaction processed.
		/// </summary>
		/// <example>"mm/dd/yyyy hh:mm am/pm"</example>
		public DateTime TranDate { get; set; }
		/// <summary>
		/// The amount of the transaction.  Negative numbers indicate a withdrawal.
		/// </summary>
		public double Amount { get; set; }
		/// <summary>
		/// The first descriptive line of the transaction
		/// </summary>
		public string Description { get; set; }
		/// <summary>
		/// The second descriptive line of the transaction
		/// </summary>
		public string DescriptionLine2 { get; set; }
		/// <summary>
		/// The third descriptive line of the transaction.
		/// </summary>
		public string DescriptionLine3 { get; set; }
		/// <summary>
		/// The unique money station document id
		/// </summary>
		public string DocID { get; set; }
		/// <summary>
		/// A numeric code that makes the transaction details unique.
		/// </summary>
		public int TranCode { get; set; }

        public string GroupName { get; set; }
		/// <summary>
		/// The running balance of the account after the transaction was applied
		/// </summary>
		public double? RunningBalance { get; set; }
		public bool IsMemoPost { get; set; }
		/// <summary>
		/// Date should be shown with the transaction
		/// </summary>
		public bool ShowDate { get; set; }
		/// <summary>
		/// Balance (running) should be shown with transaction
		/// </summary>
		public bool ShowBalanceInfo { get; set; }
		/// <summary>
		/// ShowDate, ShowBalanceInfo and IsTitle are never set by the constructor and stay false
		/// until the caller sets them.
		/// </summary>
		public bool IsTitle { get; set; }
    }
}
